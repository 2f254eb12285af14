using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 印刷コマンド (表示画像と日時の取得)
    /// </summary>
    public interface IPrint : ICommand
    {
        /// <summary>現状日時・表示画像取得</summary>
        VideoImage GetImageData(IVideoActiveX activeX, int playState);
    }
}
