using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのプリセット移動コマンド
    /// </summary>
    public interface ICameraPresetSet : ICommand
    {
        /// <summary>プリセット位置へ移動する</summary>
        void PresetSet(int chNo, int presetNo, int fourPtzNo);
    }
}
