/*
 * Fetches camera capability information over CGI through one lazily created shared instance. Send
 * calls GetCapability_Cgi directly on the connection. SendForTransfer logs on to a recorder, posts
 * a masked GetCapability_Cgi request for a channel through the recorder, and then logs out. Both
 * return a CapabilityInfoItem and turn a WebException into an item whose Result is NoCommunicate.
 * A null connection throws ArgumentNullException before any CGI call.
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
    public class CapabilityCgiSender
    {
        /// <summary>CapabilityCgiSenderクラスのインスタンスです。</summary>
        private static CapabilityCgiSender _capabilityCgiSender;
        /// <summary>
        /// This is the lock object for the double-checked creation of the shared instance.
        /// </summary>
        private static object _syncRoot = new Object();

        /// <summary>
        /// CapabilityCgiSenderクラスのインスタンスを取得します。
        /// </summary>
        public static CapabilityCgiSender Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops
                // two threads that both passed the outer check from creating two instances.
                if (_capabilityCgiSender == null)
                {
                    lock (_syncRoot)
                    {
                        if (_capabilityCgiSender == null)
                        {
                            _capabilityCgiSender = new CapabilityCgiSender();
                        }
                    }
                }
                return _capabilityCgiSender;
            }
        }

        /// <summary>
        /// GetCapability_CgiのCGIメッセージを送信(要求)を行う
        /// </summary>
        /// <param name="conn">接続先情報</param>
        /// <returns>カメラ能力情報アイテム</returns>
        public Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem Send(HttpConnection conn)
        {
            APLog.Print("Common", APLog.LogLevel.Regular, "CapabilityCgiSender.Send()");
            // A default item is built first so the catch block has an object to mark
            // NoCommunicate. A successful call replaces it.
            Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem info = new Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem();

            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            try
            {
                // CallCgi's result is cast to CapabilityInfoItem, so a result of any other type
                // raises InvalidCastException, which is not caught here.
                info = (Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem)(CgiSender.Instance.CallCgi(conn,
                    "GetCapability_Cgi",
                    new string[] { CgiSender.GetRandomValue }));
            }
            catch (System.Net.WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Regular, "CapabilityManager.Send() ★WebException ex=" + ex.ToString());
                // Only WebException is caught. Any other exception reaches the caller.
                info.Result = CapabilityCgiResult.NoCommunicate;
            }
            return info;
        }

        /// <summary>
        /// GetCapability_Cgiのデータを転送するためのCGIメッセージを送信(要求)を行う
        /// </summary>
        /// <param name="conn">接続先情報</param>
        /// <param name="getCamDataCh">転送先チャンネル</param>
        /// <returns>カメラ能力情報アイテム</returns>
        public Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem SendForTransfer(HttpConnection conn, int getCamDataCh)
        {
            APLog.Print("Common", APLog.LogLevel.Regular, "CapabilityManager.SendForTransfer()");            
            Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem info = new Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem();

            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }

            try
            {
                // uid stays empty unless the recorder login succeeds.
                string uid = string.Empty;

                RecorderLogOnInfoData logOnInfo = (RecorderLogOnInfoData)(CgiSender.Instance.CallCgi(conn,
                    "iPRORec_Login_Cgi",
                    new string[] { CgiSender.GetRandomValue }));

                // If login does not succeed, nothing is posted and no logout is sent. The caller
                // gets the default item with its Result untouched.
                if (logOnInfo.LoginResult == LogOnResult.Ok)
                {
                    uid = logOnInfo.RecUID;

                    // The channel is formatted with the current culture, and the inner
                    // GetCapability_Cgi request is passed in masked form as the second parameter.
                    String[] paramCgi = { getCamDataCh.ToString(System.Globalization.CultureInfo.CurrentCulture), 
                        CgiSender.Instance.MaskCgiString("GetCapability_Cgi", new string[] { CgiSender.GetRandomValue })};

                    //カメラ能力のポスト
                    info = (Lorvolin.Bus.Asx.FW.Equipments.CapabilityInfoItem)(ControlCgiSender.Instance.PostEquipmentCgiRet(conn,
                        "iPRORec_Get_CamData_Capability_Cgi",
                        uid,
                        paramCgi,
                        false));

                    // Logout runs after the post using the same uid, and its result is ignored. If
                    // the post throws a WebException, this logout is skipped.
                    CgiSender.Instance.CallCgi(conn,
                        "iPRORec_Logout_Cgi",
                        new string[] { uid, CgiSender.GetRandomValue });
                }
            }
            catch (System.Net.WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Regular, "CapabilityManager.SendForTransfer() ★WebException ex=" + ex.Message);
                // The item keeps whatever the post returned before the failure, or the default
                // one, with Result set to NoCommunicate.
                info.Result = CapabilityCgiResult.NoCommunicate;
            }

            return info;
        }
    }
}
