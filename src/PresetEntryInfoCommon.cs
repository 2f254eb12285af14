/*
 * Holds the outcome of one preset registration as a single PresetEntryResult value. A new instance
 * and one reset through PresetEntryInfoDataClear both hold NG, so the result reads as failed until
 * code such as PresetEntryRetAnalyzer sets another value.
 */
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// プリセット登録結果
    /// </summary>
    public class PresetEntryInfoCommon
    {
        #region メンバ変数の宣言
        /// <summary>
        /// プリセット登録結果
        /// </summary>
        private PresetEntryResult _presetEntryResult;
        #endregion

        #region プロパティの宣言
        /// <summary>
        /// プリセット登録結果を取得/設定を行う
        /// </summary>
        public PresetEntryResult Result
        {
            get { return _presetEntryResult; }
            set { _presetEntryResult = value; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PresetEntryInfoCommon()
        {
            _presetEntryResult = PresetEntryResult.NG;
        }
        #endregion

        #region PresetEntryInfoDataClear()
        /// <summary>
        /// 登録結果をクリアする
        /// </summary>
        public void PresetEntryInfoDataClear()
        {
            // Clearing goes back to NG, the same state as a new instance, not to a neutral value.
            _presetEntryResult = PresetEntryResult.NG;
        }
        #endregion
    }
}
