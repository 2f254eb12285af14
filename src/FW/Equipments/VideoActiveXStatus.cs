namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 映像表示コントロールの動作モード
    /// </summary>
    public enum VideoActiveXStatus
    {
        /// <summary>停止中</summary>
        Stop,
        /// <summary>ライブ表示中</summary>
        Live,
        /// <summary>再生中</summary>
        Play
    }
}
