namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// CGI通信の補助定義
    /// </summary>
    public static class CgiHelper
    {
        /// <summary>
        /// WebException.Data["errcode"] に入る通信エラーコード (int)
        /// </summary>
        public enum WebExceptionErrorCode
        {
            /// <summary>証明書エラー</summary>
            SSLErrorCertificate = 0x01,
            /// <summary>証明書期限切れ</summary>
            SSLCertExpired = 0x02,
            /// <summary>SSLハンドシェイクのタイムアウト</summary>
            SSLErrorTimeOut = 0x08,
            /// <summary>HTTPS接続エラー</summary>
            HttpsProtocolError = 0x10
        }
    }
}
