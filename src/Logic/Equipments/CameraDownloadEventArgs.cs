using System;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラダウンロードの状態 (FTP側とHTTP側で名前が違う同じ状態は同じ値)
    /// </summary>
    public enum CameraDownloadStatus
    {
        /// <summary>ダウンロード開始</summary>
        BeforeDownload = 0,
        /// <summary>ダウンロード開始 (= BeforeDownload)</summary>
        Start = BeforeDownload,
        /// <summary>ダウンロード完了</summary>
        SuccessDownload = 1,
        /// <summary>ダウンロード完了 (= SuccessDownload)</summary>
        Complete = SuccessDownload,
        /// <summary>上書きして完了</summary>
        SuccessDataOverWrite = 2,
        /// <summary>上書きして完了 (= SuccessDataOverWrite)</summary>
        Overwrite = SuccessDataOverWrite,
        /// <summary>ダウンロードエラー</summary>
        DownloadError = 3,
        /// <summary>ダウンロードエラー (= DownloadError)</summary>
        Error = DownloadError,
        /// <summary>ファイル書き込みエラー</summary>
        DownloadErrorWriteFile = 4,
        /// <summary>ファイル書き込みエラー (= DownloadErrorWriteFile)</summary>
        CreateError = DownloadErrorWriteFile,
        /// <summary>録画ファイル数の通知</summary>
        MovCount = 5,
        /// <summary>SDカードエラー</summary>
        SDError = 6,
        /// <summary>表示できない録画</summary>
        Not_Display = 7
    }

    /// <summary>
    /// ダウンロード全体の結果 (Success と Normal は同じ値)
    /// </summary>
    public enum ViewerCopyResult
    {
        /// <summary>正常終了</summary>
        Success = 0,
        /// <summary>正常終了 (= Success)</summary>
        Normal = Success
    }

    /// <summary>
    /// ファイル毎のダウンロードイベント引数
    /// </summary>
    public class CameraDownloadEventArgs : EventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="status">状態</param>
        /// <param name="totalCount">全ファイル数</param>
        /// <param name="index">何番目のファイルか (1から)</param>
        public CameraDownloadEventArgs(string fileName, CameraDownloadStatus status, int totalCount, int index)
        {
            this.FileName = fileName;
            this.Status = status;
            this.TotalCount = totalCount;
            this.Index = index;
        }

        /// <summary>ファイル名</summary>
        public string FileName { get; private set; }

        /// <summary>状態</summary>
        public CameraDownloadStatus Status { get; private set; }

        /// <summary>全ファイル数</summary>
        public int TotalCount { get; private set; }

        /// <summary>何番目のファイルか (1から)</summary>
        public int Index { get; private set; }
    }

    /// <summary>
    /// ダウンロード終了イベント引数
    /// </summary>
    public class DownloadFinalEventArgs : EventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DownloadFinalEventArgs(ViewerCopyResult result)
        {
            this.Result = result;
        }

        /// <summary>結果</summary>
        public ViewerCopyResult Result { get; private set; }
    }
}
