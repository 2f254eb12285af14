using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのプリセット登録コマンド
    /// </summary>
    public interface ICameraPresetEntry : ICommand
    {
        /// <summary>プリセットを登録する (結果は PresetEntryInfoCommon)</summary>
        object PresetEntry(int chNo, int presetNo, int fourPtzNo, string presetName);
    }
}
