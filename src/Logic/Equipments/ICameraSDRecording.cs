using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのSD録画コマンド
    /// </summary>
    public interface ICameraSDRecording : ICommand
    {
        /// <summary>SD録画を切り替える (action 0:OFF 1:ON)</summary>
        void CameraSDRecording(int chNo, string action);
    }
}
