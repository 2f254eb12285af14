using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// リセットコマンド (アラーム解除、エラーリセット)
    /// </summary>
    public interface IReset : ICommand
    {
        /// <summary>リセットする</summary>
        void Reset();
    }
}
