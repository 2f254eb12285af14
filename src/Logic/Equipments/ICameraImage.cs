using System.Drawing;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラ画像 (スナップショット) 取得コマンド
    /// </summary>
    public interface ICameraImage : ICommand
    {
        /// <summary>カメラ画像を取得する (取得できなければ null)</summary>
        Bitmap GetCameraImage(HttpConnection connection, int ch, bool privacyGuard, int recCh);
    }
}
