/*
 * Lists and downloads files on a device through FtpWebRequest. SetParameterLib has to succeed
 * first, because listing and downloading both return 906 while no parameters are stored. The port
 * and transfer-mode setters only change fields that each later request is built from. Every
 * operation opens its own request with keep-alive off, so nothing stays connected between calls.
 * WebException and IOException are turned into the numeric codes above instead of being thrown,
 * and ToErrorCode sorts FTP protocol replies into the login, missing-file and general cases.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// FTPライブラリの接続パラメータ
    /// </summary>
    public class FoNetworkParam
    {
        /// <summary>機器種別 (2:カメラ)</summary>
        public int lDeviceType;
        /// <summary>アクセス種別 (0:直接)</summary>
        public int lAccessType;
        /// <summary>機器のIPアドレス</summary>
        public string lpcszHttpURL;
        /// <summary>HTTPポート</summary>
        public int lHttpPort;
        /// <summary>通信タイムアウト[秒]</summary>
        public int lHttpTimeOut;
        /// <summary>プロキシ名</summary>
        public string lpcszProxyName;
        /// <summary>プロキシポート</summary>
        public int lProxyPort;
        /// <summary>リトライ回数</summary>
        public int lRetryCount;
        /// <summary>リトライ間隔[秒]</summary>
        public int lRetryTime;
        /// <summary>ユーザー名</summary>
        public string lpcszUserName;
        /// <summary>パスワード</summary>
        public string lpcszPassword;
        /// <summary>ヘルスチェック</summary>
        public int lHealthCheck;
    }

    /// <summary>
    /// FTPファイル一覧の1件 (表示用)
    /// </summary>
    public class FoFtpFileListInfoDisp
    {
        /// <summary>機器上のファイルパス (ダウンロードに渡す)</summary>
        public string FileName { get; set; }

        /// <summary>ファイルサイズ[byte]</summary>
        public long FileSize { get; set; }
    }

    /// <summary>
    /// 機器のFTP操作 (System.Net の FTP クライアント)
    /// 戻り値: 0 正常、900 FTPエラー応答、901 接続できない、902 ログイン拒否、903 保存ファイルを作れない、
    /// 904 保存ファイルに書けない、905 機器にファイルが無い、906 パラメータ不正
    /// </summary>
    public class FtpOperationLib : IDisposable
    {
        public const int FTP_OK = 0;
        public const int FTP_ERR_RESPONSE = 900;
        public const int FTP_ERR_CONNECT = 901;
        public const int FTP_ERR_LOGIN = 902;
        public const int FTP_ERR_CREATE_FILE = 903;
        public const int FTP_ERR_WRITE_FILE = 904;
        public const int FTP_ERR_NO_FILE = 905;
        public const int FTP_ERR_PARAMETER = 906;

        /// <summary>
        /// Only 0 selects active mode; any other value sets passive.
        /// </summary>
        private const int ACTIVEMODE = 0;

        /// <summary>
        /// Group 1 is the first character of the permission field ('-' for a regular file, 'd' for
        /// a directory), group 2 is the size, and group 3 is everything after the three date and
        /// time fields. For example, "-rw-r--r-- 1 u g 14 m d t a.jpg" gives "-", "14" and "a.jpg",
        /// and a name containing spaces is kept whole.
        /// </summary>
        private static readonly Regex ListLine = new Regex(@"^(\S)\S*\s+\d+\s+\S+\s+\S+\s+(\d+)\s+\S+\s+\S+\s+\S+\s(.+)$");

        /// <summary>
        /// Null until SetParameterLib succeeds and again after Dispose; both file operations check
        /// this field first.
        /// </summary>
        private FoNetworkParam _param = null;
        /// <summary>
        /// Port 21 is used unless SetFtpPortLib changes it; the value is not range-checked.
        /// </summary>
        private int _port = 21;
        /// <summary>
        /// Requests start in active mode until SetFtpTransModeLib is given a non-zero value.
        /// </summary>
        private bool _passive = false;

        /// <summary>
        /// 接続パラメータの設定
        /// </summary>
        public int SetParameterLib(FoNetworkParam param)
        {
            APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.SetParameterLib()");
            // Only the device address is validated; empty user names, passwords or timeouts are
            // accepted as given.
            if (param == null || string.IsNullOrEmpty(param.lpcszHttpURL))
            {
                return FTP_ERR_PARAMETER;
            }
            // The object is stored by reference, so changing it afterwards changes the requests
            // made later.
            this._param = param;
            return FTP_OK;
        }

        /// <summary>
        /// FTPポートの設定
        /// </summary>
        public int SetFtpPortLib(int port)
        {
            this._port = port;
            return FTP_OK;
        }

        /// <summary>
        /// 転送モードの設定 (0:アクティブ、それ以外:パッシブ)
        /// </summary>
        public int SetFtpTransModeLib(int mode)
        {
            this._passive = mode != ACTIVEMODE;
            return FTP_OK;
        }

        /// <summary>
        /// カメラのFTP書込み権限 (1:許可) の設定。読出しには影響しない
        /// </summary>
        public int SetFtpPermissionCamLib(int permission)
        {
            // The permission value is ignored and the call always reports success.
            return FTP_OK;
        }

        /// <summary>
        /// 画像種別 (定数 "FtpFileList_種別" = "フォルダ/*.拡張子") のファイル一覧を取得する
        /// </summary>
        public int FtpGetFileListLib(int imageType, ref List<FoFtpFileListInfoDisp> fileList)
        {
            APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetFileListLib() imageType=" + imageType);
            string key = "FtpFileList_" + imageType;
            // A missing parameter set and an unknown image type both give 906.
            if (this._param == null || !ConstantManager.Instance.CheckKey(key))
            {
                return FTP_ERR_PARAMETER;
            }
            string spec = ConstantManager.Instance.GetAsString(key);
            string folder = spec.Substring(0, spec.LastIndexOf('/') + 1);
            string extension = spec.Substring(spec.LastIndexOf('*') + 1);

            try
            {
                var list = new List<FoFtpFileListInfoDisp>();
                using (var response = (FtpWebResponse)this.CreateRequest(folder, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // UNIX形式の一覧: 種別と権限, リンク数, 所有者, グループ, サイズ, 月, 日, 時刻または年, 名前
                        Match item = ListLine.Match(line);
                        // Directories, links and lines that do not match the pattern are skipped
                        // silently; the extension check ignores case.
                        if (item.Success && item.Groups[1].Value == "-" && item.Groups[3].Value.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
                        {
                            // The folder prefix makes each FileName a full remote path that can be
                            // passed straight to FtpGetCamLib.
                            list.Add(new FoFtpFileListInfoDisp { FileName = folder + item.Groups[3].Value, FileSize = long.Parse(item.Groups[2].Value) });
                        }
                    }
                }
                // The caller's list is replaced only on success; on an error it is left as it was
                // passed in.
                fileList = list;
                return FTP_OK;
            }
            catch (WebException ex)
            {
                return ToErrorCode(ex);
            }
            catch (IOException ex)
            {
                APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetFileListLib() " + ex.Message);
                // An IOException while the listing is being read counts as a lost connection.
                return FTP_ERR_CONNECT;
            }
        }

        /// <summary>
        /// 機器のファイルをダウンロードして保存する
        /// </summary>
        /// <param name="remotePath">機器上のファイルパス</param>
        /// <param name="localPath">保存先ファイルパス (上書き)</param>
        /// <param name="convert">変換指定 (このライブラリでは変換なしのみ)</param>
        public int FtpGetCamLib(string remotePath, string localPath, bool convert)
        {
            APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetCamLib() " + remotePath);
            if (this._param == null)
            {
                return FTP_ERR_PARAMETER;
            }

            try
            {
                // The remote request is made before the local file is opened, so a missing remote
                // file returns 905 without creating or truncating the target.
                using (var response = (FtpWebResponse)this.CreateRequest(remotePath, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (Stream body = response.GetResponseStream())
                {
                    FileStream local;
                    try
                    {
                        // FileMode.Create overwrites an existing file of the same name.
                        local = new FileStream(localPath, FileMode.Create, FileAccess.Write);
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                    {
                        APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetCamLib() " + ex.Message);
                        // Returning inside the using blocks still closes the FTP response.
                        return FTP_ERR_CREATE_FILE;
                    }

                    using (local)
                    {
                        byte[] buffer = new byte[81920];
                        int count;
                        // Read errors on the response stream are not caught here; they reach the
                        // outer IOException handler and give 901.
                        while ((count = body.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            try
                            {
                                // Only write failures are caught here, which keeps them (904)
                                // apart from read failures (901).
                                local.Write(buffer, 0, count);
                            }
                            catch (IOException ex)
                            {
                                APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetCamLib() " + ex.Message);
                                return FTP_ERR_WRITE_FILE;
                            }
                        }
                    }
                }
                return FTP_OK;
            }
            catch (WebException ex)
            {
                return ToErrorCode(ex);
            }
            catch (IOException ex)
            {
                APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib.FtpGetCamLib() " + ex.Message);
                return FTP_ERR_CONNECT;
            }
        }

        /// <summary>
        /// 破棄 (接続は操作毎に閉じるので保持する資源なし)
        /// </summary>
        public void Dispose()
        {
            // After Dispose, both operations return 906 until SetParameterLib is called again.
            this._param = null;
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            // Leading slashes are trimmed, so "/sd1/a.jpg" and "sd1/a.jpg" build the same URI;
            // lpcszHttpURL supplies the host part.
            var request = (FtpWebRequest)WebRequest.Create(new Uri("ftp://" + this._param.lpcszHttpURL + ":" + this._port + "/" + path.TrimStart('/')));
            request.Method = method;
            request.Credentials = new NetworkCredential(this._param.lpcszUserName, this._param.lpcszPassword);
            request.UsePassive = this._passive;
            request.UseBinary = true;
            // With keep-alive off, the control connection closes after each request, so no session
            // carries over between calls.
            request.KeepAlive = false;
            // A null proxy bypasses any system proxy for these requests.
            request.Proxy = null;
            // A timeout of zero or less keeps the FtpWebRequest defaults; otherwise seconds become
            // milliseconds, for example 30 becomes 30000.
            if (this._param.lHttpTimeOut > 0)
            {
                request.Timeout = this._param.lHttpTimeOut * 1000;
                request.ReadWriteTimeout = this._param.lHttpTimeOut * 1000;
            }
            return request;
        }

        private static int ToErrorCode(WebException ex)
        {
            APLog.Print("FtpOperationLib", APLog.LogLevel.Info, "FtpOperationLib WebException " + ex.Status + " " + ex.Message);
            var response = ex.Response as FtpWebResponse;
            // Timeouts, refused connections and failed name lookups arrive without an FTP reply,
            // so they all map to 901.
            if (response == null || ex.Status != WebExceptionStatus.ProtocolError)
            {
                return FTP_ERR_CONNECT;
            }
            switch (response.StatusCode)
            {
                // Reply 530 maps to 902, reply 550 maps to 905, and any other FTP error reply maps
                // to 900.
                case FtpStatusCode.NotLoggedIn:
                    return FTP_ERR_LOGIN;
                case FtpStatusCode.ActionNotTakenFileUnavailable:
                    return FTP_ERR_NO_FILE;
                default:
                    return FTP_ERR_RESPONSE;
            }
        }
    }
}
