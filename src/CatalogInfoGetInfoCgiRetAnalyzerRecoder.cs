/*
 * Decides from a catalog info CGI response whether a device can be registered, returning a
 * GetInfoData that pairs a CatalogInfoCallCgiResult with a GetInfoItem or null. For a 200 response
 * Analyze strips HTML with ClearHtmlTag and turns key=value lines into a dictionary with
 * SplitString. It then requires, in turn, a well-formed MAC from IsOkMacAddress, a VERSION or else
 * VERSION_MAIN that passes FixVersion and IsOkVersion, and a NAME. Only when all pass does it
 * derive the device flags and lists, build the item and change the result from OK to Check. Other
 * statuses map to result codes without the body being read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// カタログ情報取得CGIの戻り値を解析する<br/>
    /// "VERSION"のkeyが存在しない場合には、"VERSION_MAIN"のkeyで取得した値を使用するクラス
    /// </summary>
    public class CatalogInfoGetInfoCgiRetAnalyzerRecoder : ICgiRetAnalyzer
    {
        /// <summary>
        /// The result starts as Err and stays so for any status other than 200, 401, 403 and 404,
        /// e.g. 500. Info stays null unless every check on a 200 body passes.
        /// </summary>
        public Object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
        {
            // 結果
            CatalogInfoCallCgiResult result = CatalogInfoCallCgiResult.Err;
            // 製品情報
            GetInfoItem info = null;

            if (HttpStatusCode.OK == statusCode)
            {
                // OK marks a 200 response whose body failed a check, since info then stays null. A
                // body passing every check upgrades it to Check further down.
                result = CatalogInfoCallCgiResult.OK;

                // CGI結果を分解し辞書型で返却
                Dictionary<string, string> dic = SplitString(ClearHtmlTag(cgi));

                // MACの値が、正しい値かをチェック
                if (dic.ContainsKey("MAC") && IsOkMacAddress(dic["MAC"]))
                {
                    // VERSION takes precedence. When both keys exist VERSION_MAIN is ignored, even
                    // if VERSION then fails validation.
                    bool isVersion = dic.ContainsKey("VERSION");
                    bool isVersionMain = dic.ContainsKey("VERSION_MAIN");

                    // "VERSION" か "VERSION_MAIN"のkeyが存在する場合
                    if (isVersion || isVersionMain)
                    {
                        string versionKey = string.Empty;
                        // "VERSION"が存在する場合
                        if (isVersion)
                        {
                            // FixVersion removes every V or v, so "V1.20" becomes "1.20" before
                            // validation, and the stripped value is what GetInfoItem receives.
                            versionKey = FixVersion(dic["VERSION"]);
                        }
                        // "VERSION"が存在せず、"VERSION_MAIN"が存在する場合
                        else
                        {
                            versionKey = FixVersion(dic["VERSION_MAIN"]);
                        }

                        // バージョン情報が取得可能な値か
                        if (IsOkVersion(versionKey))
                        {
                            // NAMEが取得可能か
                            if (dic.ContainsKey("NAME"))
                            {
                                // Starts false and is decided in two passes: the fisheye and crop
                                // checks first, then the multi-sensor and radar checks, which may
                                // override the first result.
                                bool canUseSameDevice = false;

                                // Fisheye_ImageModeが4streamの場合
                                if (dic.ContainsKey("Fisheye_ImageMode") &&
                                    (dic["Fisheye_ImageMode"] == "4stream" ||
                                     dic["Fisheye_ImageMode"] == "4stream_r16_9"))
                                {
                                    // Only these two exact mode strings count. Any other
                                    // Fisheye_ImageMode value falls through to the crop check.
                                    canUseSameDevice = true;
                                }
                                // それ以外で、ImageCaptureModeがcropの場合も対象とする。
                                else if (dic.ContainsKey("ImageCaptureMode") && dic["ImageCaptureMode"] == "crop")
                                {
                                    canUseSameDevice = true;
                                }

                                // 次世代指定カメラの場合(IsNextMultiSensorCameraが追加APIからの識別であるため、先にこの処理)
                                if (Lorvolin.Bus.Asx.FW.Common.MultiSensorCameraCommon.IsNextMultiSensorCamera(dic["NAME"]))
                                {
                                    // For these cameras ImageCaptureMode alone decides, overriding
                                    // an earlier crop or 4stream result. Contains matches
                                    // substrings, so any mode that includes quad or stitch
                                    // disables the flag.
                                    if (dic.ContainsKey("ImageCaptureMode"))
                                    {
                                        // ImageCaptureModeが quad, stitch の場合は一致するデバイス不可
                                        if (dic["ImageCaptureMode"].Contains("quad") || dic["ImageCaptureMode"].Contains("stitch"))
                                        {
                                            canUseSameDevice = false;
                                        }
                                        // ImageCaptureModeが quad, stitch 以外の場合は、一致するデバイス可ON相当にする
                                        else
                                        {
                                            canUseSameDevice = true;
                                        }
                                    }
                                    // ImageCaptureModeが無い場合は、一致するデバイス可ON相当にする ※カタログ情報取得時は、ImageCaptureModeが無しの製品があり得る
                                    else
                                    {
                                        canUseSameDevice = true;
                                    }
                                }
                                // ミリ波レーダーの場合
                                else if (Lorvolin.Bus.Asx.FW.Common.RadarCommon.IsMillimeterWaveRadar(dic["NAME"]))
                                {
                                    // Radar devices get true regardless of mode keys. This branch
                                    // is reached only when the multi-sensor test is false.
                                    canUseSameDevice = true;
                                }

                                // 製品名を代替名へ置換するためのレコード
                                string prodNmAlt = "";
                                // A missing key yields an empty string, so GetInfoItem never
                                // receives null for the alternate name.
                                if (dic.ContainsKey("PRODUCT_NAME_ALT"))
                                {
                                    prodNmAlt = dic["PRODUCT_NAME_ALT"];
                                }

                                // プライバシーガード利用可否(モニタリング対応)
                                int privacyGuardEnable = 0;
                                // Any one of EXTAPP1 to EXTAPP3 must equal the shown application
                                // name exactly. EXTAPP keys with other numbers are not checked for
                                // this flag.
                                if ((dic.ContainsKey("EXTAPP1") && dic["EXTAPP1"] == "AI Privacy Guard") ||
                                    (dic.ContainsKey("EXTAPP2") && dic["EXTAPP2"] == "AI Privacy Guard") ||
                                    (dic.ContainsKey("EXTAPP3") && dic["EXTAPP3"] == "AI Privacy Guard"))
                                {
                                    // MOSTARGETが存在しないか、off以外の場合利用可否=1
                                    if (!dic.ContainsKey("MOSTARGET") ||
                                       (dic.ContainsKey("MOSTARGET") && dic["MOSTARGET"] != "off"))
                                    {
                                        // This test is reached only when MOSTARGET is absent or
                                        // not exactly "off". NAME must then contain none of the
                                        // six listed model codes, matched as substrings, and
                                        // IsRecCapabilityFisheyeCamera must return false for NAME.
                                        // Only then is the flag 1; otherwise it stays 0.
                                        if (!dic["NAME"].Contains("S4156") && !dic["NAME"].Contains("S4556") &&
                                            !dic["NAME"].Contains("S4176") && !dic["NAME"].Contains("S4576") &&
                                            !dic["NAME"].Contains("X4556") && !dic["NAME"].Contains("X4576"))
                                        {
                                            // 新カメラ対応
                                            if (!Lorvolin.Bus.Asx.FW.Equipments.FishEyeCameraManager.Instance.IsRecCapabilityFisheyeCamera(dic["NAME"]))
                                            {
                                                privacyGuardEnable = 1;
                                            }
                                        }
                                    }
                                }

                                // 型と合致を見るためのprefix
                                var prefixs = dic.Where(item => item.Key.StartsWith("FUNCTION") && item.Value.Contains("ON"))
                                                 .Select(item => item.Key).ToArray();
                                // The prefixs array above holds keys starting with FUNCTION whose
                                // value contains ON as a case-sensitive substring. This array
                                // takes every EXTAPP-prefixed value, not only 1 to 3, in the
                                // dictionary's enumeration order.
                                var extApps = dic.Where(item => item.Key.StartsWith("EXTAPP"))
                                               .Select(item => item.Value).ToArray();
                                var browser = 0;
                                if (dic.ContainsKey("BROWSER"))
                                {
                                    // TryParse already yields 0 on failure and the reset keeps
                                    // that, so a missing key or text such as "abc" gives 0.
                                    if (!int.TryParse(dic["BROWSER"], out browser))
                                    {
                                        browser = 0;
                                    }
                                }
                                var maxfps = 0;
                                if (dic.ContainsKey("Maxfps"))
                                {
                                    // The key is matched case-sensitively as Maxfps. Missing or
                                    // non-integer values give 0.
                                    if (!int.TryParse(dic["Maxfps"], out maxfps))
                                    {
                                        maxfps = 0;
                                    }
                                }
                                // 情報をセットする
                                info = new GetInfoItem(
                                    dic["MAC"],
                                    dic["NAME"],
                                    versionKey,
                                    versionKey,
                                    canUseSameDevice,
                                    prodNmAlt,
                                    privacyGuardEnable,
                                    prefixs,
                                    browser,
                                    extApps,
                                    maxfps);
                                // Check marks a device whose info was fully built, and this is the
                                // only place info becomes non-null.
                                result = CatalogInfoCallCgiResult.Check;
                            }
                            // NAMEが取得不可能な場合
                            else
                            {
                                APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Information, "Analyze() NAME不正(null)");
                            }
                        }
                        // バージョン情報が取得不可能な値の場合
                        else
                        {
                            APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Information, "Analyze() VERSION不正:" + versionKey);
                        }
                    }
                    else
                    {
                        APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Information, "Analyze() VERSION不正(null)");
                    }
                }
                // MACアドレスが取得不可能な場合
                else
                {
                    APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Information, "Analyze() MAC不正" + ((dic.ContainsKey("MAC")) ? ":" + dic["MAC"] : "(null)"));
                }
            }
            else if (HttpStatusCode.Unauthorized == statusCode)
            {
                // A 401 becomes NG when the caller reports an authentication error and
                // NonAuthentication otherwise. The body is not parsed for any non-200 status.
                if (authenticationErr)
                {
                    result = CatalogInfoCallCgiResult.NG;
                }
                else
                {
                    result = CatalogInfoCallCgiResult.NonAuthentication;
                }
            }
            else if (HttpStatusCode.Forbidden == statusCode)
            {
                result = CatalogInfoCallCgiResult.AccessDenied;
            }
            else if (HttpStatusCode.NotFound == statusCode)
            {
                result = CatalogInfoCallCgiResult.NotFound;
            }

            // Info is null for every result except Check.
            return new GetInfoData(result, info);
        }

        /// <summary>文字列に含まれるHTMLタグを削除する。</summary>
        /// <param name="html">対象の文字列</param>
        /// <returns>HTMLタグが削除された文字列</returns>
        private static string ClearHtmlTag(string html)
        {
            //regexオブジェクトの作成
            Regex reScript = new Regex("<(no)?script.*?script>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            Regex reTag = new Regex(@"<.*?>", RegexOptions.Singleline);

            //置換の実行
            string rep = reScript.Replace(html, "");
            return reTag.Replace(rep, "");
        }
        /// <summary>
        /// CGI戻り値の文字列を解析して辞書型で返却する
        /// </summary>
        /// <param name="cgiRetStr">CGI戻り値の文字列</param>
        /// <returns>戻り値の辞書</returns>
        private static Dictionary<string, string> SplitString(string cgiRetStr)
        {
            Dictionary<string, string> aDic = new Dictionary<string, string>();
            string[] cgiSplit = { "\n", "\r\n" };
            // Unlike a comma-based split, values keep their double quotes, and only the first '='
            // separates key from value, so "K=a=b" yields key K and value a=b.
            string[] keyValSplit = { "=" };
            foreach (string sTmp in cgiRetStr.Split(cgiSplit, StringSplitOptions.RemoveEmptyEntries))
            {
                // With count 2 and RemoveEmptyEntries, "KEY=" gives one part and is skipped.
                // Whitespace-only parts are not removed, so "KEY= " is stored with an empty value
                // after Trim.
                string[] aKeyVal = sTmp.Split(keyValSplit, 2, StringSplitOptions.RemoveEmptyEntries);
                // Duplicate keys keep the first value, and later ones are dropped without logging.
                // Keys compare case-sensitively, so "Maxfps" and "MAXFPS" are distinct.
                if (2 <= aKeyVal.Length && !aDic.ContainsKey(aKeyVal[0].Trim()))
                {
                    aDic.Add(aKeyVal[0].Trim(), aKeyVal[1].Trim());
                }
            }
            return aDic;
        }

        /// <summary>
        /// 取得したMACアドレスが正しい値であるかを調べる
        /// </summary>
        /// <param name="macAddress">MACアドレス</param>
        /// <returns>調査結果</returns>
        private static bool IsOkMacAddress(string macAddress)
        {
            bool isOkMacAddress = false;

            // MACアドレス文字数チェック
            if (macAddress.Length == 17)
            {
                // Index walks the separator positions 2, 5, 8, 11 and 14, then 17, one past the
                // last character, where the final pair is checked without a separator. Only a loop
                // that runs to completion leaves index at 20.
                int index = 2;
                for (index = 2; index <= macAddress.Length; index += 3)
                {
                    // MACアドレス形式形式 (最後のオクテットは区切り無し)
                    if (index < macAddress.Length && macAddress[index] != '-')
                    {
                        // 未入力等
                        break;
                    }
                    else
                    {
                        // 文字コードにして随時検証
                        int sIndex = index - 2;
                        // Takes the hex pair before each separator position, e.g. "1A" at index 5
                        // of "00-1A-2B-3C-4D-5E".
                        string macid = macAddress.Substring(sIndex, 2);
                        try
                        {
                            // Only whether parsing succeeds matters. The byte is discarded, and
                            // any of the exceptions caught below ends the loop early.
                            Convert.ToByte(macid, 16);
                        }
                        catch (System.OverflowException)
                        {// 範囲外
                            break;
                        }
                        catch (System.FormatException)
                        {// 特定不可
                            break;
                        }
                        catch (System.ArgumentException)
                        {// リスト中の16進数の指定文字数が0出ない
                            break;
                        }
                    }
                }
                // Index exceeds 17 only after all six pairs passed, since a break leaves it at 17
                // or less. So "00:1A:2B:3C:4D:5E" fails at index 2 and "00-1A-2B-3C-4D-GG" fails
                // at 17.
                if (index > macAddress.Length)
                {
                    isOkMacAddress = true;
                }
            }

            return isOkMacAddress;
        }

        /// <summary>
        /// バージョン情報が正常な値であるかを調べる
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <returns>調査結果</returns>
        private static bool IsOkVersion(string version)
        {
            // Only the first two dot-separated parts left after removing ASCII letters are tested,
            // so "1.20" and "1.20.3b" pass, while "a.b" becomes "." and fails to parse. The en-US
            // culture makes '.' the decimal point for the parse.
            try
            {
                // バージョン文字列に'.'が含まれているかチェック
                if (version.IndexOf('.') < 0)
                {
                    // 入力不正と判定
                    return false;
                }

                // 英字を削除する
                string checkVersion = Regex.Replace(version, "[A-Za-z]", "");
                // .で分割
                string[] versionSep = checkVersion.Split('.');

                // バージョンの値が小数点型に対応するか観るための項目
                string checkType = versionSep[0] + "." + versionSep[1];
                // 小数点型
                double doubleVal = 0;
                // 数値判定方法フラグ
                NumberStyles styles = NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands;
                // 小数点の利用カルチャ
                System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CreateSpecificCulture("en-US");

                // 小数点型に変更できないか調査
                if (false == double.TryParse(checkType, styles, culture, out doubleVal))
                {
                    // 入力不正と判定
                    return false;
                }

                //  正しく入力されていると判定
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is logged and treated as an invalid version instead of propagating
                // out of Analyze.
                APLog.Print("CatalogInfoGetInfoCgiRetAnalyzer", APLog.LogLevel.Information, "Analyze() ex=" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// バージョン文字列から"V"/"v"を取り除く
        /// </summary>
        /// <param name="version">バージョン</param>
        /// <returns>取り除いた値</returns>
        private static string FixVersion(string version)
        {
            // Removes every V or v anywhere in the string, not only a leading one, so "V1.0v"
            // becomes "1.0".
            return Regex.Replace(version, "[Vv]", "");
        }
    }
}
