namespace Lorvolin.Bus.Asx.Logic.AsDB
{
    /// <summary>
    /// ログオン画面のエラー表示区分 (ADAccess.GetLDAPUser の返却値区分)
    /// </summary>
    public enum ErrorMsgFlag
    {
        /// <summary>認証できない (ディレクトリサービス未使用、認証失敗、未登録)</summary>
        ERR_MSG0 = 0,
        /// <summary>ディレクトリサーバーに接続できない</summary>
        ERR_MSG1 = 1,
        /// <summary>認証できた</summary>
        ERR_MSG2 = 2
    }
}
