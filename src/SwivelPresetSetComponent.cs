/*
 * Forwards preset-set requests for a swivel unit to the shared SwivelControlManager singleton,
 * addressed by the equipment's ConvertedHostName. A request is sent only when the licence option
 * list holds the required option function and the equipment's Mikami value is MikamiType.Mikami;
 * otherwise the call just logs.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;


namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ?折???型漥?
    /// </summary>
    public class SwivelPresetSetComponent : ICameraPresetSet
    {
        #region private遖?

        // Hostname?
        private IndependEquipment _equipment;
        #endregion

        #region constructor
        /// <summary>
        /// ?折??瘈?
        /// </summary>
        /// <param name="equipment">蝣澆??</param>
        public SwivelPresetSetComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPresetSetComponent.SwivelPresetSetComponent()");
            // Throws InvalidCastException at construction if the equipment is not an
            // IndependEquipment.
            this._equipment = (IndependEquipment)equipment;
        }
        #endregion
        #region Methods
        #region Public Methods

        /// <summary>
        /// 撠剜ommand??PresetSet
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="presetNo">橣?鞊Ｚ裦?</param>
        /// <param name="fourPtzNo"></param>
        public virtual void PresetSet(int chNo, int presetNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPresetSetComponent.PresetSet()");

            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Only presetNo reaches the manager. PresetSet returns void, so callers get no
                // indication of whether the preset was applied.
                SwivelControlManager.Instance.PresetSet(this._equipment.ConvertedHostName, presetNo);
            }
        }
        #endregion
        #endregion
    }
}
