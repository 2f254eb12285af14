/*
 * Turns the recorder log-on CGI response into a RecorderLogOnInfoData. A non-OK status or an empty
 * body returns the default object unchanged. Otherwise each "name=value" line fills the matching
 * field, and a non-empty UID sets the result to Ok. authenticationErr is not read.
 */
using System;
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// レコーダーのログオンCGIの戻り値解析クラス
    /// 応答は "UID=..", "ATTESTATION=0|1", "KEYCODE=.." の行。UIDがあればログオン成功。
    /// </summary>
    public class RecorderLogOnCgiRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>
        /// 戻り値解析処理
        /// </summary>
        /// <param name="cgi">取得したCGI</param>
        /// <param name="statusCode">http通信時のステータスコード</param>
        /// <param name="authenticationErr">認証エラー</param>
        /// <returns>RecorderLogOnInfoData</returns>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.Print("RecorderLogOnCgiRetAnalyzer", APLog.LogLevel.Trace, "Analyze() " + (int)statusCode);

            RecorderLogOnInfoData info = new RecorderLogOnInfoData();
            if (statusCode != HttpStatusCode.OK || string.IsNullOrEmpty(cgi))
            {
                return info;
            }

            // Accepts both CRLF and LF line endings and drops blank lines.
            foreach (string line in cgi.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int pos = line.IndexOf('=');
                // Skips lines that have no '=' or that start with one. The split is at the first
                // '=', so "UID=a=b" gives the value "a=b".
                if (pos <= 0)
                {
                    continue;
                }
                string value = line.Substring(pos + 1).Trim();
                switch (line.Substring(0, pos).Trim())
                {
                    case "UID":
                        info.RecUID = value;
                        break;
                    case "ATTESTATION":
                        // Only a trimmed value of exactly "1" gives true. Unknown names are
                        // ignored, and when a name repeats, the last line wins.
                        info.AttestationFlg = value == "1";
                        break;
                    case "KEYCODE":
                        info.KeyCode = value;
                        break;
                }
            }

            // Without a UID, LoginResult keeps the value the constructor set.
            if (!string.IsNullOrEmpty(info.RecUID))
            {
                info.LoginResult = LogOnResult.Ok;
            }
            return info;
        }
    }
}
