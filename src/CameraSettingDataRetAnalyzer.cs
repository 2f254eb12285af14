/*
 * Turns the text body of a camera settings CGI response into a string dictionary and rewrites its
 * camera time zone code into a minute offset. Analyze runs ClearHtmlTag to strip script blocks and
 * tags. It then runs SplitString to turn each comma-separated line into a key and value, and
 * finally looks up the TIMEZONE value in the _camTimeZone table of CameraTimeZoneInfo rows. A
 * matching row replaces TIMEZONE with its offset in minutes and supplies PCTIMEZONEID. The numeric
 * HTTP status code is added under STATUSCODE before the dictionary is returned as an Object.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// カメラ設定情報取得CGIの戻り値を解析するクラス
    /// </summary>
    public class CameraSettingDataRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>
        /// タイムゾーン取得CGIの戻り値を解析する
        /// </summary>
        /// <param name="cgi">HTTPレスポンスボディ</param>
        /// <param name="statusCode">ステータスコード</param>
        /// <param name="authenticationErr">認証エラー有無</param>
        /// <returns>解析結果の辞書</returns>
        public Object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            // The entry is logged on every call, before the status code or the body is looked at.
            APLog.Print("CapabilityCamera", APLog.LogLevel.Information, "CameraSettingDataRetAnalyzer.Analyze()");

            // Starts empty so that a non-OK status or an empty body still yields a dictionary,
            // holding only the STATUSCODE entry added at the end.
            Dictionary<string, string> dic = new Dictionary<string, string>();

            // Both conditions must hold: a null or empty body with status 200, or any non-200
            // status, skips parsing and time zone mapping entirely.
            if ((HttpStatusCode.OK == statusCode) && (false == string.IsNullOrEmpty(cgi)))
            {
                // CGI結果を分解し辞書型で返却
                dic = SplitString(ClearHtmlTag(cgi));

                // Receives the parsed camera index. A TIMEZONE value that is not an integer, such
                // as "abc", fails TryParse and is left exactly as the camera sent it, with no
                // PCTIMEZONEID added.
                int intTmp;
                //カメラ側のタイムゾーンを格納
                if (dic.ContainsKey("TIMEZONE") && (true == int.TryParse(dic["TIMEZONE"], out intTmp)))
                {
                    //TIMEZONEがカメラタイムゾーン情報に存在するかどうか
                    bool exists = false;
                    // Linear search over the table. Camera indexes run from 1 to 74 in order with
                    // one row each, so the first match is the only match and the loop stops there.
                    foreach (CameraTimeZoneInfo cameraTimeZone in _camTimeZone)
                    {
                        if (cameraTimeZone.CameraTimeZoneIndex == intTmp)
                        {
                            exists = true;
                            // Replaces the camera index with the row's minute offset as text, so
                            // TIMEZONE changes from a code to an offset. For example a TIMEZONE of
                            // 63 becomes "540" and 1 becomes "-720".
                            dic["TIMEZONE"] = cameraTimeZone.TimeZone.ToString();

                            // A PCTIMEZONEID already present in the response is kept and only
                            // filled from the table when absent, which also keeps Add from
                            // throwing on a duplicate key.
                            if (!dic.ContainsKey("PCTIMEZONEID"))
                            {
                                dic.Add("PCTIMEZONEID", cameraTimeZone.PcTimeZoneId.ToString());
                            }
                            break;
                        }
                    }
                    // An index with no row, such as 0 or 75, is rewritten to "0" and gets no
                    // PCTIMEZONEID. The value then reads like the zero offset of rows 25 and 26,
                    // and the original index survives only in the log line.
                    if (!exists)
                    {
                        dic["TIMEZONE"] = "0";
                        APLog.Print("CapabilityCamera", APLog.LogLevel.Information, "CameraSettingDataRetAnalyzer.Analyze() タイムゾーン見つからず TIMEZONE=" + intTmp.ToString());
                    }
                }
            }
            // Added after parsing, with the numeric status such as "200" or "404", so it is
            // present whether or not the body was parsed.
            dic.Add("STATUSCODE", ((int)statusCode).ToString());
            return dic;
        }

        /// <summary>文字列に含まれるHTMLタグを削除する。</summary>
        /// <param name="html">対象の文字列</param>
        /// <returns>HTMLタグが削除された文字列</returns>
        private static string ClearHtmlTag(string html)
        {
            //regexオブジェクトの作成
            Regex reScript = new Regex("<(no)?script.*?script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // Script and noscript blocks are removed first together with their contents, because
            // the generic tag pattern alone would strip only the tags and leave script text behind
            // as lines that SplitString could parse. Singleline lets both patterns span line
            // breaks, and the lazy .*? ends each match at the nearest closing text, so
            // "<b>A,1</b>" becomes "A,1".
            Regex reTag = new Regex(@"<.*?>", RegexOptions.Singleline);

            //置換の実行
            string rep = reScript.Replace(html, "");
            // Only the markup is removed. Text between tags, including its line breaks, is kept,
            // so the line-based splitting in SplitString still sees one setting per line.
            return reTag.Replace(rep, "");
        }

        /// <summary>
        /// CGI戻り値の文字列を解析して辞書型で返却する
        /// </summary>
        /// <param name="cgiRetStr">CGI戻り値の文字列</param>
        /// <returns>戻り値の辞書</returns>
        private static Dictionary<string, string> SplitString(string cgiRetStr)
        {
            // Keys compare with the default ordinal, case-sensitive comparer, so "TIMEZONE" and
            // "TimeZone" would be separate entries and only the exact uppercase key is mapped by
            // Analyze.
            Dictionary<string, string> aDic = new Dictionary<string, string>();
            // Both separators are listed so LF and CRLF bodies split into the same lines. At a
            // carriage return only "\r\n" matches, so no stray '\r' is left on a line, and empty
            // lines are dropped.
            string[] cgiSplit = { "\n", "\r\n" };
            // Commas separate key from value. Any further commas in the value are lost when the
            // remaining parts are joined, e.g. "IP, a,b" gives key "IP" and value "ab".
            string[] keyValSplit = { "," };
            foreach (string sTmp in cgiRetStr.Split(cgiSplit, StringSplitOptions.RemoveEmptyEntries))
            {
                // RemoveEmptyEntries drops empty pieces, so "KEY,,v" yields key KEY and value v.
                // "KEY," or a line with no comma has fewer than two parts and is skipped.
                string[] aKeyVal = sTmp.Split(keyValSplit, StringSplitOptions.RemoveEmptyEntries);
                if (2 <= aKeyVal.Length)
                {
                    string key = aKeyVal[0].Trim();
                    // The first occurrence of a key wins. Later lines with the same key are only
                    // logged and never overwrite the stored value.
                    if (!aDic.ContainsKey(key))
                    {
                        // 2番目以降の要素を連結して値とする
                        string val = string.Join("", aKeyVal, 1, aKeyVal.Length - 1);
                        // Trimming and then removing every double quote turns " \"abc\" " into
                        // abc. Quotes inside the value are removed as well, not only surrounding
                        // ones.
                        aDic.Add(key, val.Trim().Replace("\"", ""));
                    }
                    else
                    {
                        APLog.Print("CapabilityCamera", APLog.LogLevel.Information, "CameraSettingDataRetAnalyzer.SplitString() SameKey:" + key);
                    }
                }
            }
            return aDic;
        }

        //カメラ側とPC側のタイムゾーンID
        private CameraTimeZoneInfo[] _camTimeZone = new CameraTimeZoneInfo[]
        {
            new CameraTimeZoneInfo(1,    0, -720,"エニウェトク、クエジェリン",                 "Dateline Standard Time"),
            new CameraTimeZoneInfo(2,    1, -660,"ミッドウェー島、サモア",                     "Samoa Standard Time"),
            new CameraTimeZoneInfo(3,    2, -600,"ハワイ",                                     "Hawaiian Standard Time"),
            new CameraTimeZoneInfo(4,    3, -540,"アラスカ",                                   "Alaskan Standard Time"),
            new CameraTimeZoneInfo(5,    4, -480,"太平洋標準時(米国およびカナダ)；ティファナ", "Pacific Standard Time"),
            new CameraTimeZoneInfo(6,   15, -420,"アリゾナ",                                   "US Mountain Standard Time"),
            new CameraTimeZoneInfo(7,   10, -420,"山地標準時(米国およびカナダ)",               "Mountain Standard Time"),
            new CameraTimeZoneInfo(8,   25, -360,"サスカチュワン",                             "Canada Central Standard Time"),
            new CameraTimeZoneInfo(9,   30, -360,"メキシコシティ",                             "Central Standard Time (Mexico)"),
            new CameraTimeZoneInfo(10,  33, -360,"中央アメリカ",                               "Central America Standard Time"),
            new CameraTimeZoneInfo(11,  20, -360,"中部標準時(米国およびカナダ)",               "Central Standard Time"),
            new CameraTimeZoneInfo(12,  40, -300,"インディアナ東部",                           "US Eastern Standard Time"),
            new CameraTimeZoneInfo(13,  45, -300,"ボゴタ、リマ、キト",                         "SA Pacific Standard Time"),
            new CameraTimeZoneInfo(14,  35, -300,"東部標準時(米国およびカナダ)",               "Eastern Standard Time"),
            new CameraTimeZoneInfo(15,  55, -240,"カラカス、ラパス",                           "SA Western Standard Time"),
            new CameraTimeZoneInfo(16,  56, -240,"サンティアゴ",                               "Pacific SA Standard Time"),
            new CameraTimeZoneInfo(17,  50, -240,"大西洋標準時(カナダ)",                       "Atlantic Standard Time"),
            new CameraTimeZoneInfo(18,  60, -210,"ニューファンドランド",                       "Newfoundland Standard Time"),
            new CameraTimeZoneInfo(19,  73, -180,"グリーンランド",                             "Greenland Standard Time"),
            new CameraTimeZoneInfo(20,  70, -180,"ブエノスアイレス、ジョージタウン",           "SA Eastern Standard Time"),
            new CameraTimeZoneInfo(21,  65, -180,"ブラジリア",                                 "E. South America Standard Time"),
            new CameraTimeZoneInfo(22,  75, -120,"中央大西洋",                                 "Mid-Atlantic Standard Time"),
            new CameraTimeZoneInfo(23,  80,  -60,"アゾレス諸島",                               "Azores Standard Time"),
            new CameraTimeZoneInfo(24,  83,  -60,"カーボベルデ諸島",                           "Cape Verde Standard Time"),
            new CameraTimeZoneInfo(25,  90,    0,"カサブランカ、モンロビア",                   "Greenwich Standard Time"),
            new CameraTimeZoneInfo(26,  85,    0,"グリニッジ標準時:ダブリン、エジンバラ、リスボン、ロンドン", "GMT Standard Time"),
            new CameraTimeZoneInfo(27, 110,   60,"アムステルダム、ベルリン、ベルン、ローマ、ストックホルム、 ウィーン", "W. Europe Standard Time"),
            new CameraTimeZoneInfo(28, 100,   60,"サラエボ、スコピエ、ソフィア、ビリニュス、ワルシャワ、ザグ レブ", "Central European Standard Time"),
            new CameraTimeZoneInfo(29, 105,   60,"ブリュッセル、コペンハーゲン、マドリード、パリ", "Romance Standard Time"),
            new CameraTimeZoneInfo(30,  95,   60,"ベオグラード、ブラチスラバ、ブダペスト、リュブリャナ、プラハ", "Central Europe Standard Time"),
            new CameraTimeZoneInfo(31, 113,   60,"西中央アフリカ",                             "W. Central Africa Standard Time"),
            new CameraTimeZoneInfo(32, 130,  120,"アテネ、イスタンブール、ミンスク",           "GTB Standard Time"),
            new CameraTimeZoneInfo(33, 135,  120,"エルサレム",                                 "Israel Standard Time"),
            new CameraTimeZoneInfo(34, 120,  120,"カイロ",                                     "Egypt Standard Time"),
            new CameraTimeZoneInfo(35, 140,  120,"ハラーレ、プレトリア",                       "South Africa Standard Time"),
            new CameraTimeZoneInfo(36, 115,  120,"ブカレスト",                                 "E. Europe Standard Time"),
            new CameraTimeZoneInfo(37, 125,  120,"ヘルシンキ、リガ、タリン",                   "FLE Standard Time"),
            new CameraTimeZoneInfo(38, 150,  180,"クウェート、リヤド",                         "Arab Standard Time"),
            new CameraTimeZoneInfo(39, 155,  180,"ナイロビ",                                   "E. Africa Standard Time"),
            new CameraTimeZoneInfo(40, 158,  180,"バグダッド",                                 "Arabic Standard Time"),
            new CameraTimeZoneInfo(41, 145,  180,"モスクワ、サンクトペテルスブルグ、ボルゴグラード", "Russian Standard Time"),
            new CameraTimeZoneInfo(42, 160,  210,"テヘラン",                                   "Iran Standard Time"),
            new CameraTimeZoneInfo(43, 165,  240,"アブダビ、マスカット",                       "Arabian Standard Time"),
            new CameraTimeZoneInfo(44, 170,  240,"バク、トビリシ、エレバン",                   "Caucasus Standard Time"),
            new CameraTimeZoneInfo(45, 175,  270,"カブール",                                   "Afghanistan Standard Time"),
            new CameraTimeZoneInfo(46, 185,  300,"イスラマバード、カラチ、タシケント",         "West Asia Standard Time"),
            new CameraTimeZoneInfo(47, 180,  300,"エカテリンバーグ",                           "Ekaterinburg Standard Time"),
            new CameraTimeZoneInfo(48, 190,  330,"カルカッタ、チェンナイ、ムンバイ、ニューデリー", "India Standard Time"),
            new CameraTimeZoneInfo(49, 193,  345,"カトマンズ",                                 "Nepal Standard Time"),
            new CameraTimeZoneInfo(50, 195,  360,"アスタナ、ダッカ",                           "Central Asia Standard Time"),
            new CameraTimeZoneInfo(51, 201,  360,"アルマティ、ノボシビルスク",                 "N. Central Asia Standard Time"),
            new CameraTimeZoneInfo(52, 200,  330,"スリ・ジャヤワルダナプラ",                   "Sri Lanka Standard Time"),
            new CameraTimeZoneInfo(53, 203,  390,"ラングーン",                                 "Myanmar Standard Time"),
            new CameraTimeZoneInfo(54, 207,  420,"クラスノヤルスク",                           "North Asia Standard Time"),
            new CameraTimeZoneInfo(55, 205,  420,"バンコク、ハノイ、ジャカルタ",               "SE Asia Standard Time"),
            new CameraTimeZoneInfo(56, 227,  480,"イルクーツク、ウランバートル",               "North Asia East Standard Time"),
            new CameraTimeZoneInfo(57, 215,  480,"クアラルンプール、シンガポール",             "Singapore Standard Time"),
            new CameraTimeZoneInfo(58, 225,  480,"パース",                                     "W. Australia Standard Time"),
            new CameraTimeZoneInfo(59, 220,  480,"台北",                                       "Taipei Standard Time"),
            new CameraTimeZoneInfo(60, 210,  480,"北京、重慶、香港、ウルムチ",                 "China Standard Time"),
            new CameraTimeZoneInfo(61, 230,  540,"ソウル",                                     "Korea Standard Time"),
            new CameraTimeZoneInfo(62, 240,  540,"ヤクーツク",                                 "Yakutsk Standard Time"),
            new CameraTimeZoneInfo(63, 235,  540,"大阪、札幌、東京",                           "Tokyo Standard Time"),
            new CameraTimeZoneInfo(64, 250,  570,"アデレード",                                 "Cen. Australia Standard Time"),
            new CameraTimeZoneInfo(65, 245,  570,"ダーウィン",                                 "AUS Central Standard Time"),
            new CameraTimeZoneInfo(66, 270,  600,"ウラジオストク",                             "Vladivostok Standard Time"),
            new CameraTimeZoneInfo(67, 255,  600,"キャンベラ、メルボルン、シドニー",           "AUS Eastern Standard Time"),
            new CameraTimeZoneInfo(68, 275,  600,"グアム、ポートモレスビー",                   "West Pacific Standard Time"),
            new CameraTimeZoneInfo(69, 260,  600,"ブリスベン",                                 "E. Australia Standard Time"),
            new CameraTimeZoneInfo(70, 265,  600,"ホバート",                                   "Tasmania Standard Time"),
            new CameraTimeZoneInfo(71, 280,  660,"マガダン、ソロモン諸島、ニューカレドニア",   "Central Pacific Standard Time"),
            new CameraTimeZoneInfo(72, 290,  720,"オークランド、ウェリントン",                 "New Zealand Standard Time"),
            new CameraTimeZoneInfo(73, 285,  720,"フィジー、カムチャツカ、マーシャル諸島",     "Fiji Standard Time"),
            new CameraTimeZoneInfo(74, 300,  780,"ヌクアロファ",                               "Tonga Standard Time"),
        };

        /// <summary>
        /// カメラ側とPC側のタイムゾーンを格納するクラス
        /// </summary>
        private class CameraTimeZoneInfo
        {
            /// <summary>
            /// These fields back the read-write properties below and are all filled by the
            /// constructor. Analyze reads CameraTimeZoneIndex to match, and TimeZone and
            /// PcTimeZoneId to fill the dictionary.
            /// </summary>
            private int _cameraTimeZoneIndex;
            private int _pcTimeZoneIndex;
            /// <summary>
            /// Signed offset in minutes, e.g. -210 in the row with camera index 18 and 345 in the
            /// row with index 49. Analyze writes it into TIMEZONE as text.
            /// </summary>
            private int _timeZone;
            /// <summary>
            /// Stored under this name but read and written through the Zone property.
            /// </summary>
            private string _cameraZone;
            private string _pcTimeZoneId;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="cameraTimeZoneIndex">カメラ側のタイムゾーンインデックス</param>
            /// <param name="pcTimeZoneIndex">PC側のタイムゾーンインデックス</param>
            /// <param name="timeZone">pc側の時刻との時間差(分単位)</param>
            /// <param name="zone">ゾーン名</param>
            /// <param name="pcTimeZoneId">PC側のタイムゾーンID</param>
            public CameraTimeZoneInfo(int cameraTimeZoneIndex, int pcTimeZoneIndex, int timeZone, string zone, string pcTimeZoneId)
            {
                // Arguments are stored as given with no validation. Analyze's first-match lookup
                // depends on each row having a distinct camera index.
                _cameraTimeZoneIndex = cameraTimeZoneIndex;
                _pcTimeZoneIndex = pcTimeZoneIndex;
                _timeZone = timeZone;
                _cameraZone = zone;
                _pcTimeZoneId = pcTimeZoneId;
            }
            /// <summary>
            /// カメラ側のタイムゾーンインデックス
            /// </summary>
            public int CameraTimeZoneIndex
            {
                get { return _cameraTimeZoneIndex; }
                // Setters are public, so changing a row at run time alters later lookups by that
                // analyzer. The table is an instance field, so each CameraSettingDataRetAnalyzer
                // builds and owns its own rows.
                set { _cameraTimeZoneIndex = value; }
            }
            /// <summary>
            /// PC側のタイムゾーンインデックス
            /// </summary>
            public int PcTimeZoneIndex
            {
                get { return _pcTimeZoneIndex; }
                set { _pcTimeZoneIndex = value; }
            }
            /// <summary>
            /// PC側のタイムゾーンID
            /// </summary>
            public string PcTimeZoneId
            {
                // Analyze calls ToString on this value when adding PCTIMEZONEID, so each table row
                // supplies a non-null ID.
                get { return _pcTimeZoneId; }
                set { _pcTimeZoneId = value; }
            }

            /// <summary>
            /// pc側の時刻との時間差(分単位)
            /// </summary>
            public int TimeZone
            {
                // Read by Analyze and converted with ToString to become the TIMEZONE value
                // returned to callers.
                get { return _timeZone; }
                set { _timeZone = value; }
            }
            /// <summary>
            /// ゾーン名
            /// </summary>
            public string Zone
            {
                get { return _cameraZone; }
                set { _cameraZone = value; }
            }
        }
    }
}
