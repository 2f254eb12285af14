using Lorvolin.Bus.Asx.FW.CgiLib;
using System.Security;
using Lorvolin.Bus.Asx.FW.APLogLib;
using System.Net;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CGI送信クラス
    /// </summary>
    public static class CameraChangeJpegModeCgiSender
    {
        #region Method
        /// <summary>
        /// カメラCGI送信
        /// </summary>
        /// <param name="hostName">IPアドレス,ホスト名</param>
        /// <param name="httpPort">HTTPポート番号</param>
        /// <param name="userName">ユーザ名(ログインユーザーが入力する)</param>
        /// <param name="password">パスワード(ログインユーザーが入力する)</param>
        /// <param name="proxyName">プロキシサーバ名</param>
        /// <param name="proxyPort">プロキシポート番号</param>
        /// <param name="proxySetting">プロキシ設定</param>
        /// <param name="quality">JPEG画像品質:固定レートモードの場合 JPEG画像品質を指定します。(通常画質の場合は 1から 15の値、高画質の場合は 1から 5の値)[指定なしの場合は初期値となります]</param>
        /// <param name="ch">JPEG画像品質:画質調整CGIを発行するCHを指定します。(1から 4)[指定なしの場合はCH1に対して実行]</param>
        /// <param name="authentication">BASIC認証,DIGEST認証の指定</param>
        /// <remarks>
        /// <para>
        /// CGI（ChangeJpegQuality_Cgi）のパラメータ
        /// 1.JPEG画像品質:固定
        ///   固定レートモードの場合 JPEG画像品質を指定します。(通常画質の場合は 1から 15の値、高画質の場合は 1から 5の値)[指定なしの場合は初期値となります] 
        ///   quality	最小:1 最大:15		
        /// </para>
        /// <para>
        /// CGI（ChangeJpegQualityCh2_Cgi）のパラメータ
        /// 2.JPEG画像品質:固定
        ///   固定レートモードの場合 JPEG画像品質を指定します。(通常画質の場合は 1から 15の値、高画質の場合は 1から 5の値)[指定なしの場合は初期値となります] 
        ///   quality	最小:1 最大:15		
        /// </para>
        /// <para>
        /// CGI（ChangeJpegQualityCh3_Cgi）のパラメータ
        /// 3.JPEG画像品質:固定
        ///   固定レートモードの場合 JPEG画像品質を指定します。(通常画質の場合は 1から 15の値、高画質の場合は 1から 5の値)[指定なしの場合は初期値となります] 
        ///   quality	最小:1 最大:15		
        /// </para>
        /// <para>
        /// CGI（ChangeJpegQualityCh4_Cgi）のパラメータ
        /// 4.JPEG画像品質:固定
        ///   固定レートモードの場合 JPEG画像品質を指定します。(通常画質の場合は 1から 15の値、高画質の場合は 1から 5の値)[指定なしの場合は初期値となります] 
        ///   quality	最小:1 最大:15		
        /// </para>
        /// </remarks>
        public static bool SendCgi(string hostName
                                   , int httpPort
                                   , string userName
                                   , SecureString password
                                   , string proxyName
                                   , int proxyPort
                                   , bool proxySetting
                                   , int quality
                                   , int ch
                                   , bool ssl
                                   , HttpConnection.AuthenticationType authentication)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraChangeJpegModeCgiSender.SendCgi()");

            // 戻り値を初期化
            bool retValue = true;

            // Only WebException becomes false. Any other exception from the connection or from
            // CallCgi reaches the caller.
            try
            {
                //HTTPコネクション(認証・パスワードが共通であれば,この部分は使いまわしても良い)
                HttpConnection httpConnection = new HttpConnection(hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

                //送信パラメーター生成
                int nums = 2;
                // The array has two slots: quality first, then the random value, which always goes
                // last. Example: quality 10 gives {"10", random}.
                string[] parameters = new string[nums];
                // quality is sent as given. The 1 to 15 (or 1 to 5) range described above is not
                // checked here.
                parameters[0] = quality.ToString();
                parameters[nums - 1] = CgiSender.GetRandomValue;

                // A ch of 1 to 4 picks the per-channel CGI. Any other value, including 0 or a
                // negative number, falls back to the channel 1 CGI.
                switch (ch)
                {
                    case 1:
                        // ChangeJpegQuality_Cgi
                        retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeJpegQuality_Cgi", parameters);
                        break;
                    case 2:
                        // ChangeJpegQualityCh2_Cgi
                        retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeJpegQualityCh2_Cgi", parameters);
                        break;
                    case 3:
                        // ChangeJpegQualityCh3_Cgi
                        retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeJpegQualityCh3_Cgi", parameters);
                        break;
                    case 4:
                        // ChangeJpegQualityCh4_Cgi
                        retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeJpegQualityCh4_Cgi", parameters);
                        break;
                    default:
                        retValue = (bool)CgiSender.Instance.CallCgi(httpConnection, "ChangeJpegQuality_Cgi", parameters);
                        break;
                }

            }
            catch (WebException ex)
            {
                APLog.Print("Common", APLog.LogLevel.Info, "CameraChangeJpegModeCgiSender.SendCgi() ★WebException ex=" + ex.Message);
                retValue = false;
            }

            return retValue;
        }
        #endregion

    }
}
