using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードの録画検索開始結果
    /// </summary>
    public class FindRecSeqInfoCommon
    {
        /// <summary>HTTPステータス</summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>検索トークン</summary>
        public string SearchToken { get; set; }

        /// <summary>
        /// 内容を消去する (StatusCode は残す)
        /// </summary>
        public void FindRecSeqInfoDataClear()
        {
            this.SearchToken = string.Empty;
        }
    }
}
