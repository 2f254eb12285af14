namespace Lorvolin.Bus.Asx.FW.Equipments
{
    // 表示設定の型 (EvVideo は値を保持するだけで、値の名前は使われていない)

    /// <summary>エリアレイアウト</summary>
    public enum AreaLayoutType
    {
    }

    /// <summary>サイズ比率</summary>
    public enum SizeRateType
    {
    }

    /// <summary>エリア区切り</summary>
    public enum AreaQuoridorType
    {
    }
}
