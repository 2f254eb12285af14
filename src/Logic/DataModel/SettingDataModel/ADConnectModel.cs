using System;

namespace Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel
{
    /// <summary>
    /// ディレクトリサービス (Active Directory) 接続設定
    /// </summary>
    [Serializable]
    public class ADConnectModel
    {
        /// <summary>ディレクトリサービスを使用する</summary>
        public bool DirectroryServiceFlag { get; set; }

        /// <summary>ディレクトリサーバーのIPアドレス</summary>
        public string IPAddress { get; set; }

        /// <summary>ディレクトリサーバーのポート</summary>
        public string Port { get; set; }

        /// <summary>ベースDN</summary>
        public string BaseDN { get; set; }
    }
}
