/*
 * Turns the text returned by two device CGIs into result objects. GetSecureInfoCgiRetAnalyzer
 * fills a GetSecureInfoItem with SSL, license and per-channel HTTPS and encryption values.
 * CatalogInfoGetInfoCgiRetAnalyzer validates and extracts a device's MAC, name, version and
 * feature settings into a GetInfoItem. Each Analyze strips HTML tags, splits the remaining lines
 * into a key/value dictionary, reads known keys from it, and then lets the HTTP status code set or
 * override the CatalogInfoCallCgiResult. The two classes carry identical private copies of the
 * tag-stripping and splitting helpers, so both parse replies the same way.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// SSL関連情報取得CGIの戻り値解析クラス
    /// </summary>
    public class GetSecureInfoCgiRetAnalyzer : ICgiRetAnalyzer
    {
        /// <summary>
        /// 戻り値解析処理
        /// </summary>
        /// <param name="cgi">取得したCGI(HTML)</param>
        /// <param name="statusCode">http通信時のステータスコード</param>
        /// <param name="authenticationErr">認証エラー</param>
        /// <returns>decoded object</returns>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            // Any status other than OK or Unauthorized keeps NgUnknownError with an empty item;
            // here the item is never null, unlike in the GetInfo analyzer.
            var result = CatalogInfoCallCgiResult.NgUnknownError;
            var secureInfoItem = new GetSecureInfoItem();

            if (statusCode == HttpStatusCode.OK)
            {
                // Success is set before parsing, so a reply missing any or all keys is still
                // Success; missing keys are only logged and leave the item's defaults.
                result = CatalogInfoCallCgiResult.Success;
                // Tags are removed before splitting, so a reply wrapped in HTML parses the same as
                // plain key=value text.
                Dictionary<string, string> valuesTable = SplitString(ClearHtmlTag(cgi));

                if (valuesTable.ContainsKey("SEC_CONNECTION")) 
                { 
                    // The value must be integer text; int.Parse throws otherwise, and Analyze does
                    // not catch that exception.
                    secureInfoItem.SecConnection = int.Parse(valuesTable["SEC_CONNECTION"]); 
                }
                else
                {
                    APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                "Analyze() レコーダ-PC間SSL不正(null)");
                }

                if (valuesTable.ContainsKey("SEC_HTTPS_PORT")) 
                { 
                    secureInfoItem.SecHttpsPort = int.Parse(valuesTable["SEC_HTTPS_PORT"]); 
                }
                else
                {
                    APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                "Analyze() レコーダ-PC間SSLポート番号(null)");
                }

                if (valuesTable.ContainsKey("TOTAL_LICENSES")) 
                { 
                    secureInfoItem.TotalLicenses = int.Parse(valuesTable["TOTAL_LICENSES"]); 
                }
                else
                {
                    APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                "Analyze() 利用可能ライセンス数(null)");
                }

                if (valuesTable.ContainsKey("SETTED_LICENSES")) 
                { 
                    secureInfoItem.SettedLicenses = int.Parse(valuesTable["SETTED_LICENSES"]); 
                }
                else
                {
                    APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                "Analyze() 設定済みライセンス数(null)");
                }

                // Covers channels 1 to 128. {0:D2} pads to at least two digits, so channel 7 reads
                // SEC_HTTPS_07CH and channel 128 reads SEC_HTTPS_128CH.
                for (int chNo = 1; chNo <= 128; chNo++)
                {
                    string ch = string.Format("{0:D2}", chNo); 

                    string key = "SEC_HTTPS_" + ch + "CH";
                    if (valuesTable.ContainsKey(key)) 
                    { 
                        // Channel n is inserted at index n - 1.
                        secureInfoItem.HttpsStatusList.Insert(chNo - 1, int.Parse(valuesTable[key]));
                    }
                    else
                    {
                        APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                    "Analyze() " + key + "(null)");
                    }       
                }

                for (int chNo = 1; chNo <= 128; chNo++)
                {
                    string ch = string.Format("{0:D2}", chNo);

                    string key = "SEC_ENC_" + ch + "CH";
                    if (valuesTable.ContainsKey(key))
                    {
                        // Uses the same channel numbering and index rule as the HTTPS list, with
                        // SEC_ENC_ keys.
                        secureInfoItem.EncStatusList.Insert(chNo - 1, int.Parse(valuesTable[key]));
                    }
                    else
                    {
                        APLog.Print("GetSecureInfoCgiRetAnalyzer", APLog.LogLevel.Middle,
                                    "Analyze() " + key + "(null)");
                    }
                }
            }

            // Checked after the OK block. A 401 with authenticationErr true means the account was
            // rejected; otherwise the result is Nomal404Error.
            if (statusCode == HttpStatusCode.Unauthorized)
            {
                if (authenticationErr)
                {
                    result = CatalogInfoCallCgiResult.AuthorityAccountMismatch;
                }
                else
                {
                    result = CatalogInfoCallCgiResult.Nomal404Error;
                }
            }

            return new GetSecureInfoData(result, secureInfoItem);
        }

        /// <summary>
        /// 解析用(キーと値がイコールで結ばれた文字列を引き裂く)
        /// </summary>
        /// <param name="cgiRetStr">CGI返却文字列</param>
        /// <returns>分析済みの辞書</returns>
        private static Dictionary<string, string> SplitString(string cgiRetStr)
        {
            var valuesTable = new Dictionary<string, string>();

            // Lines break on both LF and CRLF, and RemoveEmptyEntries drops blank lines.
            string[] stringSeparators = new string[] { "\n", "\r\n" };
            string[] stringSeparators2 = new string[] { "=" };
            string[] lines = cgiRetStr.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                // A limit of 2 splits only at the first '=', so "URL=a=b" keeps "a=b" as the
                // value. With empty entries removed, a line like "KEY=" yields one term and is
                // skipped.
                string[] terms = line.Split(stringSeparators2, 2, StringSplitOptions.RemoveEmptyEntries);
                // The first occurrence of a key wins and later duplicates are ignored. Keys are
                // compared after Trim, so "NAME " and "NAME" are the same key.
                if (2 <= terms.Length && !valuesTable.ContainsKey(terms[0].Trim()))
                {
                    valuesTable.Add(terms[0].Trim(), terms[1].Trim());
                }
            }

            return valuesTable;
        }

        /// <summary>
        /// 解析用(HTMLのタグを除去する)
        /// </summary>
        /// <param name="html">HTML文字列</param>
        /// <returns>タグ除去済みの文字列</returns>
        private static string ClearHtmlTag(string html)
        {
            // Removes whole script and noscript blocks with their content first,
            // case-insensitively. Singleline lets '.' cross line breaks, and the lazy .*? stops at
            // the first closing "script>".
            Regex scriptReg = new Regex(@"<(no)?script.*?script>",
                        RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string pass1 = scriptReg.Replace(html, "");
            // Then removes every remaining tag but keeps the text between tags, e.g.
            // "<td>NAME=X</td>" becomes "NAME=X".
            Regex tagReg = new Regex(@"<.*?>", RegexOptions.Singleline);
            return tagReg.Replace(pass1, "");
        }
    }

    /// <summary>
    /// 取得情報の戻り値解析クラス
    /// </summary>
    public class CatalogInfoGetInfoCgiRetAnalyzer : ICgiRetAnalyzer
    {
        #region ICgiRetAnalyzer メンバー

        /// <summary>
        /// 戻り値解析処理
        /// </summary>
        /// <param name="cgi">取得したCGI(HTML)</param>
        /// <param name="statusCode">http通信時のステータスコード</param>
        /// <param name="authenticationErr">認証エラー</param>
        /// <returns>decoded object</returns>
        public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            // getInfoItem stays null unless every check below passes, and statuses not handled at
            // the end keep NgUnknownError.
            var result = CatalogInfoCallCgiResult.NgUnknownError;
            GetInfoItem getInfoItem = null;
            if (statusCode == HttpStatusCode.OK)
            {
                // From here the result stays NgInvalidResponse unless MAC, a version key, a valid
                // version and NAME all pass, checked in that order. Each failure is logged and
                // stops further parsing.
                result = CatalogInfoCallCgiResult.NgInvalidResponse;
                Dictionary<string, string> valuesTable = SplitString(ClearHtmlTag(cgi));
                if (valuesTable.ContainsKey("MAC"))
                {
                    if (IsOkMacAddress(valuesTable["MAC"]))
                    {
                        bool isContainsVersion = valuesTable.ContainsKey("VERSION");
                        bool isContainsVersionMain = valuesTable.ContainsKey("VERSION_MAIN");//GX9 series
                        // VERSION takes precedence when both VERSION and VERSION_MAIN exist.
                        if (isContainsVersion || isContainsVersionMain)
                        {
                            string version;
                            if (isContainsVersion)
                            {
                                version = this.FixVersion(valuesTable["VERSION"]);
                            }
                            else
                            {
                                version = this.FixVersion(valuesTable["VERSION_MAIN"]);
                            }

                            // Validation runs on the fixed version, so a raw "1.5" passes as
                            // "1.50".
                            if (IsOkVersion(version))
                            {
                                if (valuesTable.ContainsKey("NAME"))
                                {
                                    // Either a 4stream fisheye mode or crop capture mode turns the
                                    // conversion setting on; the branches below can override both.
                                    bool isImageConversionSetting = false;
                                    if (valuesTable.ContainsKey("Fisheye_ImageMode"))
                                    {
                                        if (valuesTable["Fisheye_ImageMode"] == "4stream"
                                            || valuesTable["Fisheye_ImageMode"] == "4stream_r16_9")
                                        {
                                            isImageConversionSetting = true;
                                        }
                                    }
                                    if (valuesTable.ContainsKey("ImageCaptureMode"))
                                    {
                                        if (valuesTable["ImageCaptureMode"] == "crop")
                                        {
                                            isImageConversionSetting = true;
                                        }
                                    }
                                    // For this camera family the earlier result is replaced: quad
                                    // or stitch anywhere in ImageCaptureMode gives false, and any
                                    // other mode, or no mode at all, gives true.
                                    if (MultiSensorCameraCommon.IsNextMultiSensorCamera(valuesTable["NAME"]))
                                    {
                                        // クアッドストリーム出力・スティッチ出力なら、変換設定はオフ
                                        if (valuesTable.ContainsKey("ImageCaptureMode"))
                                        {
                                            if (valuesTable["ImageCaptureMode"].Contains("quad") ||
                                                valuesTable["ImageCaptureMode"].Contains("stitch"))
                                            {
                                                isImageConversionSetting = false;
                                            }
                                            else
                                            {
                                                isImageConversionSetting = true;
                                            }
                                        }
                                        else
                                        {
                                            isImageConversionSetting = true;
                                        }
                                    }
                                    //ミリ波レーダの場合は、変換有にする（ライセンス、フェールオーバの対象にはしないが、サーバに保存しておきたいため。）
                                    else if (RadarCommon.IsMillimeterWaveRadar(valuesTable["NAME"]))
                                    {
                                        isImageConversionSetting = true;
                                    }

                                    //プライバシー設定用AIアプリの種別
                                    string privacyImageAis = "";

                                    // privacyImageAis stays empty when PRODUCT_NAME_ALT is absent.
                                    if (valuesTable.ContainsKey("PRODUCT_NAME_ALT"))
                                    {
                                        privacyImageAis = valuesTable["PRODUCT_NAME_ALT"];
                                    }

                                    //フリーライセンスで動いているかどうか
                                    int freeLicenseFlag = 0;

                                    //AI Privacy Guardが動いている場合は、フリーライセンスで動いているかの情報を入れておく。
                                    if ((valuesTable.ContainsKey("EXTAPP1") && valuesTable["EXTAPP1"] == "AI Privacy Guard" ||
                                        valuesTable.ContainsKey("EXTAPP2") && valuesTable["EXTAPP2"] == "AI Privacy Guard" ||
                                        valuesTable.ContainsKey("EXTAPP3") && valuesTable["EXTAPP3"] == "AI Privacy Guard"))
                                    {
                                        //フリーライセンスで動いている条件
                                        // INFO.PHPを取得したタイミングでMOSTARGETの値が存在しない、またはOFF以外。
                                        //（ただし下記のカメラ名のカメラおよび録画対応魚眼カメラは除外する）
                                        if (!valuesTable.ContainsKey("MOSTARGET") ||
                                            (valuesTable.ContainsKey("MOSTARGET") && valuesTable["MOSTARGET"] != "off"))
                                        {
                                            //S4156,S4556,S4176,S4576,X4556,X4576はフリーライセンスなので除外
                                            if (!valuesTable["NAME"].Contains("S4156") &&
                                                !valuesTable["NAME"].Contains("S4556") &&
                                                !valuesTable["NAME"].Contains("S4176") &&
                                                !valuesTable["NAME"].Contains("S4576") &&
                                                !valuesTable["NAME"].Contains("X4556") &&
                                                !valuesTable["NAME"].Contains("X4576") &&
                                                !FishEyeCameraManager.Instance.IsRecCapabilityFisheyeCamera(valuesTable["NAME"]))
                                            {
                                                // Reached only when three conditions hold: one of
                                                // EXTAPP1 to EXTAPP3 equals the app name tested
                                                // above exactly; MOSTARGET is absent or not exactly
                                                // "off" (case-sensitive); and NAME contains none of
                                                // the six listed model codes and is not a
                                                // recording-capable fisheye camera. Otherwise the
                                                // flag stays 0.
                                                freeLicenseFlag = 1;
                                            }
                                        }
                                    }

                                    // Selects keys beginning with FUNCTION whose value contains
                                    // "ON" as a case-sensitive substring; the array holds the
                                    // keys, not the values.
                                    string[] functionList = (from item in valuesTable
                                                             where item.Key.StartsWith("FUNCTION") && item.Value.Contains("ON")
                                                             select item.Key).ToArray();

                                    // Collects the values of every key beginning with EXTAPP, not
                                    // just EXTAPP1 to EXTAPP3.
                                    string[] extappList = (from item in valuesTable
                                                           where item.Key.StartsWith("EXTAPP")
                                                           select item.Value).ToArray();
                                    //BROWSERパラメータ (任意)
                                    //ビューアでの視聴かブラウザでの視聴かを取る。
                                    //0 viewer ビューア
                                    //1 browser ブラウザ
                                    //2 Sip SNS
                                    int Browser = 0;

                                    if (valuesTable.ContainsKey("BROWSER"))
                                    {

                                        // A missing or non-integer BROWSER gives 0.
                                        if (!int.TryParse(valuesTable["BROWSER"], out Browser))
                                        {
                                            Browser = 0;
                                        }
                                    }

                                    //Maxfps コンテンツ種別がAutoの場合（それ以外の場合はnull）、
                                    //最大表示フレームレートを出すために追加。
                                    int MaxFps = 0;

                                    if (valuesTable.ContainsKey("Maxfps"))
                                    {
                                        // Same rule as BROWSER: a missing or non-integer Maxfps
                                        // gives 0.
                                        if (!int.TryParse(valuesTable["Maxfps"], out MaxFps))
                                        {
                                            MaxFps = 0;
                                        }
                                    }


                                    // The fixed version fills both version arguments.
                                    getInfoItem = new GetInfoItem(
                                                            valuesTable["MAC"],
                                                            valuesTable["NAME"],
                                                            version,
                                                            version,
                                                            isImageConversionSetting,
                                                            //プライバシー設定AIの種別
                                                            privacyImageAis,
                                                            freeLicenseFlag,
                                                            functionList,
                                                            Browser,
                                                            extappList,  //GX9 series
                                                            MaxFps
                                                            );
                                    // This is the only place Success is set in this method.
                                    result = CatalogInfoCallCgiResult.Success;
                                }
                                else
                                {
                                    APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Middle, "Analyze() NAME不正(null)");
                                }
                            }
                            else
                            {
                                APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Middle, "Analyze() VERSION不正:" + version);
                            }
                        }
                        else
                        {
                            APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Middle, "Analyze() VERSION不正(null)");
                        }
                    }
                    else
                    {
                        // A MAC that fails the format check is logged as received.
                        APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Middle, "Analyze() MAC不正:" + valuesTable["MAC"]);
                    }
                }
                else
                {
                    APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Middle, "Analyze() MAC不正(null)");
                }
            }

            // Status handling overrides anything set while parsing. A 401 maps as in the
            // secure-info analyzer, 403 gives Forbidden and 404 gives Unknown404Error; for these
            // statuses getInfoItem is null, because it is only built for OK.
            if (statusCode == HttpStatusCode.Unauthorized)
            {
                if (authenticationErr)
                {
                    result = CatalogInfoCallCgiResult.AuthorityAccountMismatch;
                }
                else
                {
                    result = CatalogInfoCallCgiResult.Nomal404Error;
                }
            }
            else if (statusCode == HttpStatusCode.Forbidden)
            {
                result = CatalogInfoCallCgiResult.Forbidden;
            }
            else if (statusCode == HttpStatusCode.NotFound)
            {
                result = CatalogInfoCallCgiResult.Unknown404Error;
            }

            return new GetInfoData(result, getInfoItem);
        }

        #endregion ICgiRetAnalyzer メンバー

        /// <summary>
        /// 解析用(MACアドレスのチェック)
        /// </summary>
        /// <param name="macAddress">MACアドレス</param>
        /// <returns>不正利用の有無</returns>
        private static bool IsOkMacAddress(string macAddress)
        {
            bool ret = false;

            // Accepts only the 17-character form XX-XX-XX-XX-XX-XX with hexadecimal pairs, e.g.
            // "00-1A-2B-3C-4D-5E"; colons or any other separator fail.
            if (macAddress.Length == 17)
            {
                int idx = 2;
                // idx visits 2, 5, 8, 11, 14 and 17. At the first five it must find '-', and at
                // every step the two characters before idx are parsed as a hex byte. At 17 there
                // is no separator to check, so only the last pair is tested.
                for (; idx <= macAddress.Length; idx += 3)
                {
                    if (idx < macAddress.Length && macAddress[idx] != '-')
                    {
                        break;
                    }

                    int head = idx - 2;
                    string hex = macAddress.Substring(head, 2);
                    // A conversion failure on a pair ends the scan early.
                    try
                    {
                        Convert.ToByte(hex, 16);
                    }
                    catch (OverflowException)
                    {
                        break;
                    }
                    catch (FormatException)
                    {
                        break;
                    }
                    catch (ArgumentException)
                    {
                        break;
                    }
                }

                // A completed scan leaves idx at 20, past the length; any break leaves it at 17 or
                // less, so the result is false.
                if (macAddress.Length < idx)
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// 解析用(バージョンのチェック)
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <returns>不正利用の有無</returns>
        private static bool IsOkVersion(string version)
        {
            // Requires at least 4 characters, a '.' that is not last, an integer before the first
            // '.', and exactly two characters after it, each a digit or an upper-case letter.
            // "1.20" passes; "1.2" (too short) and "10.5" (one character after the dot) fail.
            if (4 <= version.Length)
            {
                int dotIdx = version.IndexOf('.');
                if (0 <= dotIdx && dotIdx < (version.Length - 1))
                {
                    int forwardDigit;
                    if (int.TryParse(version.Substring(0, dotIdx), out forwardDigit))
                    {
                        string backward = version.Substring(dotIdx + 1);
                        if (backward.Length == 2)
                        {
                            if ((('0' <= backward[0]) && (backward[0] <= '9')) ||
                                (('A' <= backward[0]) && (backward[0] <= 'Z')))
                            {
                                if ((('0' <= backward[1]) && (backward[1] <= '9')) ||
                                    (('A' <= backward[1]) && (backward[1] <= 'Z')))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// バージョン表記の修正(数字以外の除去、小数部を2桁に補正)
        /// </summary>
        /// <param name="tmpVersion">元のバージョン</param>
        /// <returns>修正されたバージョン</returns>
        private string FixVersion(string tmpVersion)
        {
            try
            {
                // Only the first two dot-separated parts are used. Text with no '.' throws on
                // versionInfo[1], and the catch returns the input unchanged.
                string[] versionInfo = tmpVersion.Split('.');
                // Letters and other non-digits are dropped, so "V1.2b" becomes "1" and "2".
                versionInfo[0] = Regex.Replace(versionInfo[0], @"[^0-9]", "");
                versionInfo[1] = Regex.Replace(versionInfo[1], @"[^0-9]", "");

                if (ConstantManager.Instance.GetAsInt("CameraVersionZeroPadding") == 1)
                {
                    // PadRight(1) changes only an empty major part, turning it into "0"; a
                    // non-empty part is unchanged.
                    versionInfo[0] = versionInfo[0].PadRight(1, '0'); // 右0詰① 定義で制御
                }

                // The minor part is padded and then cut to exactly two digits: "5" gives "50",
                // "123" gives "12", and an empty part gives "00".
                versionInfo[1] = versionInfo[1].PadRight(2, '0');  // 右0詰②   
                if (versionInfo[1].Length > 2)  // 3桁以上は先頭2桁にする
                {
                    versionInfo[1] = versionInfo[1].Substring(0, 2);
                }

                return versionInfo[0] + "." + versionInfo[1];
            }
            catch
            {
                // Any exception in the block returns the original text, which IsOkVersion then
                // checks as is.
                return tmpVersion;
            }

        }


        /// <summary>
        /// 解析用(キーと値がイコールで結ばれた文字列を引き裂く)
        /// </summary>
        /// <param name="cgiRetStr">CGI返却文字列</param>
        /// <returns>分析済みの辞書</returns>
        private static Dictionary<string, string> SplitString(string cgiRetStr)
        {
            var valuesTable = new Dictionary<string, string>();

            string[] stringSeparators = new string[] { "\n", "\r\n" };
            string[] stringSeparators2 = new string[] { "=" };
            // Same splitting as in GetSecureInfoCgiRetAnalyzer: lines break on LF or CRLF, each is
            // split at its first '=', parts are trimmed, and the first occurrence of a key is
            // kept.
            string[] lines = cgiRetStr.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
            foreach (string line in lines)
            {
                string[] terms = line.Split(stringSeparators2, 2, StringSplitOptions.RemoveEmptyEntries);
                if (2 <= terms.Length && !valuesTable.ContainsKey(terms[0].Trim()))
                {
                    valuesTable.Add(terms[0].Trim(), terms[1].Trim());
                }
            }

            return valuesTable;
        }

        /// <summary>
        /// 解析用(HTMLのタグを除去する)
        /// </summary>
        /// <param name="html">HTML文字列</param>
        /// <returns>タグ除去済みの文字列</returns>
        private static string ClearHtmlTag(string html)
        {
            // Same two-pass stripping as in GetSecureInfoCgiRetAnalyzer: script and noscript
            // blocks with their content first, then any remaining tag.
            Regex scriptReg = new Regex(@"<(no)?script.*?script>",
                        RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string pass1 = scriptReg.Replace(html, "");
            Regex tagReg = new Regex(@"<.*?>", RegexOptions.Singleline);
            return tagReg.Replace(pass1, "");
        }
    }
}
