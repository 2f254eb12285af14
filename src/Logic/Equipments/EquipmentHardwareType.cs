/*
 * Names the kinds of hardware a device can be, with values counted from Recorder as 0.
 */
namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 機器のハードウェア種類 (GetInfoCgiSender)
    /// </summary>
    public enum EquipmentHardwareType
    {
        Recorder,
        Encoder,
        Camera,
        Decoder,
        FMServer,
        NetworkMic,
        POS
    }
}
