/*
 * Sends an alarm-reset request to one recorder and records any certificate or HTTPS failure
 * reported by the send in the network error log.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// アラーム解除を行います。
    /// </summary>
    public class AlarmResetComponent : IReset, ICommand
    {
        /// <summary>
        /// 対象装置です。
        /// </summary>
        private ExistingRecorder _equipment;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="equipment">対象装置</param>
        public AlarmResetComponent(IEquipment equipment)
        {
            // A null equipment argument fails at construction, not later in Reset.
            if (equipment == null)
            {
                throw new System.ArgumentNullException("equipment");
            }

            // The cast requires an ExistingRecorder; any other IEquipment throws
            // InvalidCastException here.
            this._equipment = (ExistingRecorder)equipment;
        }
        
        /// <summary>指定した対象装置のアラーム解除を行います。
        /// </summary>
        public void Reset()
        {
            APLog.Print("Common", APLog.LogLevel.Info, "AlarmResetComponent.Reset()");
            // PostEquipmentCgi fills this flag through out; 0 or any value outside 1–4 writes no
            // error log.
            int certificateErrFlg = 0;

            // アラーム解除CGIを送る
            ControlCgiSender.Instance.PostEquipmentCgi(
                this._equipment.HostName,
                this._equipment.HttpPort,
                this._equipment.UserName,
                this._equipment.Password,
                this._equipment.ProxySetting,
                this._equipment.ProxyName,
                this._equipment.ProxyPort,
                this._equipment.HealthCheckResult,
                "Alarm_Cgi",
                this._equipment.Uid,
                null,
                this._equipment.SslFlag,
                this._equipment.Authentication,
                out certificateErrFlg);

            // Values 1 to 4 each map to one error log key for this equipment: general certificate
            // error, expired certificate, name mismatch, and refused HTTPS connection.
            if (certificateErrFlg == 1)
            {
                APLog.PrintEx("ASM300", APLog.LogLevel.Info, "証明書エラーログ書き込み");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog(
                    "NW_LOG_CERTIFICATE_ERR"
                    , this._equipment.EquipmentId, 0);
            }
            else if (certificateErrFlg == 2)
            {
                APLog.PrintEx("ASM300", APLog.LogLevel.Info, "証明書エラーログ書き込み(期限切れ)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog(
                   "NW_LOG_CERTIFICATE_ERR_EXPIRED_DATE"
                    , this._equipment.EquipmentId, 0);
            }
            else if (certificateErrFlg == 3)
            {
                APLog.PrintEx("ASM300", APLog.LogLevel.Info, "証明書エラーログ書き込み(名前不一致)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog(
                   "NW_LOG_CERTIFICATE_ERR_NAME_MISMATCH"
                    , this._equipment.EquipmentId, 0);
            }
            else if (certificateErrFlg == 4)
            {
                APLog.PrintEx("ASM300", APLog.LogLevel.Info, "証明書エラーログ書き込み(HTTPS通信エラー)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog(
                   "NW_LOG_HTTPS_CONNECTION_REFUSED"
                    , this._equipment.EquipmentId, 0);
            }
        }
    }
}
