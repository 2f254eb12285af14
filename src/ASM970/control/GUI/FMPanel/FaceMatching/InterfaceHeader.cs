namespace ASM970.control.GUI.FMPanel.FaceMatching
{
    /// <summary>
    /// 顔照合サーバーの応答ヘッダ (x-status, x-errorcode)
    /// </summary>
    public class InterfaceHeader
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InterfaceHeader()
        {
            // These defaults match what PostJson writes for missing headers: one empty x-status,
            // no x-errorcode.
            this.XStatus = new string[] { string.Empty };
            this.XErrorCode = new string[0];
        }

        /// <summary>x-status の値</summary>
        public string[] XStatus { get; set; }

        /// <summary>x-errorcode の値</summary>
        public string[] XErrorCode { get; set; }
    }
}
