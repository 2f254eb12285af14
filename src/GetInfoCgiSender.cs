/*
 * Queries networked equipment for its identity information and returns a GetInfoData that holds a
 * result code and, on success, an item. A lazily created single instance exposes the public entry
 * points, and SendGetInfoCgi routes by hardware type to private per-type fetchers. Most fetchers
 * issue one named CGI through CgiSender. The FM server path posts JSON instead, and the POS path
 * delegates to a component loaded from a separate assembly. WebException failures are caught at
 * each level and mapped to result codes by MakeGetInfoData, so most network failures reach callers
 * as a GetInfoData rather than as an exception.
 */
using System;
using System.Globalization;
using System.Net;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;
using ASM970.control.GUI.FMPanel.FaceMatching;
using ASM970.control.GUI.FMPanel.FaceMatching.Utilitys;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    public class GetInfoCgiSender
    {
        /// <summary>
        /// Lock object shared by all readers of Instance; it guards only the creation of the single
        /// instance, not any of the CGI calls made later.
        /// </summary>
        private static object _syncRoot = new object();
        /// <summary>
        /// Holds the single instance once created and stays null until Instance is first read.
        /// </summary>
        private static GetInfoCgiSender _getInfoCgiSender = null;

        public static GetInfoCgiSender Instance
        {
            get
            {
                // The outer null test skips the lock on every read after the first. The second
                // test inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_getInfoCgiSender == null)
                {
                    lock (_syncRoot)
                    {
                        if (_getInfoCgiSender == null)
                        {
                            _getInfoCgiSender = new GetInfoCgiSender();
                        }
                    }
                }
                return _getInfoCgiSender;
            }
        }


        /// <summary>
        ///  ハードウェア種類からGet情報CGIを呼び出す
        /// </summary>
        /// <param name="conn">IPアドレス・ポート番号・ユーザー名・パスワードを含むオブジェクト</param>
        /// <param name="type">機器種類</param>
        /// <returns>Get情報CGIのレスポンスデータを含むオブジェクト</returns>
        public GetInfoData SendGetInfoCgi(HttpConnection conn, EquipmentHardwareType type, int getCamDataCh=0)
        {
            APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.SendGetInfoCgi()");

            // A null connection is rejected with an exception before the try block, so it is never
            // turned into an error result.
            if (conn == null)
            {
                throw new ArgumentNullException("connection");
            }

            // Starts from OtherError so a result always exists to return; each case below replaces
            // it.
            GetInfoData ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);

            try
            {
                switch (type)
                {
                   case EquipmentHardwareType.Recorder:
                     ret = GetRecorderInfo(conn);
                     break;
                   case EquipmentHardwareType.Encoder:
                     ret = GetEncoderInfo(conn);
                     break;
                   case EquipmentHardwareType.Camera:
                     // Channel 0, the default, asks the camera directly. Any other value fetches
                     // that channel's data by way of the recorder at conn; for example, channel 3
                     // goes through GetCameraInfoForTransfer with "3" as the channel parameter.
                     if(getCamDataCh==0)
                     {
                        ret = GetCameraInfo(conn);
                     }
                     else
                     {
                        ret = GetCameraInfoForTransfer(conn, getCamDataCh);
                     }
                     break;
                   case EquipmentHardwareType.Decoder:
                     ret = GetDecoderInfo(conn);
                     break;
                   case EquipmentHardwareType.FMServer:
                     ret = GetFMServerInfo(conn);
                     break;
                   case EquipmentHardwareType.NetworkMic:
                     ret = GetNetworkMicInfo(conn);
                     break;
                   case EquipmentHardwareType.POS:
                     ret = GetPOSInfo(conn);
                     break;
                   // An unlisted type throws ArgumentException. The WebException handler below
                   // does not catch it, so it reaches the caller.
                   default:
                     throw new System.ArgumentException("EquipmentHardwareType Error type=" + type.ToString());
                }

                return ret;
            }
            catch (WebException ex)
            {

                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.SendGetInfoCgi() ★WebException ex=" + ex.Message);
                // Web failures not handled inside the per-type fetchers are mapped to result codes
                // here, such as those raised by the recorder login or logout in the transfer path.
                return MakeGetInfoData(ex);
            }
        }


        /// <summary>
        /// Asks a device for capability information with a single CGI call; unlike SendGetInfoCgi,
        /// it takes no hardware type.
        /// </summary>
        public GetInfoData SendGetInfoCgiForCapability(HttpConnection conn)
        {
            APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.SendGetInfoCgiForCapability()");

            if (conn == null)
            {
                throw new ArgumentNullException("connection");
            }

            GetInfoData ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);

            try
            {
                // The CgiSender result is cast straight to GetInfoData, so the named CGI must
                // produce that type.
                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Camera_GetInfo_Cgi_ForCapability", CgiSender.GetRandomValue);

                return ret;
            }
            catch (WebException ex)
            {

                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.SendGetInfoCgiForCapability() ★WebException ex=" + ex.Message);
                return MakeGetInfoData(ex);
            }
        }


        /// <summary>
        /// Browser-facing variant keyed by a type string rather than by the enum.
        /// </summary>
        public GetInfoData SendGetInfoCgiForBrowser(HttpConnection conn, string type)
        {
            APLog.PrintEx("Common", APLog.LogLevel.Information, null);

            if (conn == null)
            {
                throw new ArgumentNullException("connection");
            }


            GetInfoData ret = null;
            try
            {
                // Only the exact, case-sensitive string "Camera" issues a request. Any other
                // string, including null, gets OtherError without touching the network.
                if (type == "Camera")
                {
                    ret = GetCameraInfo(conn);
                }
                else
                {
                    ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
                }

                return ret;
            }
            catch(WebException ex)
            {
                APLog.PrintEx("Common", APLog.LogLevel.Information,"★WebException ex=" + ex.Message);
                return MakeGetInfoData(ex);
            }
        }



        /// <summary>
        ///  レコーダーのGet情報CGIを呼び出す
        /// </summary>
        /// <param name="conn">ホスト名・ポート番号を格納したオブジェクト</param>
        /// <returns>取得結果を含むオブジェクト</returns>
        private GetInfoData GetRecorderInfo(HttpConnection conn)
        {


            GetInfoData ret = null;

            try
            {
                // In HS mode, a security session is opened and then, if it returned a RecUID,
                // logged out again before the info request. The info request itself does not carry
                // that RecUID.
                if (ConstantManager.Instance.GetAsString("HSMode") == "1")
                {
                    HsSecurityData hsSecurityData = (HsSecurityData)CgiSender.Instance.CallCgi(conn, "HsSecurity_Start_Cgi", CgiSender.GetRandomValue);
                    // An empty RecUID means there is no session to close, so the logout call is
                    // skipped.
                    if (hsSecurityData.RecUID != string.Empty)
                    {
                        CgiSender.Instance.CallCgi(conn, "HsSecurity_Logout_Cgi", hsSecurityData.RecUID, CgiSender.GetRandomValue);
                    }
                }

                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Recorder_GetInfo_Cgi", CgiSender.GetRandomValue);

                return ret;
            }
            catch(WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetRecorderInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }

        /// <summary>
        ///  エンコーダーのGet情報CGIを呼び出す
        /// </summary>
        /// <param name="conn">ホスト名・ポート番号を格納したオブジェクト</param>
        /// <returns>取得結果を含むオブジェクト</returns>
        private GetInfoData GetEncoderInfo(HttpConnection conn)
        {

            // Returns null rather than an error result for a null connection; through
            // SendGetInfoCgi this is not reached, because the public method already rejected null.
            if(conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetEncoderInfo() nullの為return");
                return null;
            }

            GetInfoData ret = null;
            try
            {
                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Encoder_GetInfo_Cgi",CgiSender.GetRandomValue);

                return ret;
            }
            catch(WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetEncoderInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }
        /// <summary>
        /// Same pattern as the encoder fetcher, but with the camera info CGI.
        /// </summary>
        private GetInfoData GetCameraInfo(HttpConnection conn)
        {

            if(conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetCameraInfo() nullの為return");
                return null;
            }

            GetInfoData ret = null;
            try
            {
                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Camera_GetInfo_Cgi", CgiSender.GetRandomValue);
                return ret;
            }
            catch(WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetCameraInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }

        /// <summary>
        /// Reads a camera's info through a recorder in three steps: log in to obtain a RecUID,
        /// relay the camera info request for one channel, then log out with that RecUID.
        /// </summary>
        private GetInfoData GetCameraInfoForTransfer(HttpConnection conn, int getCamDataCh)
        {

            if (conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetCameraInfo() nullの為return");
                return null;
            }

            // Stays empty unless the login below reports Ok.
            string recUID=string.Empty;
            //①対象レコーダーへRecUIDを取得するためログインCGIを実行
            RecorderLogOnInfoData logon = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(conn, "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
            // If the login result is anything but Ok, no relay or logout is sent and the method
            // returns null.
            if (logon.LoginResult == LogOnResult.Ok)
            {
                recUID=logon.RecUID;

                //②対象レコーダーへカメラ基本情報取得CGIを連動実行
                string[] plist = new string[2];
                // The first parameter is the channel number as text; the second is the camera info
                // CGI string in the form MaskCgiString produces, for the recorder to pass on.
                plist[0] = getCamDataCh.ToString(CultureInfo.CurrentCulture);
                plist[1] = CgiSender.Instance.MaskCgiString("Camera_GetInfo_Cgi", CgiSender.GetRandomValue);
                GetInfoData ret = null;
                try
                {
                    // A WebException from the relay is caught locally so that the logout still
                    // runs afterwards; errors from login or logout are left to the caller.
                    ret = (GetInfoData)ControlCgiSender.Instance.PostEquipmentCgiRet(conn, "iPRORec_Get_CamData_StringResponse_Cgi", recUID,plist, false);
                }
                catch (WebException ex)
                {
                    APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetCameraInfo() ★WebException ex=" + ex.Message);
                    ret = MakeGetInfoData(ex);
                }

                //③対象レコーダーへログアウトCGIを実行
                CgiSender.Instance.CallCgi(conn, "iPRORec_Logout_Cgi", recUID, CgiSender.GetRandomValue);

                // Returns the relayed result or the mapped error, after the recorder session has
                // been closed.
                return ret;
            }

            // Reached only when the login did not succeed.
            return null;

        }


        /// <summary>
        ///  デコーダーのGet情報CGIを呼び出す
        /// </summary>
        /// <param name="conn">ホスト名・ポート番号を格納したオブジェクト</param>
        /// <returns>取得結果を含むオブジェクト</returns>
        private GetInfoData GetDecoderInfo(HttpConnection conn)
        {

            if(conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetDecoderInfo() nullの為return");
                return null;
            }

            GetInfoData ret = null;
            try
            {
                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Decoder_GetInfo_Cgi", CgiSender.GetRandomValue);

                return ret;
            }
            catch(WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetDecoderInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }

        /// <summary>
        /// Uses only the connection's host and port; the FM server is reached with a JSON request
        /// rather than through CgiSender.
        /// </summary>
        private GetInfoData GetFMServerInfo(HttpConnection conn)
        {

            if (conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetFMServerInfo() nullの為return");
                return null;
            }

            GetInfoData ret = null;
            try
            {
                // Any WebException raised while contacting the server is mapped below by
                // MakeGetInfoData.
                ret = TryConnectFromFMServer(conn.HostName, conn.Port);

                return ret;
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetFMServerInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }

        private GetInfoData GetNetworkMicInfo(HttpConnection conn)
        {

            if(conn == null)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetNetworkMicInfo() nullの為return");
                return null;
            }

            
            GetInfoData ret = null;
            try
            {
                // Network microphones are queried with the same CGI name as cameras.
                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "Camera_GetInfo_Cgi", CgiSender.GetRandomValue);
                return ret;
            }
            catch(WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetNetworkMicInfo() ★WebException ex=" + ex.Message);
                ret = MakeGetInfoData(ex);
            }
            return ret;
        }

        /// <summary>
        /// Loads the POS component at run time and hands it the connection. The assembly file and
        /// type are named by string, so POS.dll must sit in the directory
        /// ConstantManager.GetAssemblyPath returns.
        /// </summary>
        private GetInfoData GetPOSInfo(HttpConnection conn)
        {
            /* POS設定情報取得 */
            APLog.Print("Setting", APLog.LogLevel.Warning, "GetInfoCgiSender.GetPOSInfo()");

            GetInfoData ret = null;

            try
            {
                Lorvolin.Bus.Asx.FW.Equipments.EquipmentManager.Instance.FindEquipmentTypeCollection("TransactionDBServer");

                // InstanceCreator builds the object from the DLL path and the full type name, and
                // the result is cast to IGetInfo.
                IGetInfo posInfoGetter = (IGetInfo)InstanceCreator.FromName(ConstantManager.GetAssemblyPath() + "\\" + "POS.dll", "Lorvolin.Bus.Asx.Logic.Equipments.POS.GetInfoComponent");

                if (posInfoGetter == null)
                {
                    APLog.Print("Setting", APLog.LogLevel.Error, "GetInfoCgiSender.GetPOSInfo() ★GetInfoComponent is not created");
                    ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
                }
                ret = posInfoGetter.GetInfo(conn);

                return ret;
            }
            catch (Exception ex)
            {
                // Unlike the other fetchers, this one catches every exception, including load and
                // cast failures. It logs the stack trace and reports OtherError.
                APLog.Print("Setting", APLog.LogLevel.Error, "GetInfoCgiSender.GetPOSInfo() ★Exception Message ="
                           + ex.Message + ", Stacktrace = " + ex.StackTrace);
                ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
            }
            return ret;
        }

        /// <summary>
        /// Accepts a 17-character address in dash-separated form, such as "00-1A-2B-3C-4D-5E".
        /// </summary>
        private bool IsOkMacAddress(string macAddress)
        {
            bool ret = false;

            if(macAddress.Length == 17)
            {
                int i;
                // i visits the separator positions 2, 5, 8, 11 and 14. At each one it requires a
                // '-' and checks that the two characters before it parse as a hex byte; any
                // failure breaks out early and leaves i below 17.
                for(i = 2; i < macAddress.Length; i += 3)
                {
                    if(macAddress[i] != '-')
                    {
                        break;
                    }

                    string hex = macAddress.Substring(i - 2, 2);
                    try
                    {
                        Convert.ToByte(hex, 16);
                    }
                    catch(System.OverflowException)
                    {
                        break;
                    }
                    catch(System.FormatException)
                    {
                        break;
                    }
                    catch(System.ArgumentException)
                    {
                        break;
                    }
                }

                // The loop ends without a break only when i has stepped past the last separator to
                // 17, so i >= Length marks success.
                if(i >= macAddress.Length)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Trims a version string to the part before the dot plus the two characters after it. For
        /// example, "Ver1.234" becomes "1.234" after the prefix is cut, then "1" and "23" give
        /// "1.23"; "2.05b" becomes "2.05".
        /// </summary>
        private string FixVersion(string version)
        {
            if(version.StartsWith("Ver"))
            {
                version = version.Substring(3);
            }

            // The input must contain a dot followed by at least two characters, otherwise
            // Substring throws.
            int pos = version.IndexOf(".");
            string a1 = version.Substring(0, pos);
            string a2 = version.Substring(pos + 1, 2);

            return a1 + "." + a2;
        }

        /// <summary>
        /// Accepts forms such as "1.23" or "10.0A": an integer before the dot and exactly two
        /// characters after it, each a digit or an uppercase letter. "1.2a" fails on the lowercase
        /// letter, and "1.234" fails on the length.
        /// </summary>
        private bool IsOkVersion(string version)
        {
            if(4 <= version.Length)
            {
                int pos = version.IndexOf('.');
                int a;
                // pos < Length-1 requires at least one character after the dot; the exact
                // two-character rule is checked next.
                if(pos < version.Length-1 && int.TryParse(version.Substring(0, pos), out a))
                {
                    string b = version.Substring(pos + 1);
                    if(b.Length == 2)
                    {
                        if((('0' <= b[0] && b[0] <= '9') ||('A' <= b[0] && b[0] <= 'Z'))
                        && (('0' <= b[1] && b[1] <= '9') ||('A' <= b[1] && b[1] <= 'Z')))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tests an FM server by posting an authentication-only JSON body to its parameter-info
        /// URL. It then maps the first status in the reply header object to a result code.
        /// </summary>
        private GetInfoData TryConnectFromFMServer(string ipAddress, int port)
        {
            JsonUtil jsonUtil = new JsonUtil();
            string strURL = FMServerDataManager.Instance.GetFMServerCGIInfo("ASF900", ipAddress, port, "ifurl-paraminfo");

            InterfaceHeader intHdr = new InterfaceHeader();

            // The check key is set from the target address before CreateJsonOnlyAuth builds the
            // body, so this order must be kept.
            JsonUtil.SetCheckKey(ipAddress);
            string sysStrDataBody = jsonUtil.CreateJsonOnlyAuth();

            jsonUtil.PostJson(strURL, sysStrDataBody, intHdr, false);

            // intHdr is read only after PostJson returns; its first status value decides between
            // success and the error mapping below.
            if (intHdr.XStatus[0] != FaceMatchingConst.RES_OK)
            {
                // TryConnectが異常の場合、原因を取得して対応するエラー番号を返却

                CatalogInfoCallCgiResult getInfoRet;

                // Takes the first error code if it exists and is not null, otherwise an empty
                // string, so the comparisons below never see null.
                string errorCode = (intHdr.XErrorCode != null && intHdr.XErrorCode.Length > 0 && intHdr.XErrorCode[0] != null) ? intHdr.XErrorCode[0] : string.Empty;

                //・エラーコード（x-errorcode）　：0601
                if (errorCode.Contains("0601"))
                {
                    // A code containing "0601" returns at once. Because it is tested first, it
                    // wins over any later rule the same code might also match.
                    getInfoRet = CatalogInfoCallCgiResult.FMauthenticationDisabled;
                    return new GetInfoData(getInfoRet, null);
                }
                //・エラーコード（x-errorcode）　：0603
                if (errorCode == FaceMatchingConst.REG_FACE_CERTIFICATION_ERROS || errorCode.Contains("0603"))
                {
                    // The certificate-error constant, or any code containing "0603", maps to
                    // FMduplicatedIP. After that, the expired and name-mismatch codes are tried,
                    // and only when none of them match is the status tested for a refused HTTPS
                    // connection.
                    getInfoRet = CatalogInfoCallCgiResult.FMduplicatedIP;
                }
                else if (errorCode == FaceMatchingConst.REG_FACE_EXPIRED_DATE)
                {
                    getInfoRet = CatalogInfoCallCgiResult.FMreplace;
                }
                else if (errorCode == FaceMatchingConst.REG_FACE_NAME_MISMATCH)
                {
                    getInfoRet = CatalogInfoCallCgiResult.FMunregistered;
                }
                else if (intHdr.XStatus[0] == FaceMatchingConst.REG_FACE_HTTPS_CONNECTION_REFUSED)
                {
                    getInfoRet = CatalogInfoCallCgiResult.FMhttpsConnectionRefused;
                }
                else
                {
                    // 上記以外
                    getInfoRet = CatalogInfoCallCgiResult.OtherError;
                }

                // Every non-OK status ends here with no item attached.
                return new GetInfoData(getInfoRet, null);
            }


            // On success, the reply content is not read; a fixed item is returned with an empty
            // first field and fixed model and version values.
            GetInfoItem item = new GetInfoItem("", "ASF900", "1.00", "1.00", "ASF900");
            
            return new GetInfoData(CatalogInfoCallCgiResult.OK, item);
        }
        
        /// <summary>
        ///  CALサーバーのGet情報CGIを呼び出す
        /// </summary>
        /// <param name="conn">IPアドレス・ポート番号・ユーザー名・パスワードを含むオブジェクト</param>
        /// <returns>Get情報CGIのレスポンスデータを含むオブジェクト</returns>
        public GetInfoData GetCalServerInfo(HttpConnection conn)
        {
            APLog.PrintEx("Common", APLog.LogLevel.Information, "Start");

            GetInfoData ret = null;

            try
            {
                // Same HS mode session open and close as the recorder fetcher, followed by the CAL
                // info CGI.
                if (ConstantManager.Instance.GetAsString("HSMode") == "1")
                {
                    HsSecurityData hsSecurityData = (HsSecurityData)CgiSender.Instance.CallCgi(conn, "HsSecurity_Start_Cgi", CgiSender.GetRandomValue);
                    if (hsSecurityData.RecUID != string.Empty)
                    {
                        CgiSender.Instance.CallCgi(conn, "HsSecurity_Logout_Cgi", hsSecurityData.RecUID, CgiSender.GetRandomValue);
                    }
                }

                ret = (GetInfoData)CgiSender.Instance.CallCgi(conn, "CAL_GetInfo_Cgi", CgiSender.GetRandomValue);
            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Information, "GetInfoCgiSender.GetRecorderInfo() ★WebException ex=" + ex.Message);
                // Web failures here always become OtherError; MakeGetInfoData's finer mapping is
                // not applied.
                ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
            }
            return ret;
        }

       /// <summary>
       /// Turns a WebException into a result code using the value stored under "errcode" in its
       /// Data. Without that key, or with a null exception, the result is OtherError.
       /// </summary>
       private GetInfoData MakeGetInfoData(WebException e)
        {

            GetInfoData ret = null;
            if (e?.Data.Contains("errcode") == true)
            {
                // The stored value must be a boxed int for this cast to succeed. The codes map to
                // the same FM result values that TryConnectFromFMServer uses.
                int e_errcode = (int)e?.Data["errcode"];

                if (e_errcode == (int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate)
                {
                    ret = new GetInfoData(CatalogInfoCallCgiResult.FMduplicatedIP, null);

                }
                else if (e_errcode == (int)CgiHelper.WebExceptionErrorCode.SSLCertExpired)
                {
                    ret = new GetInfoData(CatalogInfoCallCgiResult.FMreplace, null);
                }
                else if (e_errcode == 4)
                {
                    // A code of 4 maps to FMunregistered.
                    ret = new GetInfoData(CatalogInfoCallCgiResult.FMunregistered, null);
                }
                else if (e_errcode == (int)CgiHelper.WebExceptionErrorCode.HttpsProtocolError)
                {
                    ret = new GetInfoData(CatalogInfoCallCgiResult.FMhttpsConnectionRefused, null);
                }
                else
                {
                    ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
                }
            }
            else
            {
                ret = new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
            }

            return ret;
        }

    }
}
