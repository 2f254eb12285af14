/*
 * Reads four kinds of recorder log list for one piece of equipment: access, error, event and
 * network. Each getter passes a fixed CGI command name to the inherited ExecuteControl, which
 * fills the out collection and supplies the int returned. BeginGetLogList and EndGetLogList only
 * forward to the inherited log-on and log-off calls. Nothing in this class enforces calling them
 * before and after the getters, or tracks whether a log-on happened.
 */
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    public class RecorderLogListComponent : RecorderLogListAcquisitionBase, IRecorderLogList, Lorvolin.Bus.Asx.FW.Common.ICommand
    {
        #region RecorderLogListComponent()
        public RecorderLogListComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.RecorderLogListComponent()");
            // The equipment is stored on the inherited Equipment property. This constructor is the
            // only place in this class that sets it.
            this.Equipment = equipment;
        }
        #endregion

        #region GetAccessLogList
        /// <summary>
        /// ログ一覧を取得する(アクセス)
        /// </summary>
        public int GetAccessLogList(out Collection<RecorderLog> logList)
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.GetAccessLogList()");
            // The four getters differ only in the command name passed. The int result and logList
            // come straight from ExecuteControl without any change or check here.
            return this.ExecuteControl("LogList_Access_Cgi", out logList);
        }
        #endregion

        #region GetErrorLogList()
        /// <summary>
        /// ログ一覧を取得する(エラー)
        /// </summary>
        public int GetErrorLogList(out Collection<RecorderLog> logList)
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.GetErrorLogList()");
            // The error log list uses the LogList_Err_Cgi command; the rest of the call matches
            // the other getters.
            return this.ExecuteControl("LogList_Err_Cgi", out logList);
        }
        #endregion

        #region GetEventLogList()
        /// <summary>
        /// ログ一覧を取得する(イベント)
        /// </summary>
        public int GetEventLogList(out Collection<RecorderLog> logList)
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.GetEventLogList()");
            return this.ExecuteControl("LogList_Event_Cgi", out logList);
        }
        #endregion

        #region GetNetworkLogList()
        /// <summary>
        /// ログ一覧を取得する(ネットワーク)
        /// </summary>
        public int GetNetworkLogList(out Collection<RecorderLog> logList)
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.GetNetworkLogList()");
            // The network log list uses LogList_Nw_Cgi; as with the other getters, a failure shows
            // up only in the returned int.
            return this.ExecuteControl("LogList_Nw_Cgi", out logList);
        }
        #endregion

        #region BeginGetLogList()
        /// <summary>
        /// ログ一覧取得を開始する(ログオン)
        /// </summary>
        public int BeginGetLogList()
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.BeginGetLogList()");
            // The log-on result code is returned unchanged, so a caller can test it before asking
            // for any list.
            return this.ExecuteRecorderLogOn(); 
        }
        #endregion

        #region EndGetLogList()
        /// <summary>
        /// ログ一覧取得を終了する(ログオフ)
        /// </summary> 
        public void EndGetLogList()
        {
            APLog.Print("Common", APLog.LogLevel.INF,
                "RecorderLogListComponent.EndGetLogList()");
            // Any outcome of the log-off is not passed on, because EndGetLogList returns nothing
            // to its caller.
            this.ExecuteRecorderLogOff(); 
        }
        #endregion
    }
}
