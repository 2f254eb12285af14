/*
 * Parses the log-list CGI reply into RecorderLog entries. HTTP 401 maps to
 * AuthorityAccountMismatch and any other non-200 status maps to ServerError. The whole reply is
 * rejected as NgInvalidResponse if the header count or any line fails to parse, so a partial list
 * is never returned.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// レコーダーのログ一覧CGIの戻り値解析クラス
    /// 応答は "LogNum=n" の行と、続く n 行の "yyyy/MM/dd HH:mm:ss,内容"。
    /// 結果は Collection&lt;RecorderLog&gt;、解析できないときは CatalogInfoCallCgiResult。
    /// </summary>
    public class RecorderLogListRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>ログの日時の書式</summary>
        private const string DateFormat = "yyyy/MM/dd HH:mm:ss";

        /// <summary>
        /// 戻り値解析処理
        /// </summary>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.Print("RecorderLogListRetAnalyzer", APLog.LogLevel.Trace, "Analyze() " + (int)statusCode);

            if (statusCode == HttpStatusCode.Unauthorized)
            {
                return CatalogInfoCallCgiResult.AuthorityAccountMismatch;
            }
            if (statusCode != HttpStatusCode.OK)
            {
                return CatalogInfoCallCgiResult.ServerError;
            }

            // Splitting on CRLF and LF with empty entries removed means blank lines, including a
            // trailing newline, are not counted as log lines.
            string[] lines = (cgi ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            int logNum;
            // "LogNum=2" must be followed by exactly two lines. NumberStyles.None rejects signs
            // and spaces, so "LogNum= 2" or "LogNum=-1" fail.
            if (lines.Length == 0 || !lines[0].StartsWith("LogNum=", StringComparison.Ordinal)
                || !int.TryParse(lines[0].Substring(7), NumberStyles.None, CultureInfo.InvariantCulture, out logNum)
                || logNum != lines.Length - 1)
            {
                return CatalogInfoCallCgiResult.NgInvalidResponse;
            }

            Collection<RecorderLog> logList = new Collection<RecorderLog>();
            for (int i = 1; i < lines.Length; i++)
            {
                // Only the first comma separates the time from the message, so the message keeps
                // any later commas. The time must match the format exactly under invariant
                // culture, and one bad line rejects the whole reply.
                int pos = lines[i].IndexOf(',');
                DateTime logTime;
                if (pos < 0 || !DateTime.TryParseExact(lines[i].Substring(0, pos), DateFormat,
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out logTime))
                {
                    return CatalogInfoCallCgiResult.NgInvalidResponse;
                }
                logList.Add(new RecorderLog(logTime, lines[i].Substring(pos + 1)));
            }
            return logList;
        }
    }
}
