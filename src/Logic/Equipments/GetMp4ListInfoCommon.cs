/*
 * Holds an SD card MP4 listing: a count, the earliest and latest recording strings, a camera error
 * number and the file records. GetMp4ListInfoDataClear resets every value, and AddRecord appends
 * entries to Records, keeping only each file name.
 */
using System.Collections.ObjectModel;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードのMP4ファイル一覧
    /// </summary>
    public class GetMp4ListInfoCommon
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetMp4ListInfoCommon()
        {
            // Created here so Records is never null, and Clear or Add always work on a live
            // collection.
            this.Records = new Collection<Mp4ListRecord>();
        }

        /// <summary>ファイル数</summary>
        public int StreamNum { get; set; }

        /// <summary>最も古い録画</summary>
        public string EarliestRecording { get; set; }

        /// <summary>最も新しい録画</summary>
        public string LatestRecording { get; set; }

        /// <summary>カメラのエラー番号 (ErrorNo)</summary>
        public int Error { get; set; }

        /// <summary>ファイル</summary>
        public Collection<Mp4ListRecord> Records { get; private set; }

        /// <summary>
        /// 内容を消去する
        /// </summary>
        public void GetMp4ListInfoDataClear()
        {
            this.StreamNum = 0;
            this.EarliestRecording = string.Empty;
            this.LatestRecording = string.Empty;
            this.Error = 0;
            // The same collection instance is emptied rather than replaced, so references held
            // elsewhere see it empty.
            this.Records.Clear();
        }

        /// <summary>
        /// ファイルを追加する (ファイル名だけ保持する)
        /// </summary>
        public bool AddRecord(string fileTime, string eventType, string channel, string fileName, string linkKind)
        {
            // A null or empty file name is rejected with false and nothing is added. The other
            // arguments are neither checked nor stored, and StreamNum is not changed.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            this.Records.Add(new Mp4ListRecord(fileName));
            return true;
        }
    }

    /// <summary>
    /// MP4ファイル一覧の1ファイル
    /// </summary>
    public class Mp4ListRecord
    {
        public Mp4ListRecord(string fileName)
        {
            this.FileName = fileName;
        }

        /// <summary>ファイル名</summary>
        public string FileName { get; private set; }
    }
}
