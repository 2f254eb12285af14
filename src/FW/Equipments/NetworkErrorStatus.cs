namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// ネットワーク障害通知の状態
    /// </summary>
    public enum NetworkErrorStatus
    {
        /// <summary>通知なし</summary>
        NONE,
        /// <summary>復旧</summary>
        SUCC,
        /// <summary>障害</summary>
        FAIL
    }
}
