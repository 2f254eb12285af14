namespace Lorvolin.Bus.Asx.FW.Equipments
{
    // 魚眼カメラの情報 (EvVideo は魚眼に対応せず、常に null を返す)

    /// <summary>魚眼プリセット情報</summary>
    public class PresetInfo
    {
    }

    /// <summary>魚眼PTZ情報</summary>
    public class PtzInfo
    {
    }

    /// <summary>魚眼パノラマ情報</summary>
    public class PanoramaInfo
    {
    }
}
