namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 機器情報取得 (GetInfo) の結果
    /// </summary>
    public class GetInfoData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="result">取得結果</param>
        /// <param name="item">機器情報 (取得できなかった場合は null)</param>
        public GetInfoData(CatalogInfoCallCgiResult result, GetInfoItem item)
        {
            this.Result = result;
            this.Item = item;
        }

        /// <summary>取得結果</summary>
        public CatalogInfoCallCgiResult Result { get; private set; }

        /// <summary>機器情報</summary>
        public GetInfoItem Item { get; private set; }
    }
}
