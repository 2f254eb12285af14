namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// SDカードのスロット
    /// </summary>
    public enum SDSLOT
    {
        /// <summary>スロット指定なし</summary>
        SD_NONE = 0,
        /// <summary>SD1</summary>
        SD1 = 1,
        /// <summary>SD2</summary>
        SD2 = 2
    }

    /// <summary>
    /// SD録画ダウンロードの指定 (1件の検索結果)
    /// </summary>
    public class SDDownloadInfo
    {
        /// <summary>スロット (SDSLOT の値)</summary>
        public int sdslot { get; set; }

        /// <summary>録画種別 ("0":通常録画、それ以外:アラーム録画)</summary>
        public string type { get; set; }

        /// <summary>録画日時 (カメラのファイルID検索に渡す)</summary>
        public string sDate { get; set; }
    }
}
