namespace ASM970.control.GUI.FMPanel.FaceMatching
{
    /// <summary>
    /// 顔照合サーバーとのインターフェース定数 (x-status の値, 通信エラー時に JsonUtil が入れる値)
    /// </summary>
    public static class FaceMatchingConst
    {
        /// <summary>x-status: 正常</summary>
        public const string RES_OK = "OK";

        /// <summary>x-status: HTTPS接続拒否 (応答なし)</summary>
        public const string REG_FACE_HTTPS_CONNECTION_REFUSED = "HTTPS_CONNECTION_REFUSED";

        /// <summary>x-errorcode: 証明書エラー</summary>
        public const string REG_FACE_CERTIFICATION_ERROS = "CERTIFICATION_ERROR";

        /// <summary>x-errorcode: 証明書期限切れ</summary>
        public const string REG_FACE_EXPIRED_DATE = "EXPIRED_DATE";

        /// <summary>x-errorcode: 証明書名不一致</summary>
        public const string REG_FACE_NAME_MISMATCH = "NAME_MISMATCH";
    }
}
