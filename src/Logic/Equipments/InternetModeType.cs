namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// インターネットモード (equipment type keys "InternetModeTypeN", "DefaultInternetModeType")
    /// </summary>
    public enum InternetModeType
    {
        /// <summary>オフ</summary>
        Off = 0,
        /// <summary>オン (HTTP配信)</summary>
        On = 1
    }
}
