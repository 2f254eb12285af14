/*
 * Maps the ICameraZoom calls for a swivel unit onto the shared SwivelControlManager singleton:
 * Wide and Tele send zoom commands, Reset sends a zoom reset, and End sends Stop, each addressed
 * by the equipment's ConvertedHostName. Every method logs its name and then applies the same guard
 * as the pan-tilt component, requiring the licence option and MikamiType.Mikami on each call. None
 * of these methods waits after sending, unlike the pan-tilt step methods, so callers return as
 * soon as the manager call does. Within this class, only End sends Stop.
 */
using System;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ?Component钂???
    /// </summary>
    public class SwivelZoomComponent : ICameraZoom
    {
        #region private遖?

        // Hostname?
        private IndependEquipment _equipment;
        #endregion

        #region constructor
        /// <summary>
        /// ?Zoom钂?瘈?
        /// </summary>
        /// <param name="equipment">蝣澆??</param>
        public SwivelZoomComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelZoomComponent.SwivelZoomComponent()");
            // The cast throws InvalidCastException for any equipment that is not an
            // IndependEquipment; a null argument surfaces only inside a guard once the option is
            // present.
            this._equipment = (IndependEquipment)equipment;
        }
        #endregion

        #region Methods
        #region Public Methods

        /// <summary>
        /// 撠剜ommand??Wide
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Wide(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelZoomComponent.Wide()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // No pause follows, so a caller repeating Wide sets the pace of the commands
                // itself.
                SwivelControlManager.Instance.ZoomWide(this._equipment.ConvertedHostName);
            }
        }

        /// <summary>
        /// 撠剜ommand??Tele
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Tele(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelZoomComponent.Tele()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Tele mirrors Wide with the opposite zoom command and the same guard.
                SwivelControlManager.Instance.ZoomTele(this._equipment.ConvertedHostName);
            }
        }

        /// <summary>
        /// 撠剜ommand??ZoomReset
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public void  Reset(int chNo, int fourPtzNo)
        {
            // Reset is the one method here that is not virtual, so subclasses cannot override it.
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelZoomComponent.Reset()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                SwivelControlManager.Instance.ZoomReset(this._equipment.ConvertedHostName);
            }
        }

        /// <summary>
        /// 撠剜ommand??ZoomEnd
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        public virtual void End(int chNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelZoomComponent.End()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Uses the same Stop call as SwivelPanTiltComponent.End, addressed to the same
                // host; this class sends no zoom-specific stop.
                SwivelControlManager.Instance.Stop(this._equipment.ConvertedHostName);
            }
        }
        #endregion
        #endregion
    }
}
