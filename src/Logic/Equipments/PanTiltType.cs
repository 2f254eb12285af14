namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// パン・チルトの種別 (equipment type keys "DefaultPanTiltType")
    /// </summary>
    public enum PanTiltType
    {
        /// <summary>なし</summary>
        None = 0,
        /// <summary>パン・チルト</summary>
        PanTilt = 1,
        /// <summary>旋回台</summary>
        Swivel = 2
    }
}
