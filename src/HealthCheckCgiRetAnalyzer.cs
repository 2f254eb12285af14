/*
 * Maps a health check CGI reply to a HealthCheckStatus by HTTP status code alone, ignoring the CGI
 * name and the authentication flag.
 */
using System.Net;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CGIリプライアナライザクラス（共通）
    /// </summary>
    public class HealthCheckCgiRetAnalyzer : ICgiRetAnalyzer
    {
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            HealthCheckStatus ret = HealthCheckStatus.NET_ERR;   //デフォルトはネットワーク異常

            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheckCgiRetAnalyzer.Analyze()");

            // Only 200 OK and 204 No Content count as success; a 401 or 500, for example, yields
            // NET_ERR.
            if (HttpStatusCode.OK == statusCode || HttpStatusCode.NoContent == statusCode)
            {
                ret = HealthCheckStatus.SUCCESS;
            }

            return ret;
        }
    }
}
