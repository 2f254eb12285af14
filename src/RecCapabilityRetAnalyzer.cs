/*
 * Parses a device's HTTP reply to a recording capability request into a RecCapabilityInfoItem. On
 * 200 OK it removes script blocks and then all other tags from the body, and reads each line as
 * key=value into a dictionary. Every non-blank line must split into exactly two non-empty parts.
 * Any other line empties the dictionary, and Analyze reports that as CapabilityFaild. Any other
 * HTTP status gives Failure without parsing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Text.RegularExpressions;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// 録画Capability取得応答解析クラス
    /// </summary>
    public class RecCapabilityRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>
        /// 応答解析処理
        /// </summary>
        /// <param name="cgi">カメラから取得した cgi 文字列</param>
        /// <param name="statusCode">HTTP　ステータスコード</param>
        /// <param name="authenticationErr">認証エラーかどうか</param>
        /// <returns>解析結果を表すインスタンス</returns>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            APLog.PrintEx("RecCapabilityRetAnalyzer", APLog.LogLevel.Trace, "Analyze()");

            RecCapabilityInfoItem info = new RecCapabilityInfoItem();

            // For a status other than 200 OK, ConvertedData and Data are left unassigned.
            if (HttpStatusCode.OK == statusCode)    // ResultsがOK
            {
                Dictionary<string, string> dic = SplitString(ClearHtmlTag(cgi));
                // An empty dictionary covers both a body with no lines and a line SplitString
                // rejected. In either case the raw reply is logged.
                if (0 < dic.Count)
                {
                    info.Result = RecCapabilityCgiResult.Success;     // Capability成功
                    info.ConvertedData = dic;
                    info.Data = cgi;
                }
                else                                // 解析失敗
                {
                    APLog.PrintEx("RecCapabilityRetAnalyzer", APLog.LogLevel.Info, "フォーマットエラー <Capability情報>" + cgi);

                    info.Result = RecCapabilityCgiResult.CapabilityFaild;   // Capability失敗
                }
            }
            else                                // ResultsがOK以外
            {
                info.Result = RecCapabilityCgiResult.Failure;       // カメラCGI失敗
            }
            return info;
        }

        /// <summary>
        /// html のタグを除去する
        /// </summary>
        /// <param name="html">除去対象文字列</param>
        /// <returns>除去後の文字列</returns>
        static private string ClearHtmlTag(string html)
        {
            // Removes script and noscript blocks, including their contents, across lines and
            // ignoring case, before the general tag pass.
            Regex srReg = new Regex(@"<(no)?script.*?script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);

            string dest;

            // script Tag
            dest = srReg.Replace(html, "");

            // Removes every remaining tag, so "<b>a=1</b>" becomes "a=1".
            Regex reg = new Regex(@"<.*?>", RegexOptions.Singleline);

            // other Tag
            dest = reg.Replace(dest, "");

            return dest;
        }

        /// <summary>
        /// 行区切り文字で分割を行う
        /// </summary>
        /// <param name="cgiRetStr">分割対象文字列</param>
        /// <returns>キーと値の辞書</returns>
        static private Dictionary<string, string> SplitString(string cgiRetStr)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // "\r\n" is consumed as one separator, and empty lines are dropped.
            string[] lineSeparator = { "\n", "\r\n" };
            string[] wordSeparator = { "=" };

            string[] strArray
                = cgiRetStr.Split(lineSeparator, StringSplitOptions.RemoveEmptyEntries);

            foreach (string str in strArray)
            {
                string[] keyValue
                    = str.Split(wordSeparator, StringSplitOptions.RemoveEmptyEntries);
                // "a==b" still gives two parts because empty entries are removed. "key=" gives one
                // part and falls into the error branch.
                if (2 == keyValue.Length)   // KeyとValueそろっているか
                {
                    // For a repeated key, the first value is kept.
                    if (!dic.ContainsKey(keyValue[0].Trim()))
                    {
                        dic.Add(keyValue[0].Trim(), keyValue[1].Trim());
                    }
                }
                else                        // フォーマットエラー
                {
                    //情報ログ出力、例外にしない
                    APLog.PrintEx("CapabilityRetAnalyzer", APLog.LogLevel.Info, "フォーマットエラー[" + str + "]");

                    // A single bad line, such as "flag" or "a=b=c", discards all pairs read so
                    // far, so the whole reply fails.
                    dic.Clear();
                    return dic;
                }
            }

            return dic;
        }

    }
}
