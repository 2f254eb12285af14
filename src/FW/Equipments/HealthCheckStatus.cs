namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// ヘルスチェック結果 (names of the same result share a value: SUCCESS = OK, NET_ERR = NetworkError)
    /// </summary>
    public enum HealthCheckStatus
    {
        /// <summary>未実施</summary>
        NONE = 0,
        /// <summary>正常</summary>
        SUCCESS = 1,
        /// <summary>正常</summary>
        OK = SUCCESS,
        /// <summary>ネットワーク異常</summary>
        NET_ERR = 2,
        /// <summary>ネットワーク異常</summary>
        NetworkError = NET_ERR,
        /// <summary>証明書なし</summary>
        CERTIFICATE_ERR = 3,
        /// <summary>証明書期限切れ</summary>
        CERTIFICATE_ERR_EXPIRED_DATE = 4,
        /// <summary>証明書名不一致</summary>
        CERTIFICATE_ERR_NAME_MISMATCH = 5,
        /// <summary>証明書の有効期限が近い</summary>
        CERTIFICATE_ERR_UNTIL_EXPIRATION_DATE = 6,
        /// <summary>HTTPS接続エラー</summary>
        HTTPS_CONNECTION_REFUSED = 7,
        /// <summary>POS更新エラー</summary>
        POS_UPDATE_ERROR = 8
    }
}
