namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 録画機ログオン結果
    /// </summary>
    public enum LogOnResult
    {
        /// <summary>ログオン成功</summary>
        Ok,
        /// <summary>ログオン失敗</summary>
        NG
    }
}
