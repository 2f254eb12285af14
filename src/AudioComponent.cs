/*
 * Controls audio on a video display control: receiving sets mute and volume from values held on
 * the IVideoActiveX object. When the object carries a UserControl, that control is used as an
 * EvVideo; otherwise its AxHost is used as an AxWebMedia player. The sending methods do nothing
 * and report success.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>音声を出力／入力を行います。
    /// </summary>
    public class AudioComponent : IAudio, ICommand
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="equipment">対象装置</param>
        public AudioComponent(IEquipment equipment)
        {
            // The equipment argument is not stored; these methods act only on the control passed
            // to them.
            APLog.Print("Common", APLog.LogLevel.Info, "AudioComponent.AudioComponent()");
        }

        /// <summary>音声受信を開始します。
        /// </summary>
        /// <param name="activeX">音声を出力するアクティブX</param>
        /// <returns>関数成功有無</returns>
        public bool StartReceive(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "AudioComponent.StartReceive()");
            bool ret = false;
            // Methods that act on the control either return true or throw ArgumentNullException
            // for a null control, so a false result is never returned.
            if (activeX != null)
            {
                // A non-null UserControl takes precedence; the AxHost path is used only when it is
                // null.
                if (activeX.UserControl != null)
                {
                    EvVideo mv = (EvVideo)activeX.UserControl;
                    // Start and stop both copy MuteLevel, so the caller sets the desired mute
                    // state on activeX before calling.
                    mv.Mute = activeX.MuteLevel;
                }
                else
                {
                    AxWEBMEDIALib.AxWebMedia am = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    am.Mute = activeX.MuteLevel;
                }
                ret = true;
            }
            else
            {
                throw new System.ArgumentNullException("activeX");
            }
            return ret;
        }

        /// <summary>音声受信を終了します。
        /// </summary>
        /// <param name="activeX">音声を出力するアクティブX</param>
        /// <returns>関数成功有無</returns>
        public bool StopReceive(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "AudioComponent.StopReceive()");
            bool ret = false;
            if (activeX != null)
            {
                if (activeX.UserControl != null)
                {
                    EvVideo mv = (EvVideo)activeX.UserControl;
                    // Same handling as StartReceive: the mute state comes entirely from
                    // activeX.MuteLevel.
                    mv.Mute = activeX.MuteLevel;
                }
                else
                {
                    AxWEBMEDIALib.AxWebMedia am = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    am.Mute = activeX.MuteLevel;
                }
                ret = true;
            }
            else
            {
                throw new System.ArgumentNullException("activeX");
            }
            return ret;
        }

        /// <summary>音声送信を開始します。
        /// </summary>
        /// <param name="activeX">送信音声を入力するアクティブX</param>
        /// <returns>関数成功有無</returns>
        public bool StartSend(IVideoActiveX activeX)
        {
            // Sending audio needs no action here and always reports success.
            return true;
        }

        /// <summary>音声送信を終了します。
        /// </summary>
        /// <param name="activeX">送信音声を入力するアクティブX</param>
        /// <returns>関数成功有無</returns>
        public bool StopSend(IVideoActiveX activeX)
        {
            // Also a no-op that always succeeds.
            return true;
        }

        /// <summary>音声レベルを変更します。
        /// </summary>
        /// <param name="activeX">送信音声を入力するアクティブX</param>
        /// <returns>関数成功有無</returns>
        public bool AdjustedVolume(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "AudioComponent.AdjustedVolume()");
            bool ret = false;
            if (activeX != null)
            {
                if (activeX.UserControl != null)
                {
                    EvVideo mv = (EvVideo)activeX.UserControl;
                    // The volume is taken from activeX.VolumeLevel; EvVideo receives it through
                    // VolumeLevel, and AxWebMedia through Volume.
                    mv.VolumeLevel = activeX.VolumeLevel;
                }
                else
                {
                    AxWEBMEDIALib.AxWebMedia am = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    am.Volume = activeX.VolumeLevel;
                }
                ret = true;
            }
            else
            {
                throw new System.ArgumentNullException("activeX");
            }
            return ret;
        }
    }
}
