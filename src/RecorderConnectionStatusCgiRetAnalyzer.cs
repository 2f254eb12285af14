/*
 * Parses a recorder's CGI status text of KEY=value lines separated by CRLF into a
 * RecorderConnectionStatusData. Analyze reads MAXUID, then USEDUID, then the per-channel
 * CAM_CONNECT entries, each through StrFind. StrFind pulls the integer between a key and the next
 * CRLF or the end of the text. A non-OK status, an empty body or a missing MAXUID returns an
 * object with no fields set.
 */
using System;
using System.Collections.Generic;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common {
    /// <summary>
    /// Status情報解析クラス。
    /// </summary>
    public class RecorderConnectionStatusCgiRetAnalyzer : ICgiRetAnalyzer {
        /// <summary>
        /// LF処理
        /// </summary>
        private const string STATUS_LF = "\r\n";
        /// <summary>
        /// カメラチャンネル数
        /// </summary>
        private const int MAX_CAMCH = 128;
        /// <summary>
        /// CGI結果情報を解析し、解析情報を生成し返します。
        /// </summary>
        /// <param name="cgi">CGI結果情報</param>
        /// <param name="statusCode">HTTP応答Statusコード</param>
        /// <param name="authenticationErr">認証不正発生有無</param>
        /// <returns>解析情報</returns>
        public Object Analyze(String cgi, System.Net.HttpStatusCode statusCode, Boolean authenticationErr) {
            APLog.PrintEx("Equipments.Common", APLog.LogLevel.Debug, string.Empty);

            RecorderConnectionStatusData _data = new RecorderConnectionStatusData();
            int _iInfo = 0;
            // Later keys are read only when MAXUID is present, and _iInfo is reused as the out
            // target for every lookup.
            if ((System.Net.HttpStatusCode.OK == statusCode) && (!string.IsNullOrEmpty(cgi)) && (StrFind("MAXUID=", STATUS_LF, cgi, out _iInfo))) {
                _data.MaxUid = _iInfo;
                if (StrFind("USEDUID=", STATUS_LF, cgi, out _iInfo)) {
                    _data.UsedUid = _iInfo;
                    Dictionary<int, int> _dicCamChConnection = new Dictionary<int, int>();
                    // Channels are probed in order from 1, with two-digit padding such as
                    // CAM_CONNECT_05CH=; 100 and above print as three digits.
                    for (int i = 1; i <= MAX_CAMCH; i++) {
                        if (StrFind("CAM_CONNECT_" + String.Format("{0:D2}", i) + "CH=", STATUS_LF, cgi, out _iInfo)) {
                            _dicCamChConnection.Add(i, _iInfo);
                            continue;
                        }
                        // Stops at the first missing channel, so a gap leaves the later channels
                        // unread.
                        break;
                    }
                    _data.CamConnectChannel = _dicCamChConnection;
                }
            }
            return _data;
        }
        /// <summary>
        /// 解析情報取得。
        /// </summary>
        /// <param name="KeyWord">キーワード</param>
        /// <param name="KeyWordEnd">キーワード終了</param>
        /// <param name="cgiRetStr">CGI結果情報</param>
        /// <param name="info">解析情報</param>
        /// <returns>True/False</returns>
        private static bool StrFind(string KeyWord, string KeyWordEnd, string cgiRetStr, out int info) {
            string _strCGIRet = cgiRetStr;
            info = 0;
            int _iKeyWordLen = KeyWord.Length;
            // Only the first occurrence of the key is used.
            int _iKeyPos = _strCGIRet.IndexOf(KeyWord);
            if ((-1 != _iKeyPos) && (0 < _iKeyWordLen)) {
                _strCGIRet = _strCGIRet.Substring(_iKeyPos + _iKeyWordLen);
                int _iEndPos = _strCGIRet.IndexOf(KeyWordEnd);
                if (-1 == _iEndPos) {
                    // 最終項目(改行なし)
                    _iEndPos = _strCGIRet.Length;
                }
                // An empty value such as "USEDUID=\r\n" gives a zero length and returns false.
                if (0 < _iEndPos) {
                    // For example, "MAXUID=8\r\nUSEDUID=3" yields 8 for MAXUID. Non-numeric text
                    // makes int.Parse throw, and the exception escapes Analyze.
                    info = int.Parse(_strCGIRet.Substring(0, _iEndPos));
                    return true;
                }
                info = 0;
                return false;
            }
            return false;
        }
    }
}
