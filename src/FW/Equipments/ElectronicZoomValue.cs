namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 電子ズーム率
    /// </summary>
    public enum ElectronicZoomValue
    {
        /// <summary>等倍</summary>
        Normal,
        /// <summary>1.5倍</summary>
        At50,
        /// <summary>2倍</summary>
        At100
    }
}
