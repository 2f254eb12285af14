/*
 * Wraps log-list retrieval from a recorder. ExecuteRecorderLogOn forces a log-on, ExecuteControl
 * then sends the given CGI with the recorder's UID, and ExecuteRecorderLogOff ends the session.
 * Equipment must be an ExistingRecorder, since each method casts it and any other type throws
 * InvalidCastException. ExecuteControl treats a non-empty Uid as being logged on, so calling it
 * before log-on returns NG without sending a request.
 */
using System.Collections.ObjectModel;
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// レコーダーのログ一覧取得の基底クラス: レコーダー (ExistingRecorder) へのログオン・ログオフと、
    /// ログオン中の UID を付けたログ一覧 CGI の送信
    /// </summary>
    public abstract class RecorderLogListAcquisitionBase
    {
        /// <summary>対象のレコーダー (ExistingRecorder)</summary>
        public IEquipment Equipment { get; set; }

        /// <summary>
        /// レコーダーにログオンする
        /// </summary>
        /// <returns>LogOnResult (Ok = 0)</returns>
        public int ExecuteRecorderLogOn()
        {
            APLog.Print("Common", APLog.LogLevel.INF, "RecorderLogListAcquisitionBase.ExecuteRecorderLogOn()");
            // Logs on with the Force condition, and the enum result is returned as its integer
            // value, so Ok gives 0.
            return (int)((ExistingRecorder)this.Equipment).RecorderLogOn(LogOnCondition.Force);
        }

        /// <summary>
        /// レコーダーからログオフする
        /// </summary>
        public void ExecuteRecorderLogOff()
        {
            APLog.Print("Common", APLog.LogLevel.INF, "RecorderLogListAcquisitionBase.ExecuteRecorderLogOff()");
            ((ExistingRecorder)this.Equipment).RecorderLogOff(NetworkErrorStatus.NONE);
        }

        /// <summary>
        /// ログ一覧 CGI を UID を付けて送り、ログ一覧を取得する
        /// </summary>
        /// <param name="cgiId">ログ一覧の CGI-ID</param>
        /// <param name="logList">ログ一覧 (失敗時は空)</param>
        /// <returns>CatalogInfoCallCgiResult: Success (0)、NG (未ログオン)、AuthorityAccountMismatch (401)、
        /// NgInvalidResponse、ServerError、ServerTimeout (接続できない)</returns>
        public int ExecuteControl(string cgiId, out Collection<RecorderLog> logList)
        {
            APLog.Print("Common", APLog.LogLevel.INF, "RecorderLogListAcquisitionBase.ExecuteControl() " + cgiId);
            logList = new Collection<RecorderLog>();
            ExistingRecorder recorder = (ExistingRecorder)this.Equipment;
            // An empty UID means no session, so NG is returned before any connection is built.
            if (string.IsNullOrEmpty(recorder.Uid))
            {
                return (int)CatalogInfoCallCgiResult.NG;
            }

            // A new connection is built on each call from the recorder's host, port, proxy,
            // credentials, SSL and authentication settings.
            HttpConnection http = new HttpConnection(recorder.HostName, recorder.HttpPort, recorder.ProxyName,
                recorder.ProxyPort, recorder.ProxySetting, recorder.UserName, recorder.Password, recorder.SslFlag,
                recorder.Authentication, false);
            object result;
            try
            {
                // A WebException, such as an unreachable host or a timeout, is reported as
                // ServerTimeout. Other exceptions are not caught and reach the caller.
                result = CgiSender.Instance.CallCgi(http, cgiId, recorder.Uid, CgiSender.GetRandomValue);
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.WARN, "RecorderLogListAcquisitionBase.ExecuteControl() " + ex.Message);
                return (int)CatalogInfoCallCgiResult.ServerTimeout;
            }

            // CallCgi yields either the parsed log list or a CatalogInfoCallCgiResult code. A
            // non-list result is returned as that code's number, and logList stays the empty
            // collection set above.
            Collection<RecorderLog> list = result as Collection<RecorderLog>;
            if (list == null)
            {
                return (int)(CatalogInfoCallCgiResult)result;
            }
            logList = list;
            return (int)CatalogInfoCallCgiResult.Success;
        }
    }
}
