namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 機器 (IndependEquipment の「IEquipment メンバ」)
    /// </summary>
    public interface IEquipment
    {
        /// <summary>機器のロード</summary>
        void Load(int id, EquipmentType equipmentType, string version);

        /// <summary>機器のロード (接続情報つき)</summary>
        void Load(int id, EquipmentType equipmentType, string version, string connection);

        /// <summary>機器のロード (子IFつき)</summary>
        void Load(int id, EquipmentType equipmentType, string version, string childType, int childId);

        /// <summary>ログオン成功後の処理</summary>
        void AfterLogOn(int allFrameRate);

        /// <summary>コマンド情報取得</summary>
        CommandInfo QueryCommand(string name, IQueryParameter queryParameter);

        /// <summary>コマンド情報存在チェック</summary>
        bool IsQueryCommand(string name, IQueryParameter queryParameter);

        /// <summary>機器の情報を取得する</summary>
        string GetInfo(string name, object additionalInfo);

        /// <summary>ホスト名、プロキシ名をIPアドレスに変換する</summary>
        bool ConvertHostNameToIpAddress();
    }
}
