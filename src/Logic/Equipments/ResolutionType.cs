namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 解像度 (equipment type keys "ResolutionTypeN", "DefaultResolutionType")
    /// </summary>
    public enum ResolutionType
    {
        /// <summary>QVGA 320x240</summary>
        QVGA = 0,
        /// <summary>VGA 640x480</summary>
        VGA = 1,
        /// <summary>1280x960</summary>
        SXVGA = 2,
        /// <summary>1280x720</summary>
        HD = 3,
        /// <summary>1920x1080</summary>
        FullHD = 4
    }
}
