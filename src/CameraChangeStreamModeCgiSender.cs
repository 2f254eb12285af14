/*
 * Sends one stream-mode CGI request to a camera, choosing among sixteen CGI names by priority
 * mode, compression format and stream. It builds an HttpConnection from the host, port, proxy,
 * credentials, SSL flag and authentication type. It then fills a parameter array whose length and
 * content depend on priority, passes both to CgiSender.Instance.CallCgi and casts the returned
 * object to bool. Priority 0 selects the Mode0 names and any other value selects the Mode1 names;
 * H.264 and MICROCODE share the H264 names. Unsupported formats or streams throw ArgumentException
 * to the caller, while a WebException is logged and becomes false.
 */
using System;
using Lorvolin.Bus.Asx.FW.CgiLib;
using System.Security;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CGI送信クラス
    /// </summary>
    public static class CameraChangeStreamModeCgiSender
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
        /// <param name="streamType">ビデオストリーム種別 ストリーム種別1=1,ストリーム種別2=2</param>
        /// <param name="proxyName">プロキシサーバ名</param>
        /// <param name="proxyPort">プロキシポート番号</param>
        /// <param name="proxySetting">プロキシ設定</param>
        /// <param name="priority">帯域/フレームレート優先 0＝帯域優先/ 1＝フレームレート優先 </param>
        /// <param name="bandwidth">目標ビットレート  (帯域/フレームレートが帯域優先の場合)[指定なしの場合は初期値となります]</param>
        /// <param name="resolution">画像サイズ  (帯域/フレームレートが帯域優先の場合)[指定なしの場合は初期値となります]</param>
        /// <param name="quality">画像品質  (帯域/フレームレートが帯域優先の場合)[指定なしの場合は初期値となります]</param>
        /// <param name="framerate">フレームレート(fps) (帯域/フレームレートがフレームレート優先の場合)[指定なしの場合は初期値となります]</param>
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
                                   , int priority
                                   , int bandwidth
                                   , int resolution
                                   , string quality
                                   , double framerate
                                   , bool ssl
                                   , HttpConnection.AuthenticationType authentication)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraChangeStreamModeCgiSender.SendCgi()");

            // 戻り値を初期化
            bool retValue = true;

            // Only WebException is caught. The ArgumentException thrown below reaches the caller
            // unchanged, as does a NullReferenceException or InvalidCastException if CallCgi
            // returns null or a non-bool.
            try
            {
                //HTTPコネクション(認証・パスワードが共通であれば,この部分は使いまわしても良い)
                HttpConnection httpConnection = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

                //送信パラメーター生成
                int count = 6; // 帯域/フレームレート フレームレート優先の場合
                // Bandwidth priority (0) needs five slots: priority, bandwidth, resolution,
                // quality and the random value. Every other priority gets six, leaving room for
                // the frame rate at index 4.
                if (priority == 0)
                {
                    count = 5;// 帯域/フレームレート 帯域優先の場合
                }
                // With priority 0, bandwidth 1024, resolution 2 and quality "5", the array becomes
                // "0", "1024", "2", "5" and the random value. With priority 1 and framerate 15 it
                // becomes "1", "1024", "2", "5", "15" and the random value. Bandwidth, resolution
                // and quality are sent in both modes.
                string[] parameters = new string[count];
                parameters[0] = priority.ToString();
                parameters[1] = bandwidth.ToString();
                parameters[2] = resolution.ToString();
                parameters[3] = quality;
                // Only priority 1 fills index 4, so a priority such as 2 gets a six-slot array
                // with null at index 4 and still uses the Mode1 names. double.ToString follows the
                // current culture, so a rate of 7.5 can be written with a comma under some
                // cultures. The random value always lands in the last slot, at index 4 or 5.
                if (priority == 1)
                {
                    // 帯域/フレームレート フレームレート優先の場合
                    parameters[4] = framerate.ToString();
                }
                // last時
                parameters[count - 1] = CgiSender.GetRandomValue;

                // 帯域/フレームレートがtrue帯域優先の場合
                if (priority == 0)
                {
                    // カメラ映像(圧縮方式) がMPEG-4 場合
                    if (cameraImageFormat == CompressType.CompressType_MPEG4)
                    {
                        // Stream 1 uses the plain name and streams 2 to 4 add _2, _3 or _4; for
                        // example, StreamTypeVideoStream2 here calls ChangeStreamMode0_Cgi_Mpeg_2.
                        switch (streamType)
                        {
                            case StreamType.StreamTypeVideoStream1:
                                // ビデオストリーム種別 が(ch1)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_Mpeg", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream2:
                                // ビデオストリーム種別 が(ch2)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_Mpeg_2", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream3:
                                // ビデオストリーム種別 が(ch3)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_Mpeg_3", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream4:
                                // ビデオストリーム種別 が(ch4)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_Mpeg_4", parameters);
                                break;
                            default:
                                // This is raised inside the try but is not a WebException, so a
                                // stream outside 1 to 4 surfaces as an exception, not as a false
                                // result.
                                throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
                        }
                    }
                    // カメラ映像(圧縮方式) がH264またはMICROCODEの場合
                    else if (cameraImageFormat == CompressType.CompressType_H264
                             || cameraImageFormat == CompressType.CompressType_MICROCODE)
                    {
                        // MICROCODE is sent to the same H264 names, so MICROCODE with
                        // StreamTypeVideoStream4 calls ChangeStreamMode0_Cgi_H264_4.
                        switch (streamType)
                        {
                            case StreamType.StreamTypeVideoStream1:
                                // ビデオストリーム種別 が(ch1)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_H264", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream2:
                                // ビデオストリーム種別 が(ch2)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_H264_2", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream3:
                                // ビデオストリーム種別 が(ch3)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_H264_3", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream4:
                                // ビデオストリーム種別 が(ch4)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode0_Cgi_H264_4", parameters);
                                break;
                            default:
                                // This is also reached for MICROCODE with an unsupported stream,
                                // since MICROCODE shares this switch.
                                throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
                        }
                    }
                    else
                    {
                        // 予期しない入力値が来た場合、エラーにする
                        throw new ArgumentException("カメラ圧縮方式がMPEG-4,H264以外", "cameraImageFormat");
                    }
                }
                else
                {
                    // 帯域/フレームレートがfalse(エラーでもtrueでも)フレームレートた場合
                    // カメラ映像(圧縮方式) がMPEG-4 場合
                    if (cameraImageFormat == CompressType.CompressType_MPEG4)
                    {
                        // This branch is reached for every priority other than 0, so the Mode1
                        // names are used with the six-slot array; MPEG-4 with
                        // StreamTypeVideoStream3 calls ChangeStreamMode1_Cgi_Mpeg_3.
                        switch (streamType)
                        {
                            case StreamType.StreamTypeVideoStream1:
                                // ビデオストリーム種別 が(ch1)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_Mpeg", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream2:
                                // ビデオストリーム種別 が(ch2)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_Mpeg_2", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream3:
                                // ビデオストリーム種別 が(ch3)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_Mpeg_3", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream4:
                                // ビデオストリーム種別 が(ch4)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_Mpeg_4", parameters);
                                break;
                            default:
                                throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
                        }
                    }
                    // カメラ映像(圧縮方式) がH264またはMICROCODEの場合
                    else if (cameraImageFormat == CompressType.CompressType_H264
                             || cameraImageFormat == CompressType.CompressType_MICROCODE)
                    {
                        // As in the bandwidth branch, H.264 and MICROCODE share names; H.264 with
                        // StreamTypeVideoStream1 calls ChangeStreamMode1_Cgi_H264.
                        switch (streamType)
                        {
                            case StreamType.StreamTypeVideoStream1:
                                // ビデオストリーム種別 が(ch1)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_H264", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream2:
                                // ビデオストリーム種別 が(ch2)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_H264_2", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream3:
                                // ビデオストリーム種別 が(ch3)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_H264_3", parameters);
                                break;
                            case StreamType.StreamTypeVideoStream4:
                                // ビデオストリーム種別 が(ch4)
                                // モード変更CGIを呼出
                                retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeStreamMode1_Cgi_H264_4", parameters);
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

            }
            catch (WebException ex)
            {
                // The exception message is logged at Info level and then dropped, leaving the
                // caller with only false.
                APLog.Print("Common", APLog.LogLevel.Info, "CameraChangeStreamModeCgiSender.SendCgi() ★WebException ex=" + ex.Message);
                retValue = false;
            }

            // The starting true is never returned unchanged, since each path assigns the CGI
            // result, sets false in the catch, or throws.
            return retValue;
        }
        #endregion
    }
}
