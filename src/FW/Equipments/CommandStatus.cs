namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// コマンドの状態
    /// </summary>
    public enum CommandStatus
    {
        /// <summary>コマンドあり (IndependEquipment が生成したコマンド)</summary>
        None = 0,
        /// <summary>コマンドあり (None と同じ値: 読み手はこの名前で利用可否を判定する)</summary>
        OK = None,
        /// <summary>コマンドあり (None と同じ値)</summary>
        Success = None,
        /// <summary>コマンドあり (None と同じ値)</summary>
        Active = None,
        /// <summary>コマンドあり (None と同じ値)</summary>
        COMMAND_OK = None,
        /// <summary>機器種別が知らないコマンド</summary>
        Unknown = 1
    }
}
