using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// Capability取得結果
    /// </summary>
    public enum CapabilityCgiResult
    {
        /// <summary>成功</summary>
        Success,
        /// <summary>応答の形式が不正</summary>
        CapabilityFaild,
        /// <summary>カメラCGI失敗 (200以外)</summary>
        Failure,
        /// <summary>通信不可</summary>
        NoCommunicate
    }

    /// <summary>
    /// カメラ能力情報 (Capability CGI の key=value)
    /// </summary>
    public class CapabilityInfoItem
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CapabilityInfoItem()
        {
            this.Result = CapabilityCgiResult.Failure;
            this.ConvertedData = new Dictionary<string, string>();
        }

        /// <summary>取得結果</summary>
        public CapabilityCgiResult Result { get; set; }

        /// <summary>key → value</summary>
        public Dictionary<string, string> ConvertedData { get; set; }

        /// <summary>応答そのもの</summary>
        public string Data { get; set; }
    }
}
