/*
 * Pushes audio settings and send start/stop commands to the video control wrapped by the
 * IVideoActiveX passed to each call. The receive and volume methods choose a target on each call.
 * When the wrapper's UserControl is set, it is cast to EvVideo; otherwise its AxHost is cast to
 * AxWEBMEDIALib.AxWebMedia. The wrapper's VolumeLevel and MuteLevel are then copied onto that
 * target. The send methods skip that choice and always drive the AxWebMedia. The class keeps no
 * fields, so every value comes from the argument; each method either returns true or throws, and a
 * null argument raises ArgumentNullException.
 */
using System;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// RoyalカメラのActive-X音声機能を実装したクラス
    /// </summary>
    public class CameraAudioComponent : IAudio, ICommand
    {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CameraAudioComponent(IEquipment equipment)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.CameraAudioComponent()");
        }

        #region IAudio メンバ

        /// <summary>
        /// 受信を開始する
        /// </summary>
        /// <param name="activeX">Active-X</param>
        /// <returns></returns>
        public bool StartReceive(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.StartReceive()");

            // The bool result carries no failure information, since every path below either sets
            // it to true or throws.
            bool retValue;
            if (activeX != null)
            {
                // UserControl wins over AxHost, so when both are set only the EvVideo receives the
                // values.
                if (activeX.UserControl != null)
                {
                    // This is a direct cast, so a UserControl of any other type throws
                    // InvalidCastException before anything is changed.
                    EvVideo obj = (EvVideo)activeX.UserControl;
                    obj.VolumeLevel = activeX.VolumeLevel;
                    obj.Mute = activeX.MuteLevel;
                }
                else
                {
                    // Casting a null AxHost gives null, so when both UserControl and AxHost are
                    // null the Volume assignment throws NullReferenceException.
                    AxWEBMEDIALib.AxWebMedia webMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    webMedia.Volume = activeX.VolumeLevel;
                    webMedia.Mute = activeX.MuteLevel;
                }
                retValue = true;
            }
            else
            {
                throw new ArgumentNullException("activeX");
            }
            return retValue;
        }

        /// <summary>
        /// 受信を停止する
        /// </summary>
        /// <param name="activeX">Active-X</param>
        /// <returns></returns>
        public bool StopReceive(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.StopReceive()");

            bool retValue;
            if (activeX != null)
            {
                if (activeX.UserControl != null)
                {
                    EvVideo obj = (EvVideo)activeX.UserControl;
                    // Mute is copied from MuteLevel rather than forced on, so the audio is
                    // silenced only if the wrapper's MuteLevel already says so; volume is left as
                    // it is.
                    obj.Mute = activeX.MuteLevel;
                }
                else
                {
                    AxWEBMEDIALib.AxWebMedia webMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    webMedia.Mute = activeX.MuteLevel;
                }

                retValue = true;
            }
            else
            {
                throw new ArgumentNullException("activeX");
            }
            return retValue;
        }

        /// <summary>
        /// 送信を開始する
        /// </summary>
        /// <param name="activeX">Active-X</param>
        /// <returns></returns>
        public bool StartSend(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.StartSend()");

            bool retValue;
            if (activeX != null)
            {
                // There is no UserControl branch here, so sending always goes through AxHost. A
                // wrapper holding only an EvVideo gets a null from the cast and a
                // NullReferenceException on the next line.
                AxWEBMEDIALib.AxWebMedia webMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                // StopSend runs first, so calling StartSend while a send is running restarts it.
                webMedia.StopSend();
                webMedia.StartSend();
                retValue = true;
            }
            else
            {
                throw new ArgumentNullException("activeX");
            }
            return retValue;
        }

        /// <summary>
        /// 送信を終了する
        /// </summary>
        /// <param name="activeX">Active-X</param>
        /// <returns></returns>
        public bool StopSend(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.StopSend()");

            bool retValue;
            if (activeX != null)
            {
                AxWEBMEDIALib.AxWebMedia webMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                webMedia.StopSend();
                retValue = true;
            }
            else
            {
                throw new ArgumentNullException("activeX");
            }
            return retValue;
        }

        /// <summary>
        /// 音量を調整する
        /// </summary>
        /// <param name="activeX">Active-X</param>
        /// <returns></returns>
        public bool AdjustedVolume(IVideoActiveX activeX)
        {
            APLog.Print("Common", APLog.LogLevel.Info, "CameraAudioComponent.AdjustedVolume()");

            bool retValue;
            if (activeX != null)
            {
                if (activeX.UserControl != null)
                {
                    EvVideo obj = (EvVideo)activeX.UserControl;
                    // Only the volume is written here; the mute state is not touched.
                    obj.VolumeLevel = activeX.VolumeLevel;
                }
                else
                {
                    AxWEBMEDIALib.AxWebMedia webMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;
                    webMedia.Volume = activeX.VolumeLevel;
                }

                retValue = true;
            }
            else
            {
                throw new ArgumentNullException("activeX");
            }
            return retValue;
        }

        #endregion
    }
}
