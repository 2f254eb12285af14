using System;
using System.Security;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// CGIの接続先 (ホスト, ポート, プロキシ, 認証情報, SSL)
    /// </summary>
    public class HttpConnection
    {
        /// <summary>
        /// 認証方式
        /// </summary>
        public enum AuthenticationType
        {
            /// <summary>BASIC認証</summary>
            basic = 0,
            /// <summary>DIGEST認証</summary>
            digest = 1,
            /// <summary>認証なし</summary>
            none = 2
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="hostName">ホスト名またはIPアドレス</param>
        /// <param name="port">ポート</param>
        /// <param name="proxyName">プロキシ名</param>
        /// <param name="proxyPort">プロキシポート</param>
        /// <param name="proxySetting">プロキシを使う</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        /// <param name="ssl">HTTPSで接続する</param>
        /// <param name="authentication">認証方式</param>
        /// <param name="keepAlive">接続を維持する</param>
        public HttpConnection(string hostName, int port, string proxyName, int proxyPort, bool proxySetting,
            string userName, SecureString password, bool ssl, AuthenticationType authentication, bool keepAlive)
        {
            this.HostName = hostName;
            this.Port = port;
            this.ProxyName = proxyName;
            this.ProxyPort = proxyPort;
            this.ProxySetting = proxySetting;
            this.UserName = userName;
            this.Password = password;
            this.Ssl = ssl;
            this.Authentication = authentication;
            this.KeepAlive = keepAlive;
        }

        /// <summary>ホスト名</summary>
        public string HostName { get; private set; }

        /// <summary>ポート</summary>
        public int Port { get; private set; }

        /// <summary>プロキシ名</summary>
        public string ProxyName { get; private set; }

        /// <summary>プロキシポート</summary>
        public int ProxyPort { get; private set; }

        /// <summary>プロキシを使う</summary>
        public bool ProxySetting { get; private set; }

        /// <summary>ユーザー名</summary>
        public string UserName { get; private set; }

        /// <summary>パスワード</summary>
        public SecureString Password { get; private set; }

        /// <summary>HTTPS</summary>
        public bool Ssl { get; private set; }

        /// <summary>認証方式</summary>
        public AuthenticationType Authentication { get; private set; }

        /// <summary>接続を維持する</summary>
        public bool KeepAlive { get; private set; }

        /// <summary>
        /// 機器の証明書の有効期限 (HTTPSの通信で期限が近い (定数 "CertificateExpirationNoticeDays" 日以内) ときだけ値を持つ)
        /// </summary>
        public DateTime? UntilCertificateExpirationDate { get; internal set; }
    }
}
