using System;

#region << Common Enum >>
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ログオン制御(切断前)
    /// </summary>
    public enum LogOnCondition
    {
        /// <summary>
        /// Forced Logon
        /// </summary>
        Force,
        /// <summary>
        /// Health Ok Logon
        /// </summary>
        HealthCheckOk
    }

    #region << 人物顔検索情報  レコーズスターテス >>
    /// <summary>
    /// 人物顔検索情報  レコーズスターテス
    /// </summary>
    public enum RecordStatus
    {
        /// <summary>記録中</summary>
        Normal,
        /// <summary>記録終了フラグ</summary>
        RecordEnd,
        /// <summary>記録完了（検索用データ未更新）</summary>
        RecordFinish
    }
    #endregion

    #region << HDD診断結果種別>>
    /// <summary>
    /// HDD診断結果種別
    /// </summary>
    public enum HDDSmartResult
    {
        /// <summary>結果OK</summary>
        OK = 0,
        /// <summary>結果LogonConErr</summary>
        ConnectionError = 1,
        /// <summary>結果Logonエラー</summary>
        LoginFailed = 2,
        /// <summary>結果ダウンロードエラー</summary>
        DownloadFailed = 3,
        /// <summary>結果, 他端末からのログオン中のため、ログオンできない</summary>
        InUseByAnotherUser = 4,
        /// <summary>結果短時間で機器から応答が無かったため、 ログオン確認不能</summary>
        Timeout = 5,
        /// <summary>結果, 物理タイマー切替後の強制ログオン(物理監査タイマ保存用)</summary>
        ForceDelete = 6
    }
    #endregion

    #region << 認証結果種別 >>
    /// <summary>
    /// 認証結果種別
    /// </summary>
    public enum PresetEntryResult
    {
        /// <summary>処理なし</summary>
        NoOperation,
        /// <summary>処理正常終了</summary>
        Ok,
        /// <summary>
        /// MSG_UserAttestationError -「MCUと認証エラー発生」
        /// ユーザ認証エラー
        /// Telnetモジュールにて表示
        /// </summary>
        UserAttestationError,
        /// <summary>処理異常</summary>
        NG,
        /// <summary>
        /// MSG_FishEyeDecodeEntryError -「魚眼カメラデコードパスワード入力にてエラー発生」は
        /// 魚眼カメラのデコードエラー
        /// Telnetモジュールにて表示
        /// </summary>
        FishEyeDecodeEntryError,
        /// <summary>SNMP認証が出来なかった場合のMCU本体パスワードの入力認証エラー</summary>
        AuthenticationErr
    }
    #endregion << 認証結果種別 >>

    #region << 魚眼デコード情報 >>
    /// <summary>
    /// BMP画像情報
    /// </summary>
    public struct BmpImageInfo
    {
        /// <summary>JPEGバイナリサイズ</summary>
        public int DataSize;
        /// <summary>画像エリア幅</summary>
        public int Width;
        /// <summary>画像エリア高さ</summary>
        public int Height;
        /// <summary>魚眼フォームモード</summary>
        public int FFMode;
        /// <summary>描画スタイル</summary>
        public int FEStyle;
        /// <summary>描画位置</summary>
        public int FEPosition;
    }
    #endregion << 魚眼デコード情報 >>
}
#endregion << Common Enum >>
