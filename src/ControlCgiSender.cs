/*
 * Sends equipment-control CGI requests through one shared ControlCgiSender. Each call either
 * builds an HttpConnection from the target's host, port, credentials, proxy, SSL and
 * authentication settings, or takes one already built, and passes an argument array to
 * CgiSender.Instance. Every request array ends with CgiSender.GetRandomValue, and the Uid-taking
 * variants put the Uid first. The Post methods discard the response while the Ret methods return
 * it, and when the health check reports NetworkError nothing is sent. WebExceptions are logged
 * and, except in the HttpConnection overload, turned by WebException_Error into a small code in
 * the out parameter, which callers such as ErrorResetComponent read.
 */
using System;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// CGI送信クラス(制御CGI)
	/// シングルトンクラスになっている。
	/// </summary>
	public class ControlCgiSender
	{
		/// <summary>
		/// インスタンス
		/// </summary>
		private static ControlCgiSender _controlCgiSender = null;
        /// <summary>
        /// Lock object that guards the one-time creation of the instance in Instance.
        /// </summary>
        private static object _syncRoot = new object();
        /// <summary>
		/// インスタンスを返す
		/// </summary>
		public static ControlCgiSender Instance
		{
            get
            {
                // The first check lets calls after creation return without taking the lock.
                if (_controlCgiSender == null)
                {
                    lock (_syncRoot)
                    {
                        // Rechecked under the lock so that two threads that both saw null before
                        // locking still create only one instance.
                        if (_controlCgiSender == null)
                        {
                            _controlCgiSender = new ControlCgiSender();
                        }
                    }
                }
                return _controlCgiSender;
            }
		}

        /// <summary>
        ///  機器制御CGI用のPostメソッド
        /// </summary>
        public void PostEquipmentCgi(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, string Uid, string[] args, bool ssl, HttpConnection.AuthenticationType authentication, out int error)
        {
            // Defaults to 0, which is also what callers get when nothing is sent or the request
            // succeeds.
            error = 0;

            // With no Uid the method returns before cgiId is validated, so an empty Uid with an
            // empty cgiId produces neither an exception nor a request.
            if (string.IsNullOrEmpty(Uid))
            {
                return;
            }
            
            if (string.IsNullOrEmpty(cgiId))
            {
                throw new ArgumentNullException("Parameter Errer" + cgiId + Uid);
            }
            // When the last health check result is NetworkError the device is skipped entirely and
            // error stays 0.
            if (healthCheckStatus != HealthCheckStatus.NetworkError)
            {
                try{
                // A new connection is built for each call from the caller's settings, with the
                // last constructor argument false, as in every other connection built in this
                // class.
                HttpConnection http = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

                if (args != null)
                {
                    // Two extra slots hold the Uid first and the random value last, e.g. args
                    // {"a","b"} with Uid "U" becomes {"U","a","b",random}, four entries.
                    string[] postArgs = new string[args.Length + 2];
                    postArgs[0] = Uid;
                    for (int i = 0; i < args.Length; i++)
                    {
                        postArgs[i+1] = args[i];
                    }
                    // CgiSender.GetRandomValue fills the final slot in every overload here.
                    postArgs[args.Length+1] = CgiSender.GetRandomValue;
                    CgiSender.Instance.CallCgi(http, cgiId, postArgs);
                }
                else
                {
                    // With null args only the Uid and the random value are sent.
                    string[] postArgs = new string[2];
                    postArgs[0] = Uid;
                    postArgs[1] = CgiSender.GetRandomValue;
                    CgiSender.Instance.CallCgi(http, cgiId, postArgs);
                }
                } catch (System.Net.WebException ex) {
                    // Only WebException is caught; other exceptions from the connection or CallCgi
                    // reach the caller.
                    APLog.Print("TRACE", APLog.LogLevel.Normal, ex.Message + "CgiID:" + cgiId);
                    // Translates the exception into the 0 to 4 code that callers check.
                    error = WebException_Error(ex);
                }
            }

        }

        /// <summary>
        ///  機器制御CGI用のPostメソッド
        /// </summary>
        public object PostEquipmentCgiRet(HttpConnection con, string cgiId, string Uid, string[] args, bool binary)
        {
            // Returns null rather than throwing when Uid is empty, so a null result means either
            // no Uid or a caught WebException.
            if (string.IsNullOrEmpty(Uid))
            {
                return null;
            }

            if (string.IsNullOrEmpty(cgiId))
            {
                throw new ArgumentNullException("Parameter Errer" + cgiId + Uid);
            }
            try
            {
                string[] postArgs;
                // Builds the same Uid-first, random-last array as PostEquipmentCgi, but on the
                // caller's existing connection.
                if (args != null)
                {
                    postArgs = new string[args.Length + 2];
                    postArgs[0] = Uid;
                    for (int i = 0; i < args.Length; i++)
                    {
                        postArgs[i + 1] = args[i];
                    }
                    postArgs[args.Length + 1] = CgiSender.GetRandomValue;
                }
                else
                {
                    postArgs = new string[2];
                    postArgs[0] = Uid;
                    postArgs[1] = CgiSender.GetRandomValue;
                }
                object ret = null;
                // binary selects CallDlCgi, called with the fixed arguments 1f and 30000 and a
                // null, instead of CallCgi; either result is returned as object.
                if (binary) {
                    ret = CgiSender.Instance.CallDlCgi(con, cgiId, 1f, 30000, null, postArgs);
                }
                else
                {
                    ret = CgiSender.Instance.CallCgi(con, cgiId, postArgs);
                }
                return ret;
            }
            catch (System.Net.WebException ex)
            {
                // This overload logs with PrintEx and has no error code, so the caller only sees
                // null.
                APLog.PrintEx("TRACE", APLog.LogLevel.Normal, ex.Message + "CgiID:" + cgiId);
                return null;
            }         
        }

        /// <summary>
		/// CGI文字列を作りPostする。
		/// </summary>
		/// <remarks>
		/// <tran-sync>同期処理</tran-sync>
		/// <ex-handle>
		/// ・ArgumentNullException：パラメータのCGIIDがnullの場合
		/// </ex-handle>
		/// </remarks>
		/// <param name="hostName">宛先のＩＰアドレス</param>
		/// <param name="httpPort">HTTPのポート</param>
		/// <param name="userName">接続ユーザ名</param>
		/// <param name="password">接続パスワード</param>
		/// <param name="proxySetting">プロキシ使用設定</param>
		/// <param name="proxyName">プロキシ名</param>
		/// <param name="proxyPort">プロキシポート</param>
        /// <param name="healthCheckStatus">ヘルスチェックの結果</param>
		/// <param name="cgiId">CGIのID</param>
		/// <param name="args">コマンド引数の配列</param>
		public void PostEquipmentCgi(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, string[] args, bool ssl, HttpConnection.AuthenticationType authentication, out int error)
		{
            error = 0;

            if (string.IsNullOrEmpty(cgiId))
            {
                throw new ArgumentNullException("Parameter Errer" + cgiId);
            }

            // Unlike the Uid overload, null args means nothing is sent at all, the same outcome as
            // a NetworkError status.
            if (args != null && healthCheckStatus != HealthCheckStatus.NetworkError)
            {
				try{
					HttpConnection http = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

					// One extra slot after a copy of args holds the random value, e.g. {"a","b"}
					// becomes {"a","b",random}, three entries.
					string[] postArgs = new string[args.Length + 1];
					System.Array.Copy(args, postArgs, args.Length);
					postArgs[args.Length] = CgiSender.GetRandomValue;
					CgiSender.Instance.CallCgi(http, cgiId, postArgs);
				} catch (System.Net.WebException ex) {
                    APLog.Print("TRACE", APLog.LogLevel.Normal, ex.Message + "CgiID:" + cgiId);
                    error = WebException_Error(ex);
                }

            }

        }

        /// <summary>
        /// CGI文字列を作りPostしHTMLを返す。
        /// </summary>
        /// <remarks>
        /// <tran-sync>同期処理</tran-sync>
        /// <ex-handle>
        /// ・ArgumentNullException：パラメータのCGIIDがnullの場合
        /// </ex-handle>
        /// </remarks>
        /// <param name="hostName">宛先のＩＰアドレス</param>
        /// <param name="httpPort">HTTPのポート</param>
        /// <param name="userName">接続ユーザ名</param>
        /// <param name="password">接続パスワード</param>
        /// <param name="proxySetting">プロキシ使用設定</param>
        /// <param name="proxyName">プロキシ名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="healthCheckStatus">ヘルスチェックの結果</param>
        /// <param name="cgiId">CGIのID</param>
        /// <param name="args">コマンド引数の配列</param>
        /// <returns>作られた文字列を送りそのレスポンスを返す</returns>
        public object PostEquipmentCgiRet(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, string[] args, HttpConnection.AuthenticationType authentication)
        {
            int error = 0;
            // Delegates with ssl set to false and discards the error code, so certificate failures
            // show only in the trace log.
            return PostEquipmentCgiRet(hostName, httpPort, userName, password, proxySetting, proxyName, proxyPort, healthCheckStatus, cgiId, args, false, authentication, out error);
        }

        /// <summary>
        /// CGI文字列を作りPostしHTMLを返す。
        /// </summary>
        /// <remarks>
        /// <tran-sync>同期処理</tran-sync>
        /// <ex-handle>
        /// ・ArgumentNullException：パラメータのCGIIDがnullの場合
        /// </ex-handle>
        /// </remarks>
        /// <param name="hostName">宛先のＩＰアドレス</param>
        /// <param name="httpPort">HTTPのポート</param>
        /// <param name="userName">接続ユーザ名</param>
        /// <param name="password">接続パスワード</param>
        /// <param name="proxySetting">プロキシ使用設定</param>
        /// <param name="proxyName">プロキシ名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="healthCheckStatus">ヘルスチェックの結果</param>
        /// <param name="cgiId">CGIのID</param>
        /// <param name="args">コマンド引数の配列</param>
        /// <returns>作られた文字列を送りそのレスポンスを返す</returns>
        public object PostEquipmentCgiRet(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, string[] args, bool ssl, HttpConnection.AuthenticationType authentication, out int error)
        {
            error = 0;

            if (string.IsNullOrEmpty(cgiId))
            {
                throw new ArgumentNullException("Parameter Errer" + cgiId);
            }

            object cgiResponse;
            HttpConnection http;

            // Null args or a NetworkError status returns null before any connection is created.
            if (args != null && healthCheckStatus != HealthCheckStatus.NetworkError)
            {
				try{
					    http = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

					string[] postArgs = new string[args.Length + 1];
					System.Array.Copy(args, postArgs, args.Length);
					postArgs[args.Length] = CgiSender.GetRandomValue;
					cgiResponse = CgiSender.Instance.CallCgi(http, cgiId, postArgs);
				} catch (System.Net.WebException ex) {
                    APLog.Print("TRACE", APLog.LogLevel.Normal, ex.Message + "CgiID:" + cgiId);
                    error = WebException_Error(ex);
                    // Makes a failed request return null instead of a response.
                    cgiResponse = null;
                }
            }
            else
            {
                return null;
            }
            return cgiResponse;
        }

        /// <summary>
        /// CGI文字列を作りPostしHTMLを返す。
        /// </summary>
        /// <remarks>
        /// <tran-sync>同期処理</tran-sync>
        /// <ex-handle>
        /// ・ArgumentNullException：パラメータのCGIIDがnullの場合
        /// </ex-handle>
        /// </remarks>
        /// <param name="hostName">宛先のＩＰアドレス</param>
        /// <param name="httpPort">HTTPのポート</param>
        /// <param name="userName">接続ユーザ名</param>
        /// <param name="password">接続パスワード</param>
        /// <param name="proxySetting">プロキシ使用設定</param>
        /// <param name="proxyName">プロキシ名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="healthCheckStatus">ヘルスチェックの結果</param>
        /// <param name="cgiId">CGIのID</param>
        /// <returns>作られた文字列を送りそのレスポンスを返す</returns>
        public object PostEquipmentCgiRet(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, HttpConnection.AuthenticationType authentication)
        {
            int error = 0;

            // Delegates with ssl set to false and discards the error code.
            return PostEquipmentCgiRet(hostName, httpPort, userName, password, proxySetting, proxyName, proxyPort, healthCheckStatus, cgiId, false, authentication, out error);
        }

        /// <summary>
        /// CGI文字列を作りPostしHTMLを返す。
        /// </summary>
        /// <remarks>
        /// <tran-sync>同期処理</tran-sync>
        /// <ex-handle>
        /// ・ArgumentNullException：パラメータのCGIIDがnullの場合
        /// </ex-handle>
        /// </remarks>
        /// <param name="hostName">宛先のＩＰアドレス</param>
        /// <param name="httpPort">HTTPのポート</param>
        /// <param name="userName">接続ユーザ名</param>
        /// <param name="password">接続パスワード</param>
        /// <param name="proxySetting">プロキシ使用設定</param>
        /// <param name="proxyName">プロキシ名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="healthCheckStatus">ヘルスチェックの結果</param>
        /// <param name="cgiId">CGIのID</param>
        /// <returns>作られた文字列を送りそのレスポンスを返す</returns>
        public object PostEquipmentCgiRet(string hostName, int httpPort, string userName, System.Security.SecureString password, bool proxySetting, string proxyName, int proxyPort, HealthCheckStatus healthCheckStatus, string cgiId, bool ssl, HttpConnection.AuthenticationType authentication, out int error)
        {
            error = 0;

            if (string.IsNullOrEmpty(cgiId))
            {
                throw new ArgumentNullException("Parameter Errer" + cgiId);
            }

            object cgiResponse;
            HttpConnection http;
            if (healthCheckStatus != HealthCheckStatus.NetworkError)
            {
				try{
					http = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

					// With no command arguments the request carries only the random value.
					string[] postArgs = new string[1];
					postArgs[0] = CgiSender.GetRandomValue;
					cgiResponse = CgiSender.Instance.CallCgi(http, cgiId, postArgs);
				} catch (System.Net.WebException ex) {
                    APLog.Print("TRACE", APLog.LogLevel.Normal, ex.Message + "CgiID:" + cgiId);
                    error = WebException_Error(ex);
                    cgiResponse = null;
                }
            }
            else
            {
                return null;
            }
            return cgiResponse;
        }
        /// <summary>
        /// 証明書エラー識別
        /// </summary>
        private int WebException_Error(System.Net.WebException ex) {
            // The code is read from an "errcode" entry in the exception's Data; when that entry is
            // absent the result is 0.
            if (ex?.Data?.Contains("errcode") == true) {
                int code = (int) ex?.Data["errcode"];
                // Maps CgiHelper error codes to 1 through 4; ErrorResetComponent writes a
                // different network error log for each nonzero value.
                switch (code) {
                    case (int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate://証明書なし
                        return 1;
                    case (int)CgiHelper.WebExceptionErrorCode.SSLCertExpired://証明書エラー(期限切れ)
                        return 2;
                    // Matched as a literal rather than a CgiHelper name; it yields 3, which
                    // ErrorResetComponent logs as NW_LOG_CERTIFICATE_ERR_NAME_MISMATCH.
                    case 0x04://証明書エラー(名前不一致)
                        return 3;
                    case (int)CgiHelper.WebExceptionErrorCode.HttpsProtocolError://HTTPS接続エラー
                        {
                            return 4;
                        }
                    default:
                        // Any unlisted code returns 0, so callers treat it the same as success.
                        return 0;
                }
            }
            return 0;
        }
    }
}
