/*
 * Read-only record pairing a command's status with the command object created for it.
 */
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// コマンド情報 (状態、コマンド部品、結果)
    /// </summary>
    public class CommandInfo
    {
        private readonly CommandStatus _commandStatus;
        private readonly ICommand _command;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="commandStatus">コマンドの状態</param>
        /// <param name="command">コマンド部品 (不明なコマンドは null)</param>
        /// <param name="result">結果 (保持しない)</param>
        public CommandInfo(CommandStatus commandStatus, ICommand command, object result)
        {
            // Only the status and the command are stored, and both fields are readonly, so an
            // instance cannot change after construction.
            this._commandStatus = commandStatus;
            this._command = command;
        }

        /// <summary>コマンドの状態</summary>
        public CommandStatus CommandStatus
        {
            get { return this._commandStatus; }
        }

        /// <summary>コマンド部品</summary>
        public ICommand Command
        {
            get { return this._command; }
        }
    }
}
