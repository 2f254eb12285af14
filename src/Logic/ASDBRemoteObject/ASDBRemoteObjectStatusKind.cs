namespace Lorvolin.Bus.Asx.Logic.ASDBRemoteObject
{
    /// <summary>
    /// ASDBサーバー呼び出しの結果
    /// </summary>
    public enum ASDBRemoteObjectStatusKind
    {
        /// <summary>成功 (呼び出し側は 0 とも比べる)</summary>
        Succeeded = 0,
        /// <summary>失敗 (サーバーに届かない、またはサーバーで失敗)</summary>
        Failed = 1
    }
}
