/*
 * Sends one CGI request to a camera, choosing the CGI name from the compression format and the
 * video stream. It builds an HttpConnection from the host, port, proxy, credentials, SSL flag and
 * authentication type. It then builds a fixed two-item parameter array, passes both to
 * CgiSender.Instance.CallCgi and casts the returned object to bool. Only MPEG-4 and H.264 with
 * streams 1 to 4 are accepted; anything else throws ArgumentException to the caller. A
 * WebException during the call is logged and turned into a false result.
 */
using System;
using Lorvolin.Bus.Asx.FW.CgiLib;
using System.Security;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// Holds no fields; each call creates its own HttpConnection.
    /// </summary>
    public static class CameraAutoStartCgiSender
    {
        #region Method
        /// <summary>
        /// カメラCGI送信
        /// </summary>
        /// <param name="hostName">IPアドレス,ホスト名</param>
        /// <param name="httpPort">HTTPポート番号</param>
        /// <param name="userName">ユーザ名(ログインユーザーが入力する)</param>
        /// <param name="password">パスワード(ログインユーザーが入力する)</param>
        /// <param name="cameraImageFormat">カメラ映像(圧縮方式) JPEG=0,MPEG=1,MPEG-4=2,H.264=3</param>
        /// <param name="streamType">ビデオストリーム種別(mpeg-4の場合に使用する)</param>
        /// <param name="proxyName">プロキシサーバ名</param>
        /// <param name="proxyPort">プロキシポート番号</param>
        /// <param name="proxySetting">プロキシ設定</param>
        /// <param name="authentication">BASIC認証,DIGEST認証の指定</param>
        public static bool SendCgi(string hostName
                                   , int httpPort
                                   , string userName
                                   , SecureString password
                                   , CompressType cameraImageFormat
                                   , StreamType streamType
                                   , string proxyName
                                   , int proxyPort
                                   , bool proxySetting
                                   , bool ssl
                                   , HttpConnection.AuthenticationType authentication)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAutoStartCgiSender.SendCgi()");

            // 戻り値を初期化
            bool retValue = true;

            // Only WebException is caught. The ArgumentException thrown below passes straight to
            // the caller, as does a NullReferenceException or InvalidCastException if CallCgi
            // returns null or a non-bool.
            try
            {
                //HTTPコネクション(認証・パスワードが共通であれば,この部分は使いまわしても良い)
                HttpConnection httpConnection = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

                //送信パラメーター生成
                string[] parameters = new string[]
                {
                    "1",				//有効/無効
					CgiSender.GetRandomValue,	//ランダム値
				};

                // カメラ映像(圧縮方式) がMPEG-4 場合
                if (cameraImageFormat == CompressType.CompressType_MPEG4)
                {
                    // Stream 1 uses the plain name and streams 2 to 4 append _2, _3 or _4; for
                    // example, MPEG-4 with StreamTypeVideoStream3 calls SetAutoStart_Cgi_Mpeg_3.
                    // The same two-item array, "1" followed by the random value, goes to every
                    // name.
                    switch (streamType)
                    {
                        case StreamType.StreamTypeVideoStream1:
                            // ビデオストリーム種別 が MPEG-4 (ch1)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_Mpeg", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream2:
                            // ビデオストリーム種別 が MPEG-4 (ch2)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_Mpeg_2", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream3:
                            // ビデオストリーム種別 が MPEG-4 (ch3)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_Mpeg_3", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream4:
                            // ビデオストリーム種別 が MPEG-4 (ch4)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_Mpeg_4", parameters);
                            break;
                        default:
                            // This is thrown inside the try but is not a WebException, so any
                            // stream value outside 1 to 4 reaches the caller as an exception
                            // rather than as a false result.
                            throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
                    }
                }
                else if (cameraImageFormat == CompressType.CompressType_H264)
                {
                    // カメラ映像(圧縮方式) が H.264 場合
                    switch (streamType)
                    {
                        // Follows the same stream suffix pattern as the MPEG-4 branch, using the
                        // _H264 names; StreamTypeVideoStream1 calls SetAutoStart_Cgi_H264.
                        case StreamType.StreamTypeVideoStream1:
                            // ビデオストリーム種別 が H.264 (ch1)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_H264", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream2:
                            // ビデオストリーム種別 が H.264 (ch2)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_H264_2", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream3:
                            // ビデオストリーム種別 が H.264 (ch3)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_H264_3", parameters);
                            break;
                        case StreamType.StreamTypeVideoStream4:
                            // ビデオストリーム種別 が H.264 (ch4)
                            // 自動配信開始CGIを呼出
                            retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "SetAutoStart_Cgi_H264_4", parameters);
                            break;
                        default:
                            throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
                    }
                }
                else
                {
                    // 予期しない入力値が来た場合、エラーにする
                    throw new ArgumentException("カメラ圧縮方式がMPEG-4,H264以外", "cameraImageFormat");
                }
            }
            catch (WebException ex)
            {
                // The exception is swallowed after its message is logged at Info level, so the
                // caller sees only false.
                APLog.Print("Common", APLog.LogLevel.Info, "CameraAutoStartCgiSender.SendCgi() ★WebException ex=" + ex.Message);
                retValue = false;
            }

            // The initial true is never returned as is, because every path either assigns the CGI
            // result, throws, or sets false in the catch.
            return retValue;
        }
        #endregion
    }

}
