/*
 * Holds the result of an SD card recording search: HTTP status, search state, earliest and latest
 * recording strings, a count and the list of records. GetRecSeqSearchResultsInfoDataClear resets
 * everything except StatusCode, so a status already set survives the reset. AddRecord appends one
 * RecSeqRecord per entry, and each RecSeqRecord cannot be changed once built.
 */
using System.Collections.ObjectModel;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードの録画検索結果
    /// </summary>
    public class GetRecSeqSearchResultsInfoCommon
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetRecSeqSearchResultsInfoCommon()
        {
            // Records is created once and afterwards only emptied, so it is never null.
            this.Records = new Collection<RecSeqRecord>();
        }

        /// <summary>HTTPステータス</summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>検索状態</summary>
        public string SearchState { get; set; }

        /// <summary>最も古い録画</summary>
        public string EarliestRecording { get; set; }

        /// <summary>最も新しい録画</summary>
        public string LatestRecording { get; set; }

        /// <summary>件数</summary>
        public int StreamNum { get; set; }

        /// <summary>録画</summary>
        public Collection<RecSeqRecord> Records { get; private set; }

        /// <summary>
        /// 内容を消去する (StatusCode は残す)
        /// </summary>
        public void GetRecSeqSearchResultsInfoDataClear()
        {
            this.SearchState = string.Empty;
            this.EarliestRecording = string.Empty;
            this.LatestRecording = string.Empty;
            this.StreamNum = 0;
            // StreamNum and Records are reset separately. AddRecord does not increment StreamNum,
            // so the count and Records.Count are kept apart.
            this.Records.Clear();
        }

        /// <summary>
        /// 録画を追加する (サマータイムとSDスロットは保持しない)
        /// </summary>
        public bool AddRecord(string dataFrom, string dataTo, string summerTime, string fileName, string eventType, string recTime, string device)
        {
            // An entry without a start time is rejected with false. An empty end time or file name
            // is still stored, while the summerTime and device arguments are dropped.
            if (string.IsNullOrEmpty(dataFrom))
            {
                return false;
            }
            this.Records.Add(new RecSeqRecord(dataFrom, dataTo, fileName, eventType, recTime));
            return true;
        }
    }

    /// <summary>
    /// 録画検索結果の1件
    /// </summary>
    public class RecSeqRecord
    {
        /// <summary>
        /// The strings are stored as given, with no parsing, so the times stay as text.
        /// </summary>
        public RecSeqRecord(string dataFrom, string dataTo, string fileName, string eventType, string recTime)
        {
            this.DataFrom = dataFrom;
            this.DataTo = dataTo;
            this.FileName = fileName;
            this.EventType = eventType;
            this.RecTime = recTime;
        }

        /// <summary>開始</summary>
        public string DataFrom { get; private set; }

        /// <summary>終了</summary>
        public string DataTo { get; private set; }

        /// <summary>ファイル名</summary>
        public string FileName { get; private set; }

        /// <summary>イベント種別</summary>
        public string EventType { get; private set; }

        /// <summary>録画時間</summary>
        public string RecTime { get; private set; }
    }
}
