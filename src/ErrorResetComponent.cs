/*
 * Sends the ErrorReset_Cgi control request to an ExistingRecorder through ControlCgiSender, using
 * the recorder's connection settings, Uid and health check result. When the returned code shows a
 * certificate or HTTPS failure, it records a network error log entry for that equipment in the
 * database. The constructor casts its argument, so it must be given an ExistingRecorder.
 */
using System;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// Errorリセットコマンドクラス
    /// </summary>
    public class ErrorResetComponent : IReset, ICommand
    {
        /// <summary>
        /// 対象機器
        /// </summary>
        private ExistingRecorder _equipment;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipment">対象機器</param>
        /// <exception cref="ArgumentNullException"> equipmentにNullを指定した時に発生</exception>
        public ErrorResetComponent(FW.Equipments.IEquipment equipment)
        {
            if (null == equipment)
            {
                throw new ArgumentNullException("equipment");
            }
            // The cast throws InvalidCastException for any IEquipment that is not an
            // ExistingRecorder.
            _equipment = (ExistingRecorder)equipment;
        }

        #region IReset メンバ

        /// <summary>
        /// エラーリセット処理
        /// </summary>
        public void Reset()
        {
            int error = 0;
            APLog.Print("Common", APLog.LogLevel.Normal, "ErrorResetComponent.Reset()");

            // Null args posts only the Uid and a random value; if Uid is empty nothing is sent and
            // error stays 0.
            ControlCgiSender.Instance.PostEquipmentCgi(_equipment.HostName, _equipment.HttpPort, _equipment.UserName, _equipment.Password, _equipment.ProxySetting, _equipment.ProxyName, _equipment.ProxyPort, _equipment.HealthCheckResult, "ErrorReset_Cgi", _equipment.Uid, null, _equipment.SslFlag, _equipment.Authentication, out error);
            // Codes 1 to 4 each add a distinct network error log entry with this equipment's id.
            // Code 0, from success, a skipped send or an unrecognized WebException, logs nothing.
            if (error == 1)
            {
                // 証明書エラーログ書き込み
                APLog.PrintEx("ASM300", APLog.LogLevel.Normal, "証明書エラーログ書き込み");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR", _equipment.EquipmentId, 0);
            }
            else if (error == 2)
            {
                // 証明書エラーログ書き込み
                APLog.PrintEx("ASM300", APLog.LogLevel.Normal, "証明書エラーログ書き込み(期限切れ)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR_EXPIRED_DATE", _equipment.EquipmentId, 0);
            }
            else if (error == 3)
            {
                // 証明書エラーログ書き込み
                APLog.PrintEx("ASM300", APLog.LogLevel.Normal, "証明書エラーログ書き込み(名前不一致)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR_NAME_MISMATCH", _equipment.EquipmentId, 0);
            }
            else if (error == 4)
            {
                // 証明書エラーログ書き込み
                APLog.PrintEx("ASM300", APLog.LogLevel.Normal, "証明書エラーログ書き込み(HTTPS接続エラー)");
                ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_HTTPS_CONNECTION_REFUSED", _equipment.EquipmentId, 0);
            }
        }

        #endregion

    }
}
