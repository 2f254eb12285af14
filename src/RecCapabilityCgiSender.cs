/*
 * Fetches camera recording capability information over CGI through one lazily created shared
 * instance. Send calls GetRecCapability_Cgi directly on the connection. SendForTransfer logs on to
 * a recorder, posts a masked GetRecCapability_Cgi request for a channel through the recorder, and
 * then logs out. Both return a RecCapabilityInfoItem and turn a WebException into an item whose
 * Result is NoCommunicate. A null connection throws ArgumentNullException before any CGI call is
 * made.
 */
#region Using Directives
using System;

using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;

#endregion

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CGI送受信を行うクラスです。
    /// </summary>
    public class RecCapabilityCgiSender
    {
        /// <summary>RecCapabilityCgiSenderクラスのインスタンスです。</summary>
        private static RecCapabilityCgiSender _recCapabilityCgiSender;
        /// <summary>
        /// This is the lock object that guards the one-time creation of the shared instance.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// RecCapabilityCgiSenderクラスのインスタンスを取得します。
        /// </summary>
        public static RecCapabilityCgiSender Instance
        {
            get
            {
                // The first check avoids locking after creation. The second check, inside the
                // lock, keeps two racing threads from each constructing an instance.
                if (_recCapabilityCgiSender == null)
                {
                    lock (_syncRoot)
                    {
                        if (_recCapabilityCgiSender == null)
                        {
                            _recCapabilityCgiSender = new RecCapabilityCgiSender();
                        }
                    }
                }
                return _recCapabilityCgiSender;
            }
        }

        /// <summary>
        /// GetRecCapability_CgiのCGIメッセージを送信(要求)を行う
        /// </summary>
        /// <param name="conn">接続先情報</param>
        /// <returns>カメラ録画能力情報アイテム</returns>
        public Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem Send(HttpConnection conn)
        {
            APLog.PrintEx("Common", APLog.LogLevel.Regular, String.Empty);
            // The item is created before the call so a communication failure can still return an
            // object with Result set. On success it is replaced.
            Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem info = new Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem();

            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            try
            {
                // The returned object is cast to RecCapabilityInfoItem. A different type would
                // raise InvalidCastException, which this method does not catch.
                info = (Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem)(CgiSender.Instance.CallCgi(conn,
                    "GetRecCapability_Cgi",
                    new string[] { CgiSender.GetRandomValue }));
            }
            catch (System.Net.WebException ex)
            {
                APLog.PrintEx("Common", APLog.LogLevel.Regular, "★WebException ex=" + ex.ToString());
                // Only WebException is turned into NoCommunicate. Other exceptions propagate.
                info.Result = RecCapabilityCgiResult.NoCommunicate;
            }
            return info;
        }

        /// <summary>
        /// GetRecCapability_Cgiのデータを転送するためのCGIメッセージを送信(要求)を行う
        /// </summary>
        /// <param name="conn">接続先情報</param>
        /// <param name="getCamDataCh">転送先チャンネル</param>
        /// <returns>カメラ録画能力情報アイテム</returns>
        public Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem SendForTransfer(HttpConnection conn, int getCamDataCh)
        {
            APLog.PrintEx("Common", APLog.LogLevel.Regular, String.Empty);
            Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem info = new Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem();

            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            try
            {
                // The recorder UID stays empty unless login succeeds.
                string uid = String.Empty;

                RecorderLogOnInfoData logOnInfo = (RecorderLogOnInfoData)(CgiSender.Instance.CallCgi(conn,
                    "iPRORec_Login_Cgi",
                    new string[] { CgiSender.GetRandomValue }));

                // On a failed login nothing is posted or logged out, and the default item is
                // returned unchanged.
                if (logOnInfo.LoginResult == LogOnResult.Ok)
                {
                    uid = logOnInfo.RecUID;
                    
                    // The channel number is formatted with the current culture. The masked inner
                    // GetRecCapability_Cgi request goes in as the second parameter.
                    String[] paramCgi = { getCamDataCh.ToString(System.Globalization.CultureInfo.CurrentCulture),
                        CgiSender.Instance.MaskCgiString("GetRecCapability_Cgi", new string[] { CgiSender.GetRandomValue })};

                    //カメラ録画能力のポスト
                    info = (Lorvolin.Bus.Asx.FW.Equipments.RecCapabilityInfoItem)(ControlCgiSender.Instance.PostEquipmentCgiRet(conn,
                        "iPRORec_Get_CamData_RecCapability_Cgi",
                        uid,
                        paramCgi,
                        false));

                    // Logout uses the UID from login, and its return value is ignored. A
                    // WebException from the post skips it.
                    CgiSender.Instance.CallCgi(conn,
                        "iPRORec_Logout_Cgi",
                        new string[] { uid, CgiSender.GetRandomValue });
                }
            }
            catch (System.Net.WebException ex)
            {
                APLog.PrintEx("Common", APLog.LogLevel.Regular, "★WebException ex=" + ex.Message);
                // Result is set to NoCommunicate on whichever item was held when the failure
                // happened.
                info.Result = RecCapabilityCgiResult.NoCommunicate;
            }

            return info;
        }
    }
}
