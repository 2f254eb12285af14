namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// CGI呼び出し結果 (several names of one result are used by the callers; they share a value)
    /// </summary>
    public enum CatalogInfoCallCgiResult
    {
        /// <summary>成功 (Ok / OK / Succeeded / Success are the same result)</summary>
        Success = 0,
        /// <summary>成功</summary>
        Succeeded = Success,
        /// <summary>成功</summary>
        Ok = Success,
        /// <summary>成功</summary>
        OK = Success,
        /// <summary>内容確認済み (CatalogInfoGetInfoCgiRetAnalyzerRecoder: reply parsed and valid)</summary>
        Check,
        /// <summary>その他のエラー</summary>
        OtherError,
        /// <summary>エラー</summary>
        Err,
        /// <summary>NG</summary>
        NG,
        /// <summary>サーバーエラー</summary>
        ServerError,
        /// <summary>サーバータイムアウト</summary>
        ServerTimeout,
        /// <summary>不明なエラー</summary>
        NgUnknownError,
        /// <summary>不正な応答</summary>
        NgInvalidResponse,
        /// <summary>アカウント不一致 (401, credentials rejected)</summary>
        AuthorityAccountMismatch,
        /// <summary>認証エラー (401 without credentials rejected)</summary>
        Nomal404Error,
        /// <summary>未認証 (401)</summary>
        NonAuthentication,
        /// <summary>403</summary>
        Forbidden,
        /// <summary>アクセス拒否 (403)</summary>
        AccessDenied,
        /// <summary>404</summary>
        Unknown404Error,
        /// <summary>404</summary>
        NotFound,
        /// <summary>FMサーバー: 認証無効</summary>
        FMauthenticationDisabled,
        /// <summary>FMサーバー: IP重複 / 証明書エラー</summary>
        FMduplicatedIP,
        /// <summary>FMサーバー: 要交換 (証明書期限切れ)</summary>
        FMreplace,
        /// <summary>FMサーバー: 未登録 (証明書名不一致)</summary>
        FMunregistered,
        /// <summary>FMサーバー: HTTPS接続拒否</summary>
        FMhttpsConnectionRefused
    }
}
