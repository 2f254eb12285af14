namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 旋回台 (ミカミ) の種別
    /// </summary>
    public enum MikamiType
    {
        /// <summary>旋回台なし</summary>
        None,
        /// <summary>ミカミ旋回台</summary>
        Mikami
    }
}
