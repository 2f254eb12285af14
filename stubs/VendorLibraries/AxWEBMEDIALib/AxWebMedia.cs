// Stands in for AxWEBMEDIALib.AxWebMedia, the Windows Forms wrapper (AxHost) of the camera's WebMedia ActiveX: it shows
// the camera's picture, plays and sends its audio (talk-back), and hands out the picture shown with its frame time.
// This stand-in needs no COM: it never creates the ActiveX (CreateHandle does nothing, so it works on Mono, where
// AxHost cannot host one); its pictures are frames drawn at the control's size (or the size asked for) with the
// frame time, the clock's current frame; it keeps volume, mute and the talk-back state.
using System;
using System.Drawing;
using System.Windows.Forms;
using VendorLibraries;

namespace AxWEBMEDIALib
{
    /// <summary>
    /// WebMedia ActiveX wrapper.
    /// </summary>
    public class AxWebMedia : AxHost
    {
        private const long FrameTicks = 100 * TimeSpan.TicksPerMillisecond;

        public AxWebMedia()
            : base("7e2f9a64-1c3b-4d5e-9f80-a1b2c3d4e5f6")
        {
        }

        /// <summary>Volume 0-100.</summary>
        public int Volume { get; set; }

        /// <summary>Mute: 0 sound on, otherwise muted.</summary>
        public int Mute { get; set; }

        /// <summary>True while the PC's microphone sound is sent to the camera.</summary>
        public bool Sending { get; private set; }

        /// <summary>Starts sending the PC's sound to the camera.</summary>
        public void StartSend()
        {
            this.Sending = true;
        }

        /// <summary>Stops sending.</summary>
        public void StopSend()
        {
            this.Sending = false;
        }

        /// <summary>The picture shown, with its frame time (UTC) and time mode (1 in summer time).</summary>
        public Image GetImageData(out string frameDate, out int timeMode)
        {
            // This stub draws a frame without any ActiveX being created. A generated AxHost
            // wrapper instead throws AxHost.InvalidActiveXStateException when its ActiveX has not
            // been created.
            return this.Frame(this.ClientSize, "WebMedia", out frameDate, out timeMode);
        }

        /// <summary>The decoded picture, with its frame time (UTC) and time mode.</summary>
        public Image GetDecodeImageData(out string frameDate, out int timeMode)
        {
            return this.Frame(this.ClientSize, "WebMedia decode", out frameDate, out timeMode);
        }

        /// <summary>The decoded fish-eye picture at the size asked for, with its frame time (UTC) and time mode.</summary>
        public Image GetFishEyeDecodeImageData(out string frameDate, out int timeMode, int width, int height)
        {
            return this.Frame(new Size(width, height), "WebMedia fish-eye", out frameDate, out timeMode);
        }

        /// <summary>The decoded picture with visibility enhancement, with its frame time (UTC) and time mode.</summary>
        public Image GetDecodeImageData2(ref string frameDate, ref int timeMode)
        {
            return this.Frame(this.ClientSize, "WebMedia enhanced", out frameDate, out timeMode);
        }

        /// <summary>No ActiveX is created (no COM here).</summary>
        protected override void CreateHandle()
        {
        }

        private Image Frame(Size size, string source, out string frameDate, out int timeMode)
        {
            frameDate = "";
            timeMode = 0;
            if (size.Width <= 0 || size.Height <= 0)
            {
                return null;
            }
            long ticks = DateTime.UtcNow.Ticks;
            DateTime frame = new DateTime(ticks - ticks % FrameTicks, DateTimeKind.Utc);
            frameDate = FrameDrawing.Format(frame);
            timeMode = TimeZoneInfo.Local.IsDaylightSavingTime(frame) ? 1 : 0;
            return FrameDrawing.Draw(size, source, frame, null);
        }
    }
}
