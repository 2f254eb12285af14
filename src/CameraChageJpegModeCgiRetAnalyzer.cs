/*
 * Converts the HTTP status of a CGI call into a boxed bool after logging it. Only 401 Unauthorized
 * gives false, while every other status, such as 200 OK or 500 InternalServerError, gives true;
 * neither the cgi name nor authenticationErr affects the result.
 */
using Lorvolin.Bus.Asx.FW.CgiLib;
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// カメラJpegモード変更CGIの結果確認クラスを実装するクラス
    /// </summary>
    public class CameraChageJpegModeCgiRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>
        /// CGIリターンコード解析
        /// </summary>
        /// <returns>認証失敗の場合はfalse,認証成功の場合はtrue</returns>
        /// <param name="cgi">呼び出したCGI名</param>
        /// <param name="statusCode">CGIのHTTPステータス</param>
        /// <param name="authenticationErr">hashが合わないときはtrue、それ以外はfalse</param>
        public object Analyze(string cgi, System.Net.HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraChageJpegModeCgiRetAnalyzer.Analyze() statusCode=" + statusCode.ToString());
            if (statusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                return false; //認証失敗（ユーザ名かパスワードか間違っている）
            }
            else
            {
                return true; //認証成功
            }
        }
    }
}
