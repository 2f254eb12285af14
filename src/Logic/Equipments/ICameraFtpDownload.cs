using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのSDカードからのダウンロード (FTP / HTTP) コマンド
    /// </summary>
    public interface ICameraFtpDownload
    {
        /// <summary>ファイル毎のダウンロード状態</summary>
        event EventHandler<CameraDownloadEventArgs> DownloadEvent;

        /// <summary>全ファイルのダウンロード終了</summary>
        event EventHandler<DownloadFinalEventArgs> DownloadFinalEvent;

        /// <summary>SD検索をロックするUID</summary>
        string Uid { get; set; }

        /// <summary>FTP接続パラメータを設定する</summary>
        int SetFTPParameta();

        /// <summary>画像種別のファイル一覧を取得する</summary>
        int GetLogFileList(int imageType, ref List<FoFtpFileListInfoDisp> fFtpFileList);

        /// <summary>ダウンロードを開始する</summary>
        void StartFTPDownload(Collection<string> downloadFileNameList, string path, bool FileType, bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCH);

        /// <summary>ダウンロードを中止する</summary>
        void StopFTPDownload();

        /// <summary>保存先に同名ファイルがあるか調べる</summary>
        int CheckFileNameINFolder(Collection<string> downloadFileNameList, string path);

        /// <summary>破棄</summary>
        void Dispose();

        /// <summary>SDのMP4ファイル一覧 (HTTP)</summary>
        bool getMp4List(string dataFrom, string dataTo, bool stream2, ref GetMp4ListInfoCommon searchResult);

        /// <summary>SD録画の最初と最後 (HTTP)</summary>
        bool getRecordingSummary(ref GetRecordingSummaryInfoCommon recordingSummary, bool stream2);

        /// <summary>録画検索の結果 (HTTP)</summary>
        bool getRecordingSeqSearchResults(string searchToken, bool extInfo, ref GetRecSeqSearchResultsInfoCommon searchResult);

        /// <summary>録画検索の開始 (HTTP)</summary>
        bool FindRecordingSeqs(string dataFrom, string dataTo, bool stream2, ref FindRecSeqInfoCommon frsResult);

        /// <summary>カメラの設定データ (HTTP)</summary>
        HttpStatusCode GetSetData(ref Dictionary<string, string> dic, out int error);

        /// <summary>共有メモリのUIDでカメラのSD検索をロックする (HTTP)</summary>
        bool setCameraUID(Mutex mutex, SharedMemoryName shareMemName, ref bool sendCgi, out int error);

        /// <summary>SD検索のロックを継続または解除する (HTTP)</summary>
        bool getCameraUIDHealthCheck(Mutex mutex, SharedMemoryName shareMemName, bool formCloseFlag, out int error);

        /// <summary>SD録画の検索 (HTTP)</summary>
        bool getSDRecordingSearchResult(string type, string from, string fromDate, string to, string toDate, string page,
            string channel, string device, Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref GetRecSeqSearchResultsInfoCommon searchResult);

        /// <summary>SD録画のファイルID範囲 (HTTP)</summary>
        bool getSDFileID(string res_type, string get_type, string alm_kind, string time_info, string channel, string device, string uid,
            Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref Collection<string> searchResult, out int error);
    }
}
