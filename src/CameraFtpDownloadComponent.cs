/*
 * Downloads files from a camera over FTP on a background thread and reports progress through
 * events raised on the thread that built the component. The constructor wraps the equipment,
 * creates a hidden control used to marshal events, and creates the FTP library wrapper. Every
 * library operation first pushes network settings taken from the equipment through
 * SetParameterLibOnly. StartFTPDownload maps remote names to local temporary names and queues
 * FtpDownloadThread, which retries each file, renames the temporary file on success, and posts
 * per-file and final events. StopFTPDownload sets a shared flag and blocks until that worker
 * returns. Most remaining virtual members return fixed defaults for subclasses to override.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Exceptions;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// カメラ用FTPダウンロード機能の処理を定義するクラス
    /// </summary>
    public class CameraFtpDownloadComponent : ICameraFtpDownload, ICommand
    {
        /// <summary>
        /// Matches AsyncFtpDownloadEvent so it can be handed to Control.BeginInvoke and run on the
        /// control's thread.
        /// </summary>
        private delegate void AsyncDownloadEvent(CameraDownloadEventArgs e);
        private delegate void AsyncDownloadFinalEvent(DownloadFinalEventArgs e);
        /// <summary>
        /// Hidden WinForms control whose only job is to provide BeginInvoke, so events raised from
        /// the worker thread are delivered on the thread that constructed this component.
        /// </summary>
        private class EventControl : System.Windows.Forms.Control
        {
            /// <summary>
            /// EventControlコンストラクタ
            /// </summary>
            public EventControl()
            {
                // Sets the control up on the constructing thread; later BeginInvoke calls from the
                // worker are routed back to this thread.
                CreateControl();
            }
        }
        /// <summary>
        /// Created in the constructor and disposed in Dispose; FtpDownloadEvent and
        /// FtpDownloadFinalEvent post through it.
        /// </summary>
        private EventControl _eventCtrl = null;

        /// <summary>
        /// Holds the constructor's argument cast to IndependEquipment; SetParameterLibOnly reads
        /// host, ports, user name and password from it on every call.
        /// </summary>
        protected IndependEquipment _equipment = null;
        /// <summary>
        /// Same signature as FtpDownloadThread, so StartFTPDownload can run that method
        /// asynchronously through this delegate's BeginInvoke.
        /// </summary>
        protected delegate void FTPConnectionDelegate(string[] saveFileName, string[] downloadFileName, IEquipment equipment, string path, bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCH);
        /// <summary>
        /// FTPダウンロードの非同期処理
        /// </summary>
        protected IAsyncResult _asynResult = null;

        /// <summary>
        /// Shared between the caller and the worker: StartFTPDownload clears it, StopFTPDownload
        /// sets it, and FtpDownloadThread checks it before each file and each attempt.
        /// </summary>
        protected bool _stopFlg = false;

        /// <summary>
        /// Each call path reapplies network parameters to this single instance before using it, so
        /// settings never carry over stale equipment values.
        /// </summary>
        private FtpOperationLib _ftpOperationLib = null;

        private string _uid = null;

        public event EventHandler<CameraDownloadEventArgs> DownloadEvent;
        public event EventHandler<DownloadFinalEventArgs> DownloadFinalEvent;

        /// <summary>
        /// カメラのUID （継承クラスによって処理を実装） Unit Test 
        /// </summary>
        public virtual string Uid
        {
            get
            {
                return this._uid;
            }
            set
            {
                this._uid = value;
            }
        }

        /// <summary>
        /// Number of retries after the first attempt: the attempt loop runs j = 0..2, so the
        /// default gives up to three attempts per file.
        /// </summary>
        protected int _ftpDownloadMaxRetryCount = 2;  // propertyの変更対応

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipment"></param>
        public CameraFtpDownloadComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.CameraFtpDownloadComponent()");

            if (equipment == null)
            {
                throw new ArgumentNullException("equipment");
            }

            // The cast throws InvalidCastException if the equipment is any IEquipment that is not
            // an IndependEquipment.
            this._equipment = (IndependEquipment)equipment;

            this._eventCtrl = new EventControl();

            // FTPライブラリ操作クラスの生成
            this._ftpOperationLib = new FtpOperationLib();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// オブジェクトの破棄
        /// </summary>
        public void Dispose()
        {
            // Releases the FTP wrapper and the event control; fields are left set after disposal.
            if (this._ftpOperationLib != null)
            {
                this._ftpOperationLib.Dispose();
            }
            else
            {
                //処理なし
            }
            if (this._eventCtrl != null)
            {
                this._eventCtrl.Dispose();
            }
        }
        #endregion

        #region FTPパラメータ設定
        /// <summary>
        /// FTPパラメータ設定
        /// </summary>
        /// <returns>0：正常　0以外：ライブラリAPIのテーブル参照</returns>
        public int SetFTPParameta()
        {
            // Starts at -1, but every path overwrites it with a library result before returning.
            int iRet = -1;
            const int DEFAULT_PORT = 21;
            const int ACTIVEMODE = 0;
            const int PERMISSION_ALLOWED = 1;

            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.SetFTPParameta()");

            // パラメータ設定（ライブラリのみ）
            iRet = SetParameterLibOnly(); 
            if (iRet != 0)
            {
                return iRet;
            }

            // ポート番号設定（ライブラリのみ）
            iRet = this._ftpOperationLib.SetFtpPortLib(DEFAULT_PORT);
            if (iRet != 0)
            {
                return iRet;
            }

            // 転送モード設定（ライブラリのみ）
            iRet = this._ftpOperationLib.SetFtpTransModeLib(ACTIVEMODE);
            if (iRet != 0)
            {
                return iRet;
            }

            // FTP書込み権限設定（ライブラリのみ）
            iRet = this._ftpOperationLib.SetFtpPermissionCamLib(PERMISSION_ALLOWED);

            return iRet;
        }
        #endregion

        #region ログファイル一覧情報の取得処理
        /// <summary>
        /// Reapplies network parameters, then fills fFtpFileList with the listing for imageType; a
        /// nonzero parameter result is returned without listing.
        /// </summary>
        public int GetLogFileList(int imageType, ref List<FoFtpFileListInfoDisp> fFtpFileList)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.GetLogFileList()");

            // パラメータ設定（ライブラリのみ）
            int iRet = SetParameterLibOnly(); 
            if (iRet != 0)
            {
                return iRet;
            }

            // ファイルリスト情報の取得
            return this._ftpOperationLib.FtpGetFileListLib(imageType, ref fFtpFileList);
        }
        #endregion

        #region FTPダウンロード開始処理

        /// <summary>
        /// FTPダウンロード開始（継承クラスで実装）
        /// </summary>
        /// <param name="downloadFileNameList"></param>
        /// <param name="path"></param>
        /// <param name="FileType"></param>
        /// <param name="stream2"></param>
        /// <param name="downloadList"></param>
        /// <param name="cameraCH"></param>
        public virtual void StartFTPDownload(Collection<string> downloadFileNameList, string path, bool FileType, bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCH)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.StartFTPDownload()");

            if (downloadFileNameList == null || string.IsNullOrEmpty(path))
            {
                // Thrown for an empty path too, not only for null, with the message passed as the
                // parameter name.
                throw new ArgumentNullException("StartDownloadFiles ParameterErr");
            }

            // Cleared so a stop requested for an earlier download does not end this one at its
            // first check.
            this._stopFlg = false;
            CameraFtpDownloadComponent.FTPConnectionDelegate dlg = null;
            var paramSaveFileName = new string[downloadFileNameList.Count];
            var paramDownloadFileName = new string[downloadFileNameList.Count];

            // カメラFTP
            int i = 0;
            const string tmpExt = ".tmp";

            foreach (string fileName in downloadFileNameList)
            {
                // Keeps only the part after the last "/"; with no "/", LastIndexOf gives -1, pos
                // becomes 0 and the whole name is kept.
                int pos = fileName.LastIndexOf("/") + 1;
                string downloadFilename = fileName.Substring(pos, fileName.Length - pos);

                // Example: "DCIM/100/A.jpg" with path "C:/out" is saved as "C:/out/A.jpg.tmp"; the
                // worker later strips the last extension to get "C:/out/A.jpg".
                paramSaveFileName[i] = path + "/" + downloadFilename + tmpExt;     // 一時ファイル名で保存（VTM作成で使用しないが、同じファイル名で保存したい時もあるので）
                paramDownloadFileName[i] = fileName;
                i++;
            }

            dlg = new CameraFtpDownloadComponent.FTPConnectionDelegate(FtpDownloadThread);
            // Runs FtpDownloadThread on a background thread and returns immediately; stream2 is
            // passed as false and downloadList as null whatever the caller supplied, and no
            // callback or state is given.
            this._asynResult = dlg.BeginInvoke(paramSaveFileName, paramDownloadFileName, this._equipment, path, false, null, cameraCH, null, null);
        }
        #endregion

        #region FTPダウンロード中止処理
        /// <summary>
        /// FTPダウンロード中止
        /// </summary>
        public void StopFTPDownload()
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.StopFTPDownload()");

            // Sets the flag before waiting so the worker sees it at its next check; the call
            // blocks until the worker method returns, including any 1-second retry sleep in
            // progress.
            this._stopFlg = true;
            if (this._asynResult != null)
            {
                this._asynResult.AsyncWaitHandle.WaitOne();
            }
        }
        #endregion

        #region ファイル存在チェック処理
        /// <summary>
        /// ファイル存在チェック（対象ファイル種別は静止画・動画共通）
        /// </summary>
        /// <param name="downloadFileNameList"></param>
        /// <param name="path"></param>
        /// <returns>0：正常　1：指定の拡張子のファイルあり　-1：エラー発生</returns>
        public int CheckFileNameINFolder(Collection<string> downloadFileNameList, string path)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.CheckFileNameinFolder()");

            // Empty path is rejected along with a null list, before the directory is read.
            if (downloadFileNameList == null || string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("CheckFileNameINFolder ParameterErr");
            }

            try
            {
                // Only file names directly in the folder are listed; a missing or unreadable
                // folder throws and leads to the -1 return below.
                string[] fileList = Directory.GetFiles(path);

                foreach (string downloadFilePath in downloadFileNameList)
                {
                    foreach (string filepath in fileList)
                    {
                        // Compares the bare local file name with each list entry exactly as given,
                        // case-sensitively, so an entry holding a path with "/" cannot match. The
                        // first match returns 1.
                        if (Path.GetFileName(filepath).Equals(downloadFilePath))
                        {
                            return 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.CheckFileNameinFolder() exception=" + ex.ToString());
                return -1;
            }

            return 0;
        }
        #endregion

        #region FTPダウンロードイベント
        /// <summary>
        /// 非同期ダウンロードイベント発生
        /// </summary>
        /// <param name="downloadEventArgs"></param>
        private void AsyncFtpDownloadEvent(CameraDownloadEventArgs downloadEventArgs)
        {
            // Raised only when a handler is attached; with none, the posted call does nothing.
            if (this.DownloadEvent != null)
            {
                this.DownloadEvent(this, downloadEventArgs);
            }
        }

        /// <summary>
        /// 非同期ダウンロードファイナルイベント発生
        /// </summary>
        /// <param name="downloadFinalEventArgs"></param>
        private void AsyncFtpDownloadFinalEvent(DownloadFinalEventArgs downloadFinalEventArgs)
        {
            if (this.DownloadFinalEvent != null)
            {
                this.DownloadFinalEvent(this, downloadFinalEventArgs);
            }
        }

        /// <summary>
        /// 同期ダウンロードイベント発生
        /// </summary>
        /// <param name="CameradownloadEventArgs"></param>
        protected void FtpDownloadEvent(CameraDownloadEventArgs CameradownloadEventArgs)
        {
            // Posts rather than waits, so the worker keeps downloading while handlers run later on
            // the constructing thread.
            this._eventCtrl.BeginInvoke(new AsyncDownloadEvent(this.AsyncFtpDownloadEvent), CameradownloadEventArgs);
        }

        /// <summary>
        /// 同期ダウンロードファイナルイベント発生
        /// </summary>
        /// <param name="downloadFinalEventArgs"></param>
        protected void FtpDownloadFinalEvent(DownloadFinalEventArgs downloadFinalEventArgs)
        {
            this._eventCtrl.BeginInvoke(new AsyncDownloadFinalEvent(this.AsyncFtpDownloadFinalEvent), downloadFinalEventArgs);
        }

        /// <summary>
        /// FTPダウンロードファイルの読込（継承クラスで上書き）
        /// </summary>
        /// <param name="saveFileName"></param>
        /// <param name="downloadFileName"></param>
        /// <param name="equipment"></param>
        /// <param name="path"></param>
        /// <param name="stream2"></param>
        /// <param name="downloadList"></param>
        /// <param name="cameraCH"></param>
        protected virtual void FtpDownloadThread(string[] saveFileName, string[] downloadFileName, IEquipment equipment, string path, bool stream2, Collection<SDDownloadInfo> downloadList, int cameraCH)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.FtpDownloadThread()");

            int resultCode = 0;
            // Reset only by the attempt loop; each path out of that loop assigns it before the
            // end-of-file event.
            CameraDownloadStatus successCode = CameraDownloadStatus.DownloadError;

            try
            {
                for (int i = 0; i < downloadFileName.Length; i++)
                {
                    // Returning here skips the end-of-file event and the final event, so listeners
                    // receive no completion notice after a stop.
                    if (this._stopFlg)
                    {
                        return;
                    }

                    // Takes the text between the last "/" and the last "." of the save name; for
                    // "C:/out/A.jpg.tmp" that is "A.jpg", the display name used in events and
                    // logs.
                    string simpleFileName = saveFileName[i].Substring(saveFileName[i].LastIndexOf("/") + 1, saveFileName[i].LastIndexOf(".") - (saveFileName[i].LastIndexOf("/") + 1));
                    FtpDownloadEvent(new CameraDownloadEventArgs(simpleFileName, CameraDownloadStatus.BeforeDownload, downloadFileName.Length, i + 1));
                    APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロード開始：" + simpleFileName);

                    // Inclusive bound: with the default of 2, attempts j = 0, 1 and 2 are made
                    // unless one breaks early.
                    for (int j = 0; j <= this._ftpDownloadMaxRetryCount; j++)
                    {
                        try
                        {
                            if (this._stopFlg)
                            {
                                return;
                            }

                            // パラメータ設定（ライブラリのみ）
                            resultCode = SetParameterLibOnly(); 

                            if (resultCode == 0)
                            {
                                // ファイルダウンロード
                                resultCode = this._ftpOperationLib.FtpGetCamLib(downloadFileName[i], saveFileName[i], false); // ベース側は一時ファイル（～.tmp）で保存して、編集させてからファイル名を変更する。子クラスによってはFalse以外でコールされるから注意
                            }
                            
                            if (resultCode == 0)
                            {
                                // ダウンロード完了
                                successCode = CameraDownloadStatus.SuccessDownload;

                                // 同名ファイルの削除処理
                                if (File.Exists(saveFileName[i].Substring(0, saveFileName[i].LastIndexOf("."))))
                                {
                                    APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロードファイル上書き：" + simpleFileName);

                                    successCode = CameraDownloadStatus.SuccessDataOverWrite;

                                    File.Delete(saveFileName[i].Substring(0, saveFileName[i].LastIndexOf(".")));
                                }
                                else
                                {
                                    // 処理なし
                                }

                                // ～.tmp → ～に変更
                                File.Move(saveFileName[i], saveFileName[i].Substring(0, saveFileName[i].LastIndexOf(".")));

                                break;
                            }
                            
                            // Local write and create failures end the attempts for this file at
                            // once, without the retry delay, and report DownloadErrorWriteFile.
                            if (resultCode == FtpOperationLib.FTP_ERR_WRITE_FILE || resultCode == FtpOperationLib.FTP_ERR_CREATE_FILE)
                            {
                                // 保存先フォルダ存在無し + 連番①②はMP4の分割ファイル削除済の為ファイル無し
                                // ファイル書き込みNG　- 意味：ファイルを開けない
                                APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロードエラー(ファイル書き込みNG)");
                                successCode = CameraDownloadStatus.DownloadErrorWriteFile;
                                break;
                            }

                            // True on every attempt but the last, so a failure there waits and
                            // retries; on the last attempt it falls to the error branch.
                            if (j < this._ftpDownloadMaxRetryCount) // retryは前提は1回なので、1回目はLoopが終わってもretryが設定した回数いってないかもしれないから、「<」で回数が足りないかチェック
                            {
                                // リトライ
                                if (this._stopFlg)
                                {
                                    // A stop seen between attempts removes the partial temporary
                                    // file before leaving.
                                    DeleteFile(saveFileName[i]);
                                    return;
                                }
                                else
                                {
                                    APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロード失敗リトライ");
                                    // One-second pause between attempts; StopFTPDownload can block
                                    // for up to this long longer.
                                    System.Threading.Thread.Sleep(1000);
                                }
                            }
                            else
                            {
                                // リトライ回数超え。ダウンロードエラー
                                APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロードエラー");
                                // Retries used up: the temporary file is deleted and the file is
                                // reported as DownloadError.
                                successCode = CameraDownloadStatus.DownloadError;
                                DeleteFile(saveFileName[i]);
                                break;
                            }
                        } 
                        catch (Exception ex)
                        {
                            // Any exception in an attempt ends the attempts for this file without
                            // retry, deletes the temporary file and moves on to the next file.
                            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent Exception ダウンロードエラー：" + ex);
                            successCode = CameraDownloadStatus.DownloadError;
                            DeleteFile(saveFileName[i]);
                            break;
                        }
                    }

                    APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロード終了：" + simpleFileName);
                    // Sent once per file that was not stopped, carrying the status the attempt
                    // loop left in successCode.
                    FtpDownloadEvent(new CameraDownloadEventArgs(simpleFileName, successCode, downloadFileName.Length, i + 1));
                }

                if (!this._stopFlg)
                {
                    // Always carries Success once the loop finishes without a stop, even if some
                    // files failed; per-file outcomes come only from DownloadEvent.
                    FtpDownloadFinalEvent(new DownloadFinalEventArgs(ViewerCopyResult.Success));
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the per-attempt handler, such as from the name substring
                // above, are passed to ExceptionManager rather than thrown back to a caller, since
                // none waits on this thread's result.
                ExceptionManager.Instance.ThrowException(ex);
            }
        }

        /// <summary>
        /// ダウンロードファイルの削除
        /// </summary>
        /// <param name="deleteFileName"></param>
        protected static void DeleteFile(string deleteFileName)
        {
            // Null or empty names are ignored, so callers can pass the save name without checking
            // it.
            if (!string.IsNullOrEmpty(deleteFileName))
            {
                APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロードファイル削除：" + deleteFileName);

                // Delete failures are logged and swallowed so cleanup never stops the download
                // loop.
                try
                {
                    if (File.Exists(deleteFileName))
                    {
                        File.Delete(deleteFileName);
                    }
                    else
                    {
                        // 処理なし
                    }
                }
                catch (Exception ex)
                {
                    APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent ダウンロードファイル削除エラー：" + ex);
                }
            }
            else
            {
                // 処理なし
            }
        }

        #endregion

        #region プライベートメソッド

        #region パラメータ設定
        /// <summary>
        /// FTPライブラリクラスのパラメータを設定
        /// </summary>
        /// <returns></returns>
        private int SetParameterLibOnly()
        {
            // Builds a fresh parameter set from the equipment each call, so the library always
            // gets its current host, ports and credentials.
            APLog.Print("Common", APLog.LogLevel.Info, "CameraFtpDownloadComponent.SetParameterLibOnly()");

            FoNetworkParam foNetworkParam = new FoNetworkParam();

            // 入力チェック
            if (this._equipment.ConvertHostNameToIpAddress())
            {
                foNetworkParam.lDeviceType = 2;     // カメラ
                foNetworkParam.lAccessType = 0;     // 直アクセス
                foNetworkParam.lpcszHttpURL = this._equipment.ConvertedHostName;  // CgiUrlを分解したHost IPアドレス
                foNetworkParam.lHttpPort = this._equipment.HttpPort;
                foNetworkParam.lHttpTimeOut = 10;   // HTTP通信タイムアウト時間[Sec]
                foNetworkParam.lpcszProxyName = "";

                // プロキシのポート番号のデフォルト値の設定
                if (this._equipment.ProxyPort == 0)
                {
                    // A proxy port of 0 is replaced by 1; any other value is passed through as
                    // set.
                    foNetworkParam.lProxyPort = 1;
                }
                else
                {
                    foNetworkParam.lProxyPort = this._equipment.ProxyPort;
                }
                foNetworkParam.lRetryCount = 2;     // リトライ回数
                foNetworkParam.lRetryTime = 10;     // リトライ時間（10sec固定
                foNetworkParam.lpcszUserName = this._equipment.UserName;
                // The stored password is decoded here and placed in the parameter set passed to
                // the library.
                foNetworkParam.lpcszPassword = SecureStringConverter.Decode(this._equipment.Password);
                foNetworkParam.lHealthCheck = 0;    // set 0 

                // Returns the library's code unchanged; callers treat 0 as success.
                return this._ftpOperationLib.SetParameterLib(foNetworkParam);
            }
            else
            {
                // Returned when the host cannot be resolved, without touching the library; every
                // caller treats any nonzero value as failure.
                return 723;
            }
        }
        #endregion

        #endregion

        #region カメラのコンフィグを確認して喋る
        /// <summary>
        /// カメラのコンフィグを確認して喋る（継承クラスで上書き）Unit Test 
        /// </summary>
        /// <param name="dataFrom"></param>
        /// <param name="dataTo"></param>
        /// <param name="stream2"></param>
        /// <param name="searchResult"></param>
        /// <returns></returns>
        public virtual bool getMp4List(string dataFrom, string dataTo, bool stream2, ref Logic.Equipments.GetMp4ListInfoCommon searchResult)
        {
            // Base default reports failure and leaves searchResult unchanged.
            return false;
        }

        /// <summary>
        /// Recording Summary を取得する。（継承クラスで上書き）Unit Test
        /// </summary>
        /// <param name="recordingSummary"></param>
        /// <param name="stream2"></param>
        /// <returns></returns>
        public virtual bool getRecordingSummary(ref GetRecordingSummaryInfoCommon recordingSummary, bool stream2)
        {
            // Base default reports failure and leaves recordingSummary unchanged.
            return false;
        }
        
        /// <summary>
        /// 録画検索結果を取得する。（継承クラスで上書き）Unit Test
        /// </summary>
        /// <param name="searchToken"></param>
        /// <param name="searchResult"></param>
        /// <returns></returns>
        public virtual bool getRecordingSeqSearchResults(string searchToken, bool extInfo, ref Logic.Equipments.GetRecSeqSearchResultsInfoCommon searchResult)
        {
            // Base default reports failure and leaves searchResult unchanged.
            return false;
        }

        /// <summary>
        /// 指定した録画データから時間情報の取得を行う（継承クラスで上書き）Unit Test 
        /// </summary>
        /// <param name="dataFrom"></param>
        /// <param name="dataTo"></param>
        /// <param name="stream2"></param>
        /// <param name="frsResult"></param>
        /// <returns></returns>
        public virtual bool FindRecordingSeqs(string dataFrom, string dataTo, bool stream2, ref FindRecSeqInfoCommon frsResult)
        {
            // Base default reports failure and leaves frsResult unchanged.
            return false;
        }

        #endregion

        /// <summary>
        /// PTZのleftPreset等からの検索前にカメラリストの情報を取得する。（継承クラスで上書き）Unit Test 
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        public virtual System.Net.HttpStatusCode GetSetData(ref Dictionary<string, string> dic, out int error)
        {
            error = 0;
            // Replaces whatever dictionary the caller passed with an empty one, so callers never
            // see a stale or null result.
            dic = new Dictionary<string, string>();
            return System.Net.HttpStatusCode.NoContent;
        }

        /// <summary>
        /// カメラ登録画面のカメラのUIDを取得する。（継承クラスで上書き）Unit Test 
        /// </summary>
        public virtual bool setCameraUID(System.Threading.Mutex mutex, SharedMemoryName shareMemName, 
            ref bool sendCgi, out int error)
        {
            // Base default sets no error code and reports that no UID was obtained; sendCgi is
            // left unchanged.
            error = 0;
            return false;
        }

        /// <summary>
        /// ヘルスチェック用のUID取得（継承クラスで上書き）
        /// </summary>
        /// <param name="mutex"></param>
        /// <param name="shareMemName"></param>
        /// <param name="formCloseFlag"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual bool getCameraUIDHealthCheck(Mutex mutex, SharedMemoryName shareMemName, bool formCloseFlag, out int error)
        {
            // Base default sets no error code and returns false without using the mutex or shared
            // memory.
            error = 0;
            return false;
        }

        /// <summary>
        /// Base default returns false and leaves searchResult unchanged.
        /// </summary>
        public virtual bool getSDRecordingSearchResult(string type, string from, string fromDate, string to, string toDate, string page,
    string channel, string device, Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref GetRecSeqSearchResultsInfoCommon searchResult)
        {
            return false;
        }

        public virtual bool getSDFileID(string res_type, string get_type, string alm_kind, string time_info, string channel, string device, string uid,
            Mutex mutex, SharedMemoryName shareMemName, int cameraCH, ref Collection<string> searchResult, out int error)
        {
            // Base default sets no error code, returns false and leaves searchResult unchanged.
            error = 0;
            return false;
        }
    }
}
