/*
 * Adapts the ICameraPanTilt calls for a swivel unit by forwarding pan, tilt, stop and screen-point
 * requests to the shared SwivelControlManager singleton, addressed by the equipment's
 * ConvertedHostName. Each acting method first logs its own name, then checks two conditions on
 * every call: the licence option list must hold the required option function, and the equipment's
 * Mikami value must be MikamiType.Mikami. If either check fails, the call ends after the log line
 * and nothing is sent. The step methods send one direction command and then block the caller for
 * 500 ms, while Start sends its coordinates and returns at once. Within this class, only End,
 * PtPadEnd and ScreenPt send Stop.
 */
using System;
using System.Threading;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ?터Component钂???
    /// </summary>
    public class SwivelPanTiltComponent : ICameraPanTilt
    {
        #region private遖?

        // Hostname?
        private IndependEquipment _equipment;
        #endregion

        #region constructor
        /// <summary>
        /// ?터Component钂?瘈?
        /// </summary>
        /// <param name="equipment">蝣澆??</param>
        public SwivelPanTiltComponent(IEquipment equipment)
        {
            // Logs construction at DEBUG level under the "Common" category, the same way each
            // public method below logs its own name before doing anything else.
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.SwivelPanTiltComponent()");
            // The cast throws InvalidCastException when the equipment is not an IndependEquipment.
            // A null argument is stored as null and fails only later, inside a method's guard, and
            // only once the licence option is present, because && stops before _equipment is read
            // when the option is absent.
            this._equipment = (IndependEquipment)equipment;
        }
        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// 撠剜ommand??PanTiltStart??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="coordinatesX">?摰R璇?</param>
        /// <param name="coordinatesY">?摰R璅?</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Start(int chNo, int coordinatesX, int coordinatesY, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.Start()");
            // Both conditions are evaluated afresh on each call rather than cached at
            // construction. The option list is tested first, so with the option absent the
            // equipment field is never dereferenced.
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics)
                 && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Coordinates pass through unchanged, and no wait or Stop follows. For example,
                // Start(1, 120, 80, 0) sends StartPanTilt(host, 120, 80) and returns immediately,
                // leaving End or PtPadEnd to send the Stop.
                SwivelControlManager.Instance.StartPanTilt(this._equipment.ConvertedHostName, coordinatesX, coordinatesY);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltDown??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Down(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.Down()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics)
                 && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Sends one downward command; this method sends no Stop itself.
                SwivelControlManager.Instance.PanTiltDown(this._equipment.ConvertedHostName);
                // Blocks the calling thread for 500 ms after the command, so the caller cannot
                // return sooner and back-to-back step calls made on one thread are spaced at least
                // that far apart. Every direction method below repeats this command-then-sleep
                // pattern, so changing the delay here alone makes Down behave differently from the
                // rest.
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltLeft??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Left(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.Left()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                 && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Same single command followed by a 500 ms block as in Down, sent as the left
                // step.
                SwivelControlManager.Instance.PanTiltLeft(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltLeftDown??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void LeftDown(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.LeftDown()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Diagonal steps are single manager calls of their own, not a left call followed
                // by a down call, so one diagonal costs one 500 ms wait rather than two.
                SwivelControlManager.Instance.PanTiltLeftDown(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltRightDown??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void RightDown(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.RightDown()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Right-down step, using the same guard, single command and 500 ms block as the
                // other diagonals.
                SwivelControlManager.Instance.PanTiltRightDown(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltRight??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Right(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.Right()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Right step, paired with Left, and following the same pattern.
                SwivelControlManager.Instance.PanTiltRight(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// 撠剜ommand??PanTiltUp??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void Up(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.Up()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Upward step, the counterpart of Down, with the same 500 ms block afterwards.
                SwivelControlManager.Instance.PanTiltUp(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }
        
        /// <summary>
        /// 撠剜ommand??PanTiltLeftUp??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void LeftUp(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.LeftUp()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Left-up diagonal, again one manager call followed by one 500 ms wait.
                SwivelControlManager.Instance.PanTiltLeftUp(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }
        
        /// <summary>
        /// 撠剜ommand??PanTiltRightUp??PanTiltStep??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="fourPtzNo"></param>
        public virtual void RightUp(int chNo, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.RightUp()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Right-up diagonal, the last of the eight step methods that share this shape.
                SwivelControlManager.Instance.PanTiltRightUp(this._equipment.ConvertedHostName);
                Thread.Sleep(500);
            }
        }
                
        /// <summary>
        /// 撠剜ommand??PanTiltEnd
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        public virtual void End(int chNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.End()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Sends Stop with no wait, so End returns as soon as the manager call does.
                SwivelControlManager.Instance.Stop(this._equipment.ConvertedHostName);
            }
        }

        /// <summary>
        /// Unlike End, PtPadEnd is not virtual, so a subclass cannot override it, yet it runs the
        /// same guard and sends the same Stop.
        /// </summary>
        public void PtPadEnd(int chNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.PtPadEnd()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                SwivelControlManager.Instance.Stop(this._equipment.ConvertedHostName);
            }
        }

        public void DragAndZoom(int chNo, int sx, int sy, int ex, int ey)
        {
        }

        /// <summary>
        /// 撠剜ommand??ScreenPT
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="coordinatesX">?摰R璇?</param>
        /// <param name="coordinatesY">?摰R璅?</param>
        /// <param name="coordinatesX_org">?撠剜command摰R璇?</param>
        /// <param name="coordinatesY_org">?撠剜command摰R璅?</param>
        /// <param name="fourPtzNo"></param>
        public void ScreenPt(int chNo, int coordinatesX, int coordinatesY, int coordinatesX_org, int coordinatesY_org, int fourPtzNo)
        {
            APLog.Print("Common", APLog.LogLevel.DEBUG, "SwivelPanTiltComponent.ScreenPt()");
            if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.MikamiMechatrolics) 
                  && this._equipment.Mikami == MikamiType.Mikami)
            {
                // Only coordinatesX and coordinatesY are sent: with 300 and 200 this issues
                // StartPanTilt(host, 300, 200).
                SwivelControlManager.Instance.StartPanTilt(this._equipment.ConvertedHostName, coordinatesX, coordinatesY);
                // The Stop below follows the start 500 ms later, and the caller stays blocked for
                // that whole interval.
                Thread.Sleep(500);
                // Ends the move inside the same call, so ScreenPt leaves no pending Stop for End
                // to send.
                SwivelControlManager.Instance.Stop(this._equipment.ConvertedHostName);
            }
        }

        #region ASR500PanTilt??

        /// <summary>
        /// ASR500PanTilt??????
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        public virtual void Asr500PanTiltStandby(int chNo)
        {
        }

        /// <summary>
        /// ASR500PanTilt??????
        /// </summary>
        public virtual void Asr500PanTiltStandbyEnd()
        {
        }

        /// <summary>
        /// ASR500PanTilt?嚙瑕?贝粥??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="pan">PAN</param>
        /// <param name="tilt">TILT</param>
        /// <param name="zoom">ZOOM</param>
        /// <param name="direct">PAN?剔衣蝞∠?</param>
        /// <param name="fourPtzNo"></param>
        public virtual void ASR500DirectStart(int chNo, int pan, int tilt, int zoom, string direct, int fourPtzNo)
        {
        }
        #endregion
        #region ASR-500PLUS queue
        /// <summary>
        /// 憿舐内??謚?prest?貉?
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="presetNo">橣?鞊Ｚ裦?</param>
        /// <param name="presetName">橣?鞊Ｖ?</param>
        public virtual void ASR500PresetRegRequest(uint chNo, int presetNo, string presetName)
        {
        }

        /// <summary>
        /// ?折?substance??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="presetNo">橣?鞊Ｚ裦?</param>
        public virtual void ASR500PresetSetRequest(uint chNo, uint presetNo)
        {
        }

        /// <summary>
        /// ?折?substance??
        /// </summary>
        /// <param name="chNo">?胯ㄐ??o</param>
        /// <param name="presetNo">橣?鞊Ｚ裦?</param>
        public virtual void ASR500PresetDelRequest(uint chNo, uint presetNo)
        {
        }
        #endregion
        /// <summary>
        /// ASR500PLUS 鋡急€剜姂?鞎??
        /// </summary>
        /// <returns>?且? = true,?斗? = false</returns>
        public virtual bool Asr500PanTiltOpenCheck()
        {
            // Returns false on every call, whatever the licence option or equipment state.
            return false;
        }
        #endregion
        #endregion
    }
}
