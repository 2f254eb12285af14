namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// コマンドの戻り値 (操作ウィンドウ): 0 以上は正常、負の値は異常
    /// </summary>
    public static class ReturnValueOfCommand
    {
        /// <summary>正常終了</summary>
        public const int NORMAL = 0;
        /// <summary>正常終了 (ダイアログ表示なし; NORMAL と同じ意味)</summary>
        public const int NORMAL_CODE_DIALOG_OFF = 0;
        /// <summary>正常終了 (ダイアログ表示なし、ブラウザ選択可: マルチブラウザ)</summary>
        public const int NORMAL_CODE_DIALOG_OFF_CHOICE = 1;
        /// <summary>正常終了 (ダイアログ表示あり: Edge の IE モード設定を追加した)</summary>
        public const int NORMAL_CODE_DIALOG_ON = 2;

        /// <summary>Edge がインストールされていない</summary>
        public const int ERR_BROWSER_NON_EDGE = -1;
        /// <summary>Chrome がインストールされていない</summary>
        public const int ERR_BROWSER_NON_CHROME = -2;
        /// <summary>Firefox がインストールされていない</summary>
        public const int ERR_BROWSER_NON_FIREFOX = -3;
        /// <summary>Enterprise Mode のレジストリ設定に失敗</summary>
        public const int ERR_REGISTRY_SETTING = -4;
        /// <summary>Enterprise Mode サイトリスト (XML) の設定に失敗</summary>
        public const int ERR_EMXML_SETTING = -5;
        /// <summary>ブラウザのパスが無い (起動できない)</summary>
        public const int ERR_BROWSER_NON_PATH = -6;
        /// <summary>ブラウザのプロセスが破棄された</summary>
        public const int ERR_BROWSER_DISPOSE = -7;
        /// <summary>既定のブラウザが旧 Edge</summary>
        public const int ERR_BROWSER_EDGE = -8;
        /// <summary>ブラウザのファイルが無い</summary>
        public const int ERR_BROWSER_NON_FILE = -9;
        /// <summary>ブラウザの起動操作が無効</summary>
        public const int ERR_BROWSER_OPERATION = -10;
        /// <summary>その他の異常</summary>
        public const int ERR_OTHER = -99;
    }
}
