namespace Lorvolin.Bus.Asx.FW
{
    /// <summary>
    /// システムエラーログの種別 (Default はログ不要)
    /// </summary>
    public enum SystemErrorLog
    {
        /// <summary>ログ不要</summary>
        Default = 0,
        /// <summary>証明書エラー</summary>
        CertificateError = 1,
        /// <summary>証明書期限切れ</summary>
        SSLCertExpired = 2,
        /// <summary>SSL接続タイムアウト</summary>
        SSLErrorTimeOut = 3,
        /// <summary>HTTPS接続エラー</summary>
        HttpsProtocolError = 4
    }
}
