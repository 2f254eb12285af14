using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 手動アラームコマンド
    /// </summary>
    public interface IManualAlarm : ICommand
    {
        /// <summary>手動アラームを発報する</summary>
        void Send(int ch);
    }
}
