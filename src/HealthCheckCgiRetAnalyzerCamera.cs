/*
 * Maps a camera health check CGI reply to a HealthCheckStatus by its status code, ignoring the CGI
 * name and authentication flag.
 */
using System.Net;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CGIリプライアナライザクラス(カメラ用)
    /// </summary>
    public class HealthCheckCgiRetAnalyzerCamera : ICgiRetAnalyzer
    {
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            HealthCheckStatus ret = HealthCheckStatus.NET_ERR;   //デフォルトはネットワーク異常

            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheckCgiRetAnalyzerCamera.Analyze()");

            // Error codes such as 401 or 500 also give SUCCESS; only a status code of 0 gives
            // NET_ERR.
            if ((int)statusCode != 0)
            {
                ret = HealthCheckStatus.SUCCESS;
            }

            return ret;
        }
    }
}
