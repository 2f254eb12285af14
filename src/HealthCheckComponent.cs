/*
 * Performs one health check of one device by calling its configured CGI over HTTP and turning the
 * outcome into a HealthCheckStatus. The constructor reads the CGI id and attempt count from the
 * device's settings. HealthCheck's worker calls ExecuteHealthCheck once per attempt and reads
 * HealthCheckReTry to know how many attempts to make. On success the component may pass the
 * certificate's expiry value back through the caller's dictionary. On a WebException it maps an
 * error code carried in the exception's Data to a certificate or HTTPS status.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.Logic.Equipments;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ヘルスチェックコンポーネントクラス
    /// </summary>
    public class HealthCheckComponent : IHealthCheck, ICommand
    {
        /// <summary>対象機器のインスタンス</summary>
        private IndependEquipment _equipment;
        /// <summary>CGI ID</summary>
        private string _cgiId;
        /// <summary>CGI リトライ回数</summary>
        private int _cgiRetry;
        
        public HealthCheckComponent(IEquipment equipment)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheckComponent.HealthCheckComponent()");

            // A null device throws ArgumentNullException; a device that is not an
            // IndependEquipment fails the cast.
            if (equipment == null)
            {
                throw new ArgumentNullException("equipment");
            }
            else
            {
                _equipment = (IndependEquipment)equipment;
                _cgiId = equipment.GetInfo("HealthCheckCgiId", null);
                // Int32.Parse throws if HealthCheckCgiRetry is missing or not a number, so no
                // component is built without an attempt count.
                _cgiRetry = Int32.Parse(equipment.GetInfo("HealthCheckCgiRetry", null));
            }
        }

        /// <summary>
        /// ヘルスチェック処理の実行
        /// </summary>
        /// <param name="value">ヘルスチェック実行設定値</param>
        /// <param name="healthCheckParams">追加項目</param>
        /// <returns>処理結果</returns>
        public HealthCheckStatus ExecuteHealthCheck(int value, Dictionary<string, object> healthCheckParams)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheckComponent.ExecHealthCheck()");

            // NET_ERR remains the result when the call throws a WebException without one of the
            // known error codes.
            HealthCheckStatus ret = HealthCheckStatus.NET_ERR;   //デフォルトはネットワーク異常

            //ヘルスチェックするかどうかを判定する（０はヘルスチェック無しの場合。８インストール等で設定）
            if (value == 1)
            {
                try
                {
                    //HttpConnectionインスタンス生成
                    //ASR500の場合、ポート指定なし
                    int port = 80;
                    // Only the ASR500 CGI id uses fixed port 80; every other CGI id uses the
                    // device's configured HTTP port.
                    if (_cgiId != "ASR500_HealthCheck_Cgi")
                    {
                        port = _equipment.HttpPort;
                    }
                    HttpConnection connection = new HttpConnection(
                            _equipment.HostName,
                            port,
                            _equipment.ProxyName,
                            _equipment.ProxyPort,
                            _equipment.ProxySetting,
                            _equipment.UserName,
                            _equipment.Password,
                            _equipment.SslFlag,
                            _equipment.Authentication,
                            false
                            );

                    //CGI実行
                    ret = (HealthCheckStatus)CgiSender.Instance.CallCgi(connection,_cgiId,
                        new string[] { CgiSender.GetRandomValue }
                    );

                    // The expiry value is added only after a successful call that reported one.
                    // HealthCheck reads it under the same key to send its one-time notice.
                    if (ret == HealthCheckStatus.SUCCESS)
                    {
                        if (connection.UntilCertificateExpirationDate.HasValue)
                        {
                            healthCheckParams["UntilCertificateExpirationDate"] = connection.UntilCertificateExpirationDate;
                        }
                    }
                }
                catch (WebException ex)
                {
                    APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheckComponent.ExecHealthCheck() " +
                        "★WebException ex=" + ex.ToString());

                    // The codes are matched as exact values, not as bit flags: 0x3, for instance,
                    // matches none of them and leaves NET_ERR. Exceptions other than WebException
                    // are not caught here and reach the caller.
                    if (ex?.Data.Contains("errcode") == true)
                    {
                        var errCode = (int)ex?.Data["errcode"];
                        if (errCode == 0x00000001)
                        {
                            ret = HealthCheckStatus.CERTIFICATE_ERR;
                        }
                        else if (errCode == 0x00000002)
                        {
                            ret = HealthCheckStatus.CERTIFICATE_ERR_EXPIRED_DATE;
                        }
                        else if (errCode == 0x00000004)
                        {
                            ret = HealthCheckStatus.CERTIFICATE_ERR_NAME_MISMATCH;
                        }
                        else if (errCode == 0x00000010)
                        {
                            ret = HealthCheckStatus.HTTPS_CONNECTION_REFUSED;
                        }

                    }
                }
            }
            else
            {
                // Any setting other than 1 skips the device and reports SUCCESS, so no failure is
                // raised while checking is off.
                ret = HealthCheckStatus.SUCCESS;
            }

            return ret;
        }

        /// <summary>
        /// ヘルスチェック結果アクセサ・ミューテータ
        /// </summary>
        /// <value>ヘルスチェック結果</value>
        public HealthCheckStatus HealthCheckResult
        {
            // Reads and writes go straight to the device, so this property and HealthCheck see one
            // stored result.
            get { return _equipment.HealthCheckResult;  }
            set { _equipment.HealthCheckResult = value; }
        }

        /// <summary>
        /// ヘルスチェック実行時のリトライ回数アクセサ
        /// </summary>
        /// <value>リトライ回数</value>
        public int HealthCheckReTry
        {
            // Attempt count read at construction; HealthCheck's loop runs the check at most this
            // many times per pass.
            get {return _cgiRetry; }
        }
    }
}
