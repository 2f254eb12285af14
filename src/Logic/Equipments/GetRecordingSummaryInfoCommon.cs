/*
 * Holds the HTTP status and the earliest and latest recording strings of an SD card. Clearing
 * empties both strings but leaves StatusCode, so the status stays readable.
 */
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードの録画範囲
    /// </summary>
    public class GetRecordingSummaryInfoCommon
    {
        /// <summary>HTTPステータス</summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>最も古い録画</summary>
        public string DataFrom { get; set; }

        /// <summary>最も新しい録画</summary>
        public string DataTo { get; set; }

        /// <summary>
        /// 内容を消去する (StatusCode は残す)
        /// </summary>
        public void GetRecordingSummaryInfoDataClear()
        {
            this.DataFrom = string.Empty;
            this.DataTo = string.Empty;
        }
    }
}
