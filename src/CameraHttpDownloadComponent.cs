/*
 * Downloads recorded MP4 files from a camera over HTTP CGI calls in place of the base component's
 * FTP transfer, and wraps the camera's SD-card search, listing and lock CGIs. StartFTPDownload
 * turns the requested remote paths into local ".tmp" paths and runs FtpDownloadThread
 * asynchronously. For each entry the thread either fetches one file by path, or, in SD-list mode,
 * asks getSDFileID for a range of file IDs, fetches each ID with getMp4File, names it with
 * getFileName, writes it to a ".tmp" file and renames it. Progress goes out through
 * FtpDownloadEvent and FtpDownloadFinalEvent. The camera UID in _prevUID is set by setCameraUID
 * and cleared by getCameraUIDHealthCheck on close, and SD-list downloads, file-ID queries and SD
 * searches send it, so setCameraUID has to succeed before them. WebException codes are mapped by
 * WebException_Error and written to the system error log by WebException_Error_Systemlog.
 */
using Lorvolin.Bus.Asx.FW;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.Equipments;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Threading;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// Camera HTTP Download Component
    /// </summary>
    public class CameraHttpDownloadComponent : CameraFtpDownloadComponent
    {
        /// <summary> スケジュールダウンロードエラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_DOWNLOAD_ERR = "SYS_LOG_DOWNLOAD_ERR";

        /// <summary> 証明書エラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_CERTIFICATE_ERR = "SYS_LOG_CERTIFICATE_ERR";
        /// <summary> 証明書有効日エラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_CERTIFICATE_ERR_EXPIRED_DATE = "SYS_LOG_CERTIFICATE_ERR_EXPIRED_DATE";
        /// <summary> 証明書名称エラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_CERTIFICATE_ERR_NAME_MISMATCH = "SYS_LOG_CERTIFICATE_ERR_EXPIRED_DATE";
        /// <summary> HTTPプロトコルエラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_CERTIFICATE_ERR_HTTP = "SYS_LOG_CERTIFICATE_ERR_HTTP";
        /// <summary> SD有効日エラーログのSYSTEMLOGID </summary>
        private const string SYS_LOG_CERTIFICATE_ERR_SD_EXPIRED_DATE = "SYS_LOG_CERTIFICATE_ERR_SD_EXPIRED_DATE";

        #region [ファイルメンバー]
        /// <summary>
        /// Timeout argument passed to every CallDlCgi call in getMp4File, and only that method
        /// reads it here; it is protected, so a subclass can change it before a download starts.
        /// </summary>
        protected int _ftpTimeout = 30000;
        /// <summary>
        /// UID the camera was locked with; an empty string means no lock is held, which is the only
        /// case in which setCameraUID sends the lock CGI. It is cleared when
        /// getCameraUIDHealthCheck is called with formCloseFlag set, and it is read from the
        /// download thread without any locking.
        /// </summary>
        private string _prevUID = "";
        #endregion
        #region [コンストラクタ]
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipment">機器構造体</param>
        public CameraHttpDownloadComponent(IEquipment equipment)
            : base(equipment)
        {
        }

        #endregion
        #region [公開プロパティ]

        /// <summary>
        /// Reads and writes _prevUID directly, so assigning it changes the UID sent by later SD CGI
        /// calls and decides whether setCameraUID sends a fresh lock request.
        /// </summary>
        public override string Uid { get => _prevUID; set => _prevUID = value; }

        /// <summary>
        /// ＦＴＰダウンロードスレッド生成メソッド
        /// </summary>
        /// <param name="downloadFileNameList">ダウンロードファイルパス名リスト</param>
        /// <param name="path">ダウンロード先パス</param>
        /// <returns>なし</returns>
        public override void StartFTPDownload(Collection<string> downloadFileNameList, string path,bool FileType, bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCH)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.StartFTPDownload()");

            // An empty list passes this check; the thread then runs its loop zero times and only
            // raises the final Normal event. An empty path is rejected here as well as a null one.
            if (downloadFileNameList == null || string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("StartDownloadFiles ParameterErr");
            }
            // Cleared before the thread starts, so a stop request from an earlier run does not
            // cancel this one; the thread polls this flag between entries and between retries.
            _stopFlg = false;
            // These two arrays run parallel to the input: index i holds the local temporary save
            // path and the untouched remote path of the same entry.
            string[] downLoadFilePathList = new string[downloadFileNameList.Count];
            string[] downLoadFileNameList = new string[downloadFileNameList.Count];
            int i = 0;
            // Every download is written under this extra extension first; the thread later finds
            // the final name by cutting at the last ".", which removes exactly this suffix.
            string tmpExtension = ".tmp";

            foreach (string filePath in downloadFileNameList)
            {
                // Takes the text after the last "/", e.g. "/sd/rec/ABC.mp4" gives nPos 8 and
                // fileName "ABC.mp4", so the save path becomes path + "/ABC.mp4.tmp". A path with
                // no "/" gives nPos 0 and keeps the whole string.
                int nPos = filePath.LastIndexOf("/") + 1;
                string fileName = filePath.Substring(nPos, filePath.Length - nPos);
                downLoadFilePathList[i] = path + "/" + fileName + tmpExtension;
                // The full remote path is kept as given; outside SD-list mode the thread sends it
                // as the HTTP file name.
                downLoadFileNameList[i] = filePath;
                i++;
            }

            // BeginInvoke runs FtpDownloadThread on a thread-pool thread and returns at once, so
            // this method never waits for the download; _asynResult keeps the handle and no
            // completion callback is given.
            FTPConnectionDelegate dlg = new FTPConnectionDelegate(FtpDownloadThread);
            _asynResult = dlg.BeginInvoke(downLoadFilePathList, downLoadFileNameList, _equipment, path, stream2, downloadList, cameraCH, null, null);

        }
        /// <summary>
        ///  ＦＴＰダウンロードスレッドメソッド
        /// </summary>
        /// <param name="saveFileName">保存ファイルパス名</param>
        /// <param name="downloadFileName">ダウンロードファイルパス名</param>
        /// <param name="equipment">機器構造体</param>
        /// <param name="path">ディレクトリ名</param>
        /// <returns>なし</returns>
        protected override void FtpDownloadThread(string[] saveFileName, string[] downloadFileName, IEquipment equipment, string path,bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCh)
        {

            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FtpDownloadThread()");

            // A non-null downloadList switches the whole run into SD-list mode. In that mode
            // downloadList is read with the same index i as downloadFileName, so it must hold at
            // least as many items.
            bool dlType = false;
            if (downloadList != null)
            {
                dlType = true;
            }

            // Declared outside the entry loop, so it holds the status of the last attempt; that is
            // the value reported when an ID finishes and when an entry's last ID is done.
            CameraDownloadStatus retCode = CameraDownloadStatus.Error;
            try
            {
                // 同時刻の録画データが存在するケースを考慮し
                Dictionary<string, string> AlmFileDic = new Dictionary<string, string>();

                for (int i = 0; i < downloadFileName.Length; i++)
                {
                    // A stop request ends the thread without any final event.
                    if (_stopFlg)
                    {
                        return;
                    }
                    string fileName;
                    string sdslot = "";
                    if (dlType)
                    {
                        fileName = downloadFileName[i];
                    }
                    else
                    {
                        // Cuts the display name out of the save path, from after the last "/" to
                        // the last "."; e.g. "dir/ABC.mp4.tmp" yields "ABC.mp4".
                        fileName = saveFileName[i].Substring(saveFileName[i].LastIndexOf("/") + 1, saveFileName[i].LastIndexOf(".") - (saveFileName[i].LastIndexOf("/") + 1));
                    }

                    // The Start event carries the total entry count and this entry's 1-based
                    // position.
                    FtpDownloadEvent(new CameraDownloadEventArgs(fileName, CameraDownloadStatus.Start, downloadFileName.Length, i + 1));
                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent ダウンロード開始：" + fileName);

                    // リトライ挙動をFTPの時とあわせる(thread名、エラー状態をFTPと同じにする)
                    Collection<string> dlFileNameCollection = new Collection<string>();
                    // IDs that were already fetched by an earlier entry; they are not downloaded
                    // again and are only reported as Complete after this entry's downloads.
                    Collection<string> dlAlarmFileNameCollection = new Collection<string>();
                    if (dlType)
                    {
                        // Stream 1 or 2; this value reaches getSDFileID in the channel parameter
                        // position, while the entry's type is passed as its alm_kind.
                        string alm_kind = "1";
                        if (stream2)
                            alm_kind = "2";

                        // Slot values map to "sd1" or "sd2"; SD_NONE and any other value leave "",
                        // which selects the single-slot CGI variants in getSDFileID and
                        // getMp4File.
                        int sdslotInt = downloadList[i].sdslot;
                        switch (sdslotInt)
                        {
                            case (int)SDSLOT.SD1:
                                sdslot = "sd1";
                                break;

                            case (int)SDSLOT.SD2:
                                sdslot = "sd2";
                                break;

                            case (int)SDSLOT.SD_NONE:
                                break;

                            default:
                                break;
                        }

                                Collection<string> fileIDs = new Collection<string>();

                                int errorCode;
                                // getSDFileID replaces fileIDs with the CGI result and sends
                                // _prevUID rather than the empty uid argument. After a
                                // WebException it leaves this empty collection in place and sets
                                // errorCode.
                                getSDFileID("info", "1", downloadList[i].type, downloadList[i].sDate, alm_kind, sdslot, "", null, SharedMemoryName.VMBaseAddr_VM010, cameraCh, ref fileIDs, out errorCode);

                                // With no IDs the entry is reported as Error and skipped; a
                                // positive errorCode means the call failed with a classified
                                // WebException, which is also written to the system error log.
                                if (fileIDs.Count == 0)
                                {
                                    APLog.Print("MainAp", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSDFileID() ファイルリスト取得なし");
                                    retCode = CameraDownloadStatus.Error;
                                    if (errorCode > 0)
                                    {
                                        WebException_Error_Systemlog(errorCode);
                                    }
                                    FtpDownloadEvent(new CameraDownloadEventArgs(fileName, retCode, downloadFileName.Length, i + 1));
                                    continue;
                                }

                                int totalCount = 0;
                                // fileIDs[0] and fileIDs[1] are read as an inclusive first and
                                // last ID, e.g. ["12", "14"] visits 12, 13 and 14.
                                for (int searchID = int.Parse(fileIDs[0]); searchID <= int.Parse(fileIDs[1]); searchID++)
                                {

                                    string searchStr;
                                    // Type "0" uses suffix "_L" and any other type "_A"; the same
                                    // rule builds the HTTP file names and the fallback write names
                                    // below.
                                    if (downloadList[i].type == "0")
                                    {
                                        searchStr = searchID + "_L";
                                    }
                                    else
                                    {
                                        searchStr = searchID + "_A";
                                    }
                                    // A new key queues the ID for download and reserves a
                                    // dictionary entry; a repeated key only queues it for the
                                    // Complete report at the end of this entry.
                                    if (!AlmFileDic.ContainsKey(searchStr))
                                    {
                                        dlFileNameCollection.Add(searchID.ToString());
                                        AlmFileDic.Add(searchStr, searchStr + ".mp4");
                                    }
                                    else
                                    {

                                        dlAlarmFileNameCollection.Add(searchStr);
                                    }
                                    // Counts new and repeated IDs alike, so IDs 12 to 14 with 13
                                    // already fetched still give 3.
                                    totalCount++;

                                }
                        // The MovCount event carries the count inside the name, e.g. "ABC(3)".
                        string endAddName = fileName + "(" + totalCount.ToString() + ")";
                        FtpDownloadEvent(new CameraDownloadEventArgs(endAddName, CameraDownloadStatus.MovCount, downloadFileName.Length, i + 1));

                    }
                    else
                    {
                        // Outside SD-list mode a single placeholder item makes the inner loop run
                        // exactly once; getMp4File ignores this value in that mode and the file is
                        // requested by downloadFileName[i].
                        dlFileNameCollection.Add("1");
                    }

                    // Declared outside the retry loop so the catch and finally blocks can close a
                    // stream left open by a failed write.
                    Stream outStream = null;
                    // Local names already taken within this entry, checked so that two IDs are not
                    // written to the same file.
                    Collection<string> dlCompFileName = new Collection<string>();
                    string tmpFileName = "";
                    for (int j = 0; j < dlFileNameCollection.Count; j++)
                    {
                        // Allows up to _ftpDownloadMaxRetryCount + 1 attempts. Success, an SD
                        // error, a classified WebException, an IOException or any other exception
                        // leave the loop; a failed CGI result retries at once, and an unclassified
                        // WebException retries after the stop check and a 1 s wait.
                        for (int k = 0; k <= _ftpDownloadMaxRetryCount; k++)
                        {
                            try
                            {
                                if (_stopFlg)
                                {
                                    return;
                                }

                                // 録画情報をMp4ファイルの取得
                                tmpFileName = "";
                                string httpFileName;
                                string alertfileName = "";
                                string alm;
                                if (dlType)
                                {

                                    if (downloadList[i].type == "0")
                                    {
                                        // For ID "12" and sDate S this requests "12_S_L.mp4";
                                        // alertfileName "12_L" is the same key that was placed in
                                        // AlmFileDic.
                                        httpFileName = dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_L.mp4";
                                        alertfileName = dlFileNameCollection[j] + "_L";
                                    }
                                    else
                                    {
                                        httpFileName = dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_A.mp4";
                                        alertfileName = dlFileNameCollection[j] + "_A";
                                    }
                                    alm = downloadList[i].type;
                                }
                                else
                                {
                                    // Outside SD-list mode the full remote path is requested and
                                    // no type is sent.
                                    httpFileName = downloadFileName[i];
                                    alm = "";
                                }
                                SDDlData mp4Data = getMp4File(httpFileName, stream2, dlFileNameCollection[j], alm, dlType, sdslot, cameraCh);
                                // Error 2 becomes Not_Display and Error 3 SDError; both leave the
                                // retry loop, and the check after it also skips this entry's
                                // remaining IDs.
                                if (mp4Data.Error == 2)
                                {
                                    retCode = CameraDownloadStatus.Not_Display;
                                    break;
                                }
                                else if (mp4Data.Error == 3)
                                {
                                    retCode = CameraDownloadStatus.SDError;
                                    break;
                                }
                                // A result that is not Succeeded marks the display name and
                                // retries; continue skips the stop check and the 1 s sleep, so
                                // these retries follow each other immediately, and when they run
                                // out retCode stays Error.
                                if (mp4Data.Result != CatalogInfoCallCgiResult.Succeeded)
                                {
                                    fileName = "  " + dlFileNameCollection[j];
                                    retCode = CameraDownloadStatus.Error;
                                    continue;
                                }
                                string writeFileName = null;

                                if (dlType)
                                {
                                    // In SD-list mode the local name comes from the camera through
                                    // a separate CGI; getFileName returns null after a
                                    // WebException.
                                    writeFileName = getFileName();

                                    // Asks again after 100 ms while the name is null or already
                                    // used by this entry, and records each accepted name in
                                    // dlCompFileName.
                                    for (int z = 0; z <=_ftpDownloadMaxRetryCount; z = z + 1)
                                    {
                                        if (dlCompFileName.Contains(writeFileName) || writeFileName == null)
                                        {
                                            Thread.Sleep(100);
                                            writeFileName = getFileName();
                                            continue;
                                        }
                                        else
                                        {
                                            dlCompFileName.Add(writeFileName);
                                            break;
                                        }
                                    }
                                    // A camera-supplied name with invalid file-name characters
                                    // (path separators among them), or "." or "..", is dropped, so
                                    // the written file stays in the save directory.
                                    if (writeFileName != null && !IsPlainFileName(writeFileName))
                                    {
                                        APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent 録画ファイル名不正：" + writeFileName);
                                        writeFileName = null;
                                    }
                                    // Without a usable camera name, the file is saved under the
                                    // same name that was requested over HTTP.
                                    if(writeFileName == null)
                                    {
                                        if (downloadList[i].type == "0")
                                        {
                                            writeFileName = dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_L.mp4";
                                        }
                                        else
                                        {
                                            writeFileName = dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_A.mp4";
                                        }
                                    }

                                }

                                // Outside SD-list mode no name was chosen, so the display name
                                // from the save path (e.g. "ABC.mp4") is used for the file.
                                if (writeFileName == null)
                                {
                                    writeFileName = fileName;
                                }
                                else
                                {
                                    // The two-space prefix is used on every per-file name sent in
                                    // events from this method.
                                    fileName = "  " + writeFileName;
                                }
                                // Records the real local name under this ID's key, which the
                                // Complete report for a later repeat of the same ID reads; outside
                                // SD-list mode the key is "".
                                AlmFileDic[alertfileName] = writeFileName;
                                // Keeps the directory of saveFileName[i] and adds the chosen name
                                // plus ".tmp", e.g. "dir/ABC.mp4.tmp" with "12_S_L.mp4" gives
                                // "dir/12_S_L.mp4.tmp".
                                tmpFileName = saveFileName[i].Substring(0, saveFileName[i].LastIndexOf("/")) + "/" + writeFileName + ".tmp";
                                // Only the body of the first returned item is written.
                                MemoryStream fileStream = mp4Data.Items[0].HttpBody;

                                using (MemoryStream ms = fileStream)
                                {
                                    // FileMode.Create truncates any ".tmp" file left by an earlier
                                    // attempt with the same name.
                                    outStream = new FileStream(tmpFileName, FileMode.Create);

                                    ms.CopyTo(outStream);
                                    // The stream is closed and set to null here, so the finally
                                    // block has nothing more to close after a successful write.
                                    if (outStream != null)
                                    {
                                        outStream.Close();
                                        outStream = null;
                                    }
                                }
                                retCode = CameraDownloadStatus.Complete;
                                // The final name is the temporary name cut at its last ".",
                                // dropping ".tmp". An existing file is deleted and reported as
                                // Overwrite, because File.Move throws when the destination already
                                // exists.
                                if (System.IO.File.Exists(tmpFileName.Substring(0, tmpFileName.LastIndexOf("."))))
                                {
                                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent ダウンロードファイル上書き：" + fileName);
                                    // 成功、失敗、上書きを識別
                                    retCode = CameraDownloadStatus.Overwrite;
                                    System.IO.File.Delete(tmpFileName.Substring(0, tmpFileName.LastIndexOf(".")));
                                }
                                System.IO.File.Move(tmpFileName, tmpFileName.Substring(0, tmpFileName.LastIndexOf(".")));
                                break; // 処理成功ならリトライしない
                            }
                            catch (WebException wEx)
                            {
                                // A WebException here comes from getMp4File, which logs it and
                                // rethrows it.
                                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ★WebException ダウンロードエラー：" + wEx);
                                // FileNot Found FTPとコード合わせるため合わせます
                                if (dlType && downloadList[i].type == "0")
                                {
                                    // In SD-list mode the name shown in the event is set to the
                                    // requested file name, because the failure may have come
                                    // before a write name was chosen.
                                    fileName = "  " + dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_L.mp4";
                                }
                                else if (dlType)
                                {
                                    fileName = "  " + dlFileNameCollection[j] + "_" + downloadList[i].sDate + "_A.mp4";
                                }
                                retCode = CameraDownloadStatus.Error;
                                string statusDescription = String.Empty;

                                // An HTTP error status is only logged; it does not leave the loop,
                                // so it is retried after the stop check and the 1 s wait.
                                if (wEx.Status == WebExceptionStatus.ProtocolError)
                                {
                                    // With ProtocolError the Response is cast to HttpWebResponse
                                    // to read the numeric status.
                                    int nStatusCode = (int)((HttpWebResponse)wEx.Response).StatusCode;
                                    statusDescription = nStatusCode.ToString();
                                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ProtocolError Status Code :" + nStatusCode.ToString());
                                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ProtocolError Status Description :" + ((HttpWebResponse)wEx.Response).StatusDescription);
                                }
                                else
                                {
                                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ProtocolError以外 e.Status=" + wEx.Status.ToString());

                                    // For other statuses a positive classified code is written to
                                    // the system error log and retrying stops; any other code
                                    // falls through to a retry.
                                    int errCode = WebException_Error(wEx);
                                    if (errCode > 0)
                                    {
                                        WebException_Error_Systemlog(errCode);
                                        break;
                                    }
                                }
                            }
                            catch (IOException ex)
                            {
                                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ★IOException ダウンロードエラー：" + ex);
                                // CreateError tells the caller the local file could not be
                                // written; the attempt is not repeated.
                                retCode = CameraDownloadStatus.CreateError;

                                if (outStream != null)
                                {
                                    // キャンセル時はExceptionが送出されるので握りつぶす
                                    try
                                    {
                                        // Closing may throw again after a cancelled write, so that
                                        // second IOException is ignored.
                                        outStream.Close();
                                    }
                                    catch (IOException)
                                    { }
                                }
                                // 作成途中のCPF/CPKを削除する
                                CameraFtpDownloadComponent.DeleteFile(tmpFileName);
                                break; // IOExceptionはリトライ無し
                            }
                            catch (Exception ex)
                            {
                                // Any exception not handled above, such as a failed Substring or
                                // cast, ends the attempts for this ID as Error.
                                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ★Exception ダウンロードエラー：" + ex);
                                retCode = CameraDownloadStatus.Error;
                                break; // 想定外のExceptionはリトライ無し
                            }
                            finally
                            {
                                // Closes a stream that a failing path left open; after a
                                // successful write outStream is already null.
                                try
                                {
                                    if (outStream != null)
                                    {
                                        outStream.Close();
                                    }
                                }
                                catch (IOException ex)
                                {
                                    APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.HttpDownloadThread() ★WebException中のIOException ダウンロードエラー：" + ex);
                                }
                            }



                            // Only reached after a WebException that did not leave the loop; a
                            // stop request then deletes the partial temporary file and ends the
                            // thread without a final event.
                            if (_stopFlg)
                            {
                                //作成途中のCPF/CPKを削除する
                                CameraFtpDownloadComponent.DeleteFile(tmpFileName);
                                return;
                            }

                            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent ダウンロード失敗リトライ");

                            // Waits one second before the next attempt at the same ID.
                            Thread.Sleep(1000);    // 1 Sec
                        }

                        APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent ダウンロード終了：" + fileName);
                        // The per-entry result event is raised only after the last ID of the
                        // entry, with position i + 1, so an entry with several IDs produces one
                        // result event.
                        int endPos = i;
                        // Allのファイル全てやり終えるまでや以下の処理は行わない
                        if (j == dlFileNameCollection.Count - 1)
                        {
                            endPos = endPos + 1;
                            FtpDownloadEvent(new CameraDownloadEventArgs(fileName, retCode, downloadFileName.Length, endPos));
                        }

                        // SD errors skip this entry's remaining IDs; the next entry is still
                        // processed.
                        if (retCode == CameraDownloadStatus.SDError || retCode == CameraDownloadStatus.Not_Display)
                        {
                            break;
                        }

                    }

                    // ダウンロード済アラームフォルダ
                    for (int j = 0; j < dlAlarmFileNameCollection.Count; j++)
                    {
                        // Repeated IDs are reported as Complete under the name held in AlmFileDic:
                        // the written name if an earlier entry downloaded it, otherwise the
                        // initial key + ".mp4".
                        string endStartName = "  " + AlmFileDic[(dlAlarmFileNameCollection[j])];
                        FtpDownloadEvent(new CameraDownloadEventArgs(endStartName, CameraDownloadStatus.Complete, downloadFileName.Length, i + 1));

                    }
                }

                // The final Normal event is raised only when no stop was requested.
                if (_stopFlg == false)
                {
                    FtpDownloadFinalEvent(new DownloadFinalEventArgs(ViewerCopyResult.Normal));
                }
            }
            catch (Exception ex)
            {
                // Any exception escaping the loop on the worker thread is handed to
                // ExceptionManager instead of being lost with the asynchronous call.
                ExceptionManager.Instance.ThrowException(ex);
            }
        }

        /// <summary>
        /// ＭＰ４データ取得
        /// </summary>
        /// <param name="fileName">
        /// ファイル名
        /// </param>
        /// 
        public SDDlData getMp4File(string fileName, bool stream2, string fileID, string alm_kind, bool typeB, string sdslot, int cameraCH)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getMp4File()");

            // Stays null only if the CGI call itself returns null; WebExceptions are rethrown and
            // other exceptions pass up to the caller.
            SDDlData searchResult = null;
            try
            {
                // A new connection object is built from the equipment's current settings on every
                // call.
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                // Outside SD-list mode the file is requested by its remote path; stream 2 adds a
                // "2" argument before the random value.
                if (!typeB)
                {
                    if (stream2)
                    {
                        searchResult = CgiSender.Instance.CallDlCgi(httpCon, "SD_Download_Stream_Cgi_CapabilityCamera", 1, _ftpTimeout, null, new string[] { fileName, "2", CgiSender.GetRandomValue });
                    }
                    else
                    {
                        searchResult = CgiSender.Instance.CallDlCgi(httpCon, "SD_Download_Cgi_CapabilityCamera", 1, _ftpTimeout, null, new string[] { fileName, CgiSender.GetRandomValue });
                    }
                }
                else
                {
                    // Stream number sent to the SD CGI: "1", or "2" when stream2 is set.
                    string ch = "1";
                    if (stream2)
                        ch = "2";

                    // No slot selects the base CGI; with a slot, a positive cameraCH selects the
                    // multi-sensor variant, which also sends the channel number, and otherwise the
                    // SD2 variant is used. Every variant sends _prevUID and the file ID.
                    if (sdslot.Equals("")) {
                        searchResult = CgiSender.Instance.CallDlCgi(httpCon, "SD_GetFileName_Http_Cgi_CapabilityCamera", 1, _ftpTimeout, null, new string[] { "mov", alm_kind, ch, _prevUID, fileID, "1", CgiSender.GetRandomValue });
                    }
                    else if (cameraCH > 0)
                    {
                        searchResult = CgiSender.Instance.CallDlCgi(httpCon, "SD_GetFileName_Http_Cgi_SD2_MultiSensorCamera", 1, _ftpTimeout, null, new string[] { "mov", alm_kind, ch, sdslot, _prevUID, fileID, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                    }
                    else
                    {
                        searchResult = CgiSender.Instance.CallDlCgi(httpCon, "SD_GetFileName_Http_Cgi_SD2_CapabilityCamera", 1, _ftpTimeout, null, new string[] { "mov", alm_kind, ch, sdslot, _prevUID, fileID, "1", CgiSender.GetRandomValue });
                    }
                }
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getMp4File() ★WebException ex=" + ex.Message);
                // Rethrown so that FtpDownloadThread's WebException handler can log the status and
                // decide whether to retry.
                throw;
            }
            return searchResult;
        }

        /// <summary>
        /// 録画ファイル名の取得
        /// </summary>
        public string getFileName()
        {
            // A null return, whether from a WebException or a null CGI result, makes
            // FtpDownloadThread ask again or fall back to the requested name.
            string writeFileName = null;
            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                writeFileName = (string)CgiSender.Instance.CallCgi(httpCon, "SD_GetWriteFileName_Http_Cgi_CapabilityCamera",
                             1, new string[] { "fname", "1", CgiSender.GetRandomValue });
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getFileName() ★WebException ex=" + ex.Message);
            }
            return writeFileName;
        }

        /// <summary>
        /// When it returns it always returns true: a WebException is rethrown and other exceptions
        /// pass up, so callers see failure only as an exception. The first argument "100" and the
        /// date range are sent as given, and stream 2 adds "2".
        /// </summary>
        public override bool getMp4List(string dataFrom, string dataTo, bool stream2, ref GetMp4ListInfoCommon searchResult)
        {
            bool result = false;
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getMp4List()");

            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (stream2)
                {
                    searchResult = (GetMp4ListInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Get_MP4_Info_Stream_Cgi_CapabilityCamera", 1, new String[] { "100", dataFrom, dataTo, "2", CgiSender.GetRandomValue });
                }
                else
                {
                    searchResult = (GetMp4ListInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Get_MP4_Info_Cgi_CapabilityCamera", 1, new String[] { "100", dataFrom, dataTo, CgiSender.GetRandomValue });
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getMp4List() ★WebException ex=" + ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Overwrites recordingSummary with the camera's summary; as in getMp4List, it returns true
        /// or throws, never false.
        /// </summary>
        public override bool getRecordingSummary(ref GetRecordingSummaryInfoCommon recordingSummary, bool stream2)
        {
            bool result = false;
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs()");

            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (stream2)
                {
                    recordingSummary = (GetRecordingSummaryInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Get_Summary_Stream_Cgi_CapabilityCamera"
                        , 1, new String[] { "2", CgiSender.GetRandomValue });
                }
                else
                {
                    recordingSummary = (GetRecordingSummaryInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Get_Summary_Cgi_CapabilityCamera"
                        , 1, new String[] { CgiSender.GetRandomValue });
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs() ★WebException ex=" + ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// extInfo selects the extended CGI, which sends an extra "1" after "100" and "30"; the
        /// method returns true or throws.
        /// </summary>
        public override bool getRecordingSeqSearchResults(string searchToken, bool extInfo, ref GetRecSeqSearchResultsInfoCommon searchResult)
        {
            bool result = false;
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs()");

            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (extInfo)
                {
                    searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Ext_Cgi_CapabilityCamera"
                          , 1, new String[] { searchToken, "100", "30", "1", CgiSender.GetRandomValue });
                }
                else
                {
                    searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Cgi_CapabilityCamera"
                          , 1, new String[] { searchToken, "100", "30",  CgiSender.GetRandomValue });
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs() ★WebException ex=" + ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Starts a search over the given range with the fixed arguments "100" and "30", adding "2"
        /// for stream 2; the method returns true or throws.
        /// </summary>
        public override bool FindRecordingSeqs(string dataFrom, string dataTo, bool stream2, ref FindRecSeqInfoCommon frsResult)
        {
            bool result = false; 
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs()");

            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (stream2)
                {
                    frsResult = (FindRecSeqInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Start_Search_Stream_Cgi_CapabilityCamera"
                        , 1, new String[] {"100", "30", dataFrom, dataTo, "2", CgiSender.GetRandomValue });
                }
                else
                {
                    frsResult = (FindRecSeqInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Start_Search_Cgi_CapabilityCamera"
                        , 1, new String[] {"100", "30", dataFrom, dataTo, CgiSender.GetRandomValue });
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.FindRecordingSeqs() ★WebException ex=" + ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// The HTTP status is taken from the "STATUSCODE" entry of the returned dictionary and that
        /// entry is removed, so dic holds only data. Any exception, including a missing or
        /// unparsable entry, gives NoContent, while dic and error keep what the call had already
        /// set.
        /// </summary>
        public override HttpStatusCode GetSetData(ref Dictionary<string, string> dic, out int error)
        {
            error = 0;
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSetData()");
            HttpStatusCode result = HttpStatusCode.NoContent;
            try
            {
                dic = (Dictionary<String, String>)ControlCgiSender.Instance.PostEquipmentCgiRet(
                        _equipment.HostName,
                        _equipment.HttpPort,
                        _equipment.UserName,
                        _equipment.Password,
                        _equipment.ProxySetting,
                        _equipment.ProxyName,
                        _equipment.ProxyPort,
                        _equipment.HealthCheckResult,
                        "Set_Data_Cgi",
                        _equipment.SslFlag,
                        _equipment.Authentication,
                        out error
                        );
                result = (HttpStatusCode)int.Parse(dic["STATUSCODE"]);
                dic.Remove("STATUSCODE");
            }
            catch (Exception ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSetData() ★WebException ex=" + ex.Message);
                result = HttpStatusCode.NoContent;
            }
            return result;
        }

        /// <summary>
        /// Sends the lock CGI only when no UID is held, and then sets sendCgi. With a UID already
        /// held it returns true without any CGI and leaves sendCgi alone. It returns false when the
        /// UID is not found in shared memory, or after a WebException with error set, and _prevUID
        /// then stays empty so a later call tries again.
        /// </summary>
        public override bool setCameraUID(Mutex mutex, SharedMemoryName shareMemName, ref bool sendCgi, out int error)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.setCameraUID()");

            bool result = false;
            string uid = "";
            error = 0;
            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (string.IsNullOrEmpty(_prevUID))
                {
                    // 共有メモリからUIDを設定
                    if (!GetCameraUid(mutex, shareMemName, out uid))
                    {
                        return false;
                    }
                    // カメラにCGI送信して、カメラロック
                    CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Set_UID_CapabilityCamera"
                        , 1, new String[] { uid + "&Language=1", CgiSender.GetRandomValue });
                    // Stored only after the lock CGI returned without a WebException.
                    _prevUID = uid;
                    sendCgi = true;
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.setCameraUID() ★WebException ex=" + ex.Message);
                error = WebException_Error(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns true only when the keep CGI succeeds; a stop request and any WebException return
        /// false, with error set in the exception case.
        /// </summary>
        public override bool getCameraUIDHealthCheck(Mutex mutex, SharedMemoryName shareMemName, bool formCloseFlag, out int error)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getCameraUIDHealthCheck()");
            error = 0;

            bool errFlg = false;
            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                if (formCloseFlag)
                {
                    // カメラにCGI送信して、カメラロックを解除
                    CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Keep_UID_CapabilityCamera"
                        , 1, new String[] { "stop", _prevUID + "&Language=1", CgiSender.GetRandomValue });
                    // Closing returns false even when the stop CGI succeeds, so callers cannot use
                    // the return value to tell a successful release from a failure.
                    errFlg = false;
                }
                else
                {
                    // カメラにCGI送信して、カメラロックを継続
                    CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Keep_UID_CapabilityCamera"
                        , 1, new String[] { "keep", _prevUID + "&Language=1", CgiSender.GetRandomValue });
                    errFlg = true;
                }
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getCameraUIDHealthCheck() ★WebException ex=" + ex.Message);
                error = WebException_Error(ex);
            }
            finally
            {
                if (formCloseFlag)
                {
                    // Cleared in finally, even when the stop CGI fails or throws, so the next
                    // setCameraUID reads the UID again and sends a new lock.
                    _prevUID = "";
                }
            }
            return errFlg;
        }
        /// <summary>
        /// Builds the second CGI argument from from/to. For example, from "date" and to "date" give
        /// "date&amp;from_date=F&amp;to=date&amp;to_date=T". A from of "first" or "date" leaves out
        /// from_date unless it is "date", and any other from value is sent unchanged as a starting
        /// ID. A positive cameraCH selects the multi-sensor CGI, which adds the channel number;
        /// _prevUID is sent after page, and the method returns true or throws.
        /// </summary>
        public override bool getSDRecordingSearchResult(string type, string from, string fromDate, string to, string toDate, string page, string channel, string device, Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref GetRecSeqSearchResultsInfoCommon searchResult)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSDRecordingSearchResult()");

            bool result = false;
            // SD録画時の検索 
            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort, _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);
                // "first" and "date" are the two from values that take the date-based query forms;
                // to only adds to_date when it is "date".
                if (from == "first" || from == "date")
                {
                    if (from == "date")
                    {
                        if (to == "date")
                        {
                            if (cameraCH > 0)
                            {
                                // fromDateからtoDate
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_MultiSensorCamera"
                                  , 1, new String[] { type, from + "&from_date=" + fromDate + "&to=" + to + "&to_date=" + toDate, page + "&uid=" + _prevUID, channel, device, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                            }
                            else
                            {
                                // fromDateからtoDate
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_CapabilityCamera"
                                  , 1, new String[] { type, from + "&from_date=" + fromDate + "&to=" + to + "&to_date=" + toDate, page + "&uid=" + _prevUID, channel, device, "1", CgiSender.GetRandomValue });
                            }
                        }
                        else
                        {
                            if (cameraCH > 0)
                            {

                                // fromDateから現在まで
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_MultiSensorCamera"
                                  , 1, new String[] { type, from + "&from_date=" + fromDate + "&to=" + to, page + "&uid=" + _prevUID, channel, device, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                            }
                            else
                            {

                            // fromDateから現在まで
                            // 新たなCGI型のCGIを使用して処理
                            searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_CapabilityCamera"
                              , 1, new String[] { type, from + "&from_date=" + fromDate + "&to=" + to, page + "&uid=" + _prevUID, channel, device, "1", CgiSender.GetRandomValue });
                            }
                        }
                    }
                    else
                    {
                        if (to == "date")
                        {
                            if (cameraCH > 0)
                            {

                                // ～toDate
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_MultiSensorCamera"
                                  , 1, new String[] { type, from + "&to=" + to + "&to_date=" + toDate, page + "&uid=" + _prevUID, channel, device, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                            }
                            else
                            {

                            // ～toDate
                            // 新たなCGI型のCGIを使用して処理
                            searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_CapabilityCamera"
                              , 1, new String[] { type, from + "&to=" + to + "&to_date=" + toDate, page + "&uid=" + _prevUID, channel, device, "1", CgiSender.GetRandomValue });
                            }
                        }
                        else
                        {
                            if (cameraCH > 0)
                            {

                                // 全日
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_MultiSensorCamera"
                                  , 1, new String[] { type, from + "&to=" + to, page + "&uid=" + _prevUID, channel, device, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                            }
                            else
                            {

                                // 全日
                                // 新たなCGI型のCGIを使用して処理
                                searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_CapabilityCamera"
                                  , 1, new String[] { type, from + "&to=" + to, page + "&uid=" + _prevUID, channel, device, "1", CgiSender.GetRandomValue });
                            }
                        }
                    }
                }
                else
                {
                    // Any other from value is passed to the camera as it is.
                    if (cameraCH > 0)
                    {

                        // IDから
                        // 新たなCGI型のCGIを使用して処理
                        searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_MultiSensorCamera"
                          , 1, new String[] { type, from, page + "&uid=" + _prevUID, channel, device, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                    }
                    else
                    {

                    // IDから
                    // 新たなCGI型のCGIを使用して処理
                    searchResult = (GetRecSeqSearchResultsInfoCommon)CgiSender.Instance.CallCgi(httpCon, "SD_Search_Result_Http_Cgi_CapabilityCamera"
                      , 1, new String[] { type, from, page + "&uid=" + _prevUID, channel, device, "1", CgiSender.GetRandomValue });
                    }
                }

                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSDRecordingSearchResult() ★WebException ex=" + ex.Message);
                throw;
            }
            return result;
        }

        /// <summary>
        /// device "" selects the base CGI; otherwise a positive cameraCH selects the multi-sensor
        /// variant and any other value the SD2 variant. The uid argument is not sent; _prevUID is.
        /// After a WebException it returns false, leaves searchResult as passed in and sets error
        /// to the mapped code.
        /// </summary>
        public override bool getSDFileID(string res_type, string get_type, string alm_kind, string time_info, string channel, string device, string uid, Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref Collection<string> searchResult, out int error)
        {
            APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSDFileID()");
            error = 0;
            bool result = false;

            try
            {
                HttpConnection httpCon = new HttpConnection(_equipment.HostName, _equipment.HttpPort,
                     _equipment.ProxyName, _equipment.ProxyPort, _equipment.ProxySetting, _equipment.UserName,
                     _equipment.Password, _equipment.SslFlag, _equipment.Authentication, false);

                if (device.Equals(""))
                {
                    searchResult = (Collection<string>)CgiSender.Instance.CallCgi(httpCon, "SD_GetFileID_Http_Cgi_CapabilityCamera"
                            , 1, new String[] { res_type, get_type, alm_kind, time_info, channel, _prevUID,"1", CgiSender.GetRandomValue });
                }
                else if (cameraCH > 0)
                {
                    searchResult = (Collection<string>)CgiSender.Instance.CallCgi(httpCon, "SD_GetFileID_Http_Cgi_SD2_MultiSensorCamera"
                          , 1, new String[] { res_type, get_type, alm_kind, time_info, channel, device, _prevUID, "1",cameraCH.ToString(), CgiSender.GetRandomValue });
                }
                else
                {
                    searchResult = (Collection<string>)CgiSender.Instance.CallCgi(httpCon, "SD_GetFileID_Http_Cgi_SD2_CapabilityCamera"
                            , 1, new String[] { res_type, get_type, alm_kind, time_info, channel, device, _prevUID, "1", CgiSender.GetRandomValue });
                }
                result = true;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Trace, "CameraHttpDownloadComponent.getSDFileID() ★WebException ex=" + ex.Message);
                error = WebException_Error(ex);
            }
            return result;
        }

        /// <summary>
        /// フォルダ指定を含まない単一のファイル名か判定する
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            // Rejects null, empty, "." and ".." and any name with characters from
            // Path.GetInvalidFileNameChars, which includes path separators, so "a/b.mp4" fails and
            // "12_S_L.mp4" passes.
            return !string.IsNullOrEmpty(name)
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && name != "."
                && name != "..";
        }

        /// <summary>
        /// カメラID情報からカメラUIDを取得する
        /// </summary>
        private bool GetCameraUid(Mutex memMutex, SharedMemoryName shareMemName, out string uid)
        {

            // EquipmentIDSearch returns a number; a negative value means no UID, and any other
            // value becomes the UID as its decimal text, e.g. 42 gives "42".
            long result;
            uid = "";

            bool retBool = false;

            // The shared-memory lookup is done while holding the mutex, and the mutex is released
            // before returning.
            WaitMutex(memMutex);
            result = SharedMemoryComponent.EquipmentIDSearch(shareMemName, _equipment.EquipmentId);

            if (result >= 0)
            {
                uid = result.ToString();
                retBool = true;
            }
            ReleaseMutex(memMutex);
            return retBool;
        }

        /// <summary>
        /// 占有権を獲得するまで待つ
        /// </summary>
        private static bool WaitMutex(Mutex mutex)
        {
            // Blocks without a timeout until the mutex is owned; a null mutex returns false at
            // once, and an AbandonedMutexException is logged and gives false.
            try
            {
                if (mutex != null)
                {
                    return mutex.WaitOne();
                }
            }
            catch (AbandonedMutexException ex)
            {
                APLog.Print("Program.WaitMutex", APLog.LogLevel.Trace, ex.ToString());
            }
            return false;
        }
        /// <summary>
        /// 占有権を開放する
        /// </summary>
        /// <param name="mutex"></param>
        private static void ReleaseMutex(Mutex mutex)
        {
            // A null mutex is skipped; an AbandonedMutexException during release is only logged.
            try
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                }
            }
            catch (AbandonedMutexException ex)
            {
                APLog.Print("Program.ReleaseMutex", APLog.LogLevel.Trace, ex.ToString());
            }
        }

        /// <summary>
        ///  通信エラーコードからエラーログ判定
        /// </summary>
        /// <param name="ex"></param>
        private int WebException_Error(WebException ex)
        {

            // The code is only read from an "errcode" entry in the exception's Data; its four
            // known SSL and HTTPS values map to their SystemErrorLog values, and any other code,
            // or no entry at all, gives Default.
            if (ex?.Data.Contains("errcode") == true)
            {
                int wExErrorCode = (int)ex?.Data["errcode"];
                if (wExErrorCode == (int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate)
                {
                    return (int)SystemErrorLog.CertificateError;
                }
                else if (wExErrorCode == (int)CgiHelper.WebExceptionErrorCode.SSLErrorTimeOut)
                {
                    return (int)SystemErrorLog.SSLErrorTimeOut;
                }
                else if (wExErrorCode == (int)CgiHelper.WebExceptionErrorCode.SSLCertExpired)
                {
                    return (int)SystemErrorLog.SSLCertExpired;
                }
                else if (wExErrorCode == (int)CgiHelper.WebExceptionErrorCode.HttpsProtocolError)
                {
                    return (int)SystemErrorLog.HttpsProtocolError;
                }
                else
                {
                    return (int)SystemErrorLog.Default;
                }
            }
            return (int)SystemErrorLog.Default;
        }

        /// <summary>
        ///  通信エラーシステムログ登録
        /// </summary>
        /// <param name="error"></param>
        private void WebException_Error_Systemlog(int error)
        {
            // Looks up the equipment's cameras and writes one log entry using the first camera's
            // ID. Nothing is written when the lookup fails, returns no cameras, or the code is not
            // CertificateError, SSLCertExpired, SSLErrorTimeOut or HttpsProtocolError.
            Collection<CameraModel> camList = new Collection<CameraModel>();
            ASDBRemoteObjectStatusKind cameraListStatus = ASDBRemoteObjectWrapper.GetCameraList(_equipment.EquipmentId, ref camList);


            if (cameraListStatus == ASDBRemoteObjectStatusKind.Succeeded)
            {
                if (camList != null && camList.Count > 0)
                {

                    if (error == (int)SystemErrorLog.CertificateError)
                    {
                        ASDBRemoteObjectWrapper.AddSystemErrorLogExt(SYS_LOG_CERTIFICATE_ERR, _equipment.EquipmentId, camList[0].CameraId, _equipment.UserName);
                    }
                    else if (error == (int)SystemErrorLog.SSLCertExpired)
                    {
                        // SSLCertExpired is logged with SYS_LOG_CERTIFICATE_ERR_SD_EXPIRED_DATE,
                        // and SSLErrorTimeOut in the next branch with
                        // SYS_LOG_CERTIFICATE_ERR_EXPIRED_DATE.
                        ASDBRemoteObjectWrapper.AddSystemErrorLogExt(SYS_LOG_CERTIFICATE_ERR_SD_EXPIRED_DATE, _equipment.EquipmentId, camList[0].CameraId, _equipment.UserName);
                    }
                    else if (error == (int)SystemErrorLog.SSLErrorTimeOut)
                    {
                        ASDBRemoteObjectWrapper.AddSystemErrorLogExt(SYS_LOG_CERTIFICATE_ERR_EXPIRED_DATE, _equipment.EquipmentId, camList[0].CameraId, _equipment.UserName);
                    }
                    else if (error == (int)SystemErrorLog.HttpsProtocolError)
                    {
                        ASDBRemoteObjectWrapper.AddSystemErrorLogExt(SYS_LOG_CERTIFICATE_ERR_HTTP, _equipment.EquipmentId, camList[0].CameraId, _equipment.UserName);

                    }

                }
            }
        }

        #endregion

    }

}
