/*
 * Handles preset-entry requests for a swivel unit. It asks the shared SwivelControlManager
 * singleton to register the given preset number for the equipment's ConvertedHostName, then wraps
 * the boolean outcome in a PresetEntryInfoCommon. The same licence-option and MikamiType.Mikami
 * guard used by the other swivel components decides whether the request is sent at all.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;


namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ?Component钂???
    /// </summary>
    public class SwivelPresetEntryComponent : ICameraPresetEntry
    {
        #region private遖?

        // Hostname?
        private IndependEquipment _equipment;
        #endregion

        #region constructor
        /// <summary>
        /// ?Component钂?瘈?
        /// </summary>
        /// <param name="equipment">蝣澆??</param>
        public SwivelPresetEntryComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPresetEntryComponent.SwivelPresetEntryComponent()");
            this._equipment = (IndependEquipment)equipment;
        }
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>
        /// 撠剜ommand??PresetEntry
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="presetNo">橣?鞊Ｚ裦?</param>
        /// <param name="fourPtzNo"></param>
        /// <param name="presetName"></param>
        public virtual object PresetEntry(int chNo, int presetNo, int fourPtzNo, string presetName)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPresetEntryComponent.PresetEntry()");
            // Created before the guard, so a result object is returned even when nothing is sent.
            // In that case its Result keeps whatever the PresetEntryInfoCommon constructor sets.
            PresetEntryInfoCommon ef = new PresetEntryInfoCommon();

            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // A true return from the manager maps to PresetEntryResult.Ok and false maps to
                // PresetEntryResult.NG; no other outcome is produced on this path.
                if (SwivelControlManager.Instance.PresetEntry(this._equipment.ConvertedHostName, presetNo))
                {
                    ef.Result = PresetEntryResult.Ok;
                }
                else
                {
                    ef.Result = PresetEntryResult.NG;
                }
            }
            // The return type is object, so callers must cast it back to PresetEntryInfoCommon to
            // read Result.
            return ef;
        }
        #endregion
        #endregion
    }
}
