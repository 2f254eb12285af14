namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 機器情報 (MAC, 製品名, バージョン, 機能 ...)
    /// </summary>
    public class GetInfoItem
    {
        /// <summary>
        /// コンストラクタ (製品名のみのサーバー)
        /// </summary>
        public GetInfoItem(string macAddress, string name, string version, string version2, string productNameAlt)
            : this(macAddress, name, version, version2, false, productNameAlt, 0, new string[0], 0, new string[0], 0)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="macAddress">MACアドレス</param>
        /// <param name="name">製品名 (NAME)</param>
        /// <param name="version">バージョン</param>
        /// <param name="version2">バージョン (表示用) (保持しない)</param>
        /// <param name="imageConversionSetting">画像変換設定 (魚眼4ストリーム, クロップ, マルチセンサー) (保持しない)</param>
        /// <param name="productNameAlt">代替製品名 (PRODUCT_NAME_ALT) (保持しない)</param>
        /// <param name="freeLicenseFlag">AI Privacy Guard がフリーライセンスで動いているか (1) (保持しない)</param>
        /// <param name="functionKeys">ONの機能キー (FUNCTION*)</param>
        /// <param name="browser">視聴方法 (0 ビューア, 1 ブラウザ, 2 SIP)</param>
        /// <param name="extApps">拡張アプリ (EXTAPP*) (保持しない)</param>
        /// <param name="maxFps">最大表示フレームレート</param>
        public GetInfoItem(string macAddress, string name, string version, string version2, bool imageConversionSetting,
            string productNameAlt, int freeLicenseFlag, string[] functionKeys, int browser, string[] extApps, int maxFps)
        {
            this.MacAddress = macAddress;
            this.Name = name;
            this.Version = version;
            this.FunctionKeys = functionKeys;
            this.Browser = browser;
            this.MaxFps = maxFps;
        }

        /// <summary>MACアドレス</summary>
        public string MacAddress { get; private set; }

        /// <summary>製品名</summary>
        public string Name { get; private set; }

        /// <summary>バージョン</summary>
        public string Version { get; private set; }

        /// <summary>ONの機能キー</summary>
        public string[] FunctionKeys { get; private set; }

        /// <summary>視聴方法 (0 ビューア, 1 ブラウザ, 2 SIP)</summary>
        public int Browser { get; private set; }

        /// <summary>最大表示フレームレート</summary>
        public int MaxFps { get; private set; }
    }
}
