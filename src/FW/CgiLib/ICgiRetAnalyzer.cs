using System.Net;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// CGI応答の解析 (CGIテーブルが CGI-ID ごとに指定する)
    /// </summary>
    public interface ICgiRetAnalyzer
    {
        /// <summary>
        /// 応答を解析する
        /// </summary>
        /// <param name="cgi">応答本文 (文字列)</param>
        /// <param name="statusCode">HTTPステータス</param>
        /// <param name="authenticationErr">送った認証情報が拒否された (401) とき true</param>
        /// <returns>解析結果</returns>
        object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr);
    }
}
