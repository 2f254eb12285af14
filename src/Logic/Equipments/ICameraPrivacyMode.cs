using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのプライバシーモードコマンド
    /// </summary>
    public interface ICameraPrivacyMode : ICommand
    {
        /// <summary>プライバシーモードを切り替える (action 0:OFF 1:ON)</summary>
        void CameraPrivacyMode(int chNo, string action);
    }
}
