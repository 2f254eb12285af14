using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのズームコマンド
    /// </summary>
    public interface ICameraZoom : ICommand
    {
        /// <summary>ワイド側へズームする</summary>
        void Wide(int chNo, int fourPtzNo);

        /// <summary>テレ側へズームする</summary>
        void Tele(int chNo, int fourPtzNo);

        /// <summary>ズームを戻す</summary>
        void Reset(int chNo, int fourPtzNo);

        /// <summary>ズームを止める</summary>
        void End(int chNo);
    }
}
