using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SSL関連情報取得の結果
    /// </summary>
    public class GetSecureInfoData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetSecureInfoData(CatalogInfoCallCgiResult result, GetSecureInfoItem item)
        {
            this.Result = result;
            this.Item = item;
        }

        /// <summary>取得結果</summary>
        public CatalogInfoCallCgiResult Result { get; private set; }

        /// <summary>SSL関連情報</summary>
        public GetSecureInfoItem Item { get; private set; }
    }

    /// <summary>
    /// SSL関連情報 (レコーダ-PC間SSL, HTTPSポート, ライセンス数, チャンネル毎のHTTPS/暗号化状態)
    /// </summary>
    public class GetSecureInfoItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetSecureInfoItem()
        {
            this.HttpsStatusList = new List<int>();
            this.EncStatusList = new List<int>();
        }

        /// <summary>レコーダ-PC間SSL</summary>
        public int SecConnection { get; set; }

        /// <summary>SSLポート番号</summary>
        public int SecHttpsPort { get; set; }

        /// <summary>利用可能ライセンス数</summary>
        public int TotalLicenses { get; set; }

        /// <summary>設定済みライセンス数</summary>
        public int SettedLicenses { get; set; }

        /// <summary>チャンネル毎のHTTPS状態 (index = ch - 1)</summary>
        public List<int> HttpsStatusList { get; private set; }

        /// <summary>チャンネル毎の暗号化状態 (index = ch - 1)</summary>
        public List<int> EncStatusList { get; private set; }
    }
}
