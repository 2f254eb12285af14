namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// ライセンスキー管理
    /// </summary>
    public class LicenceKeyManage
    {
        /// <summary>
        /// オプション機能
        /// </summary>
        public enum OptionFunction
        {
            /// <summary>旋回台制御</summary>
            MikamiMechatrolics,
            /// <summary>映像解析</summary>
            VIDEO_ANALYSIS
        }
    }
}
