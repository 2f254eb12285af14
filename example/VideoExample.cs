/*
 * Hosts an EvVideo control in a shown Form and starts live view from an in-process device server
 * on its own port. It then takes an Audio command from the equipment type and applies the
 * control's VolumeLevel and MuteLevel through StartReceive and StopReceive, printing the decoder's
 * Volume and Mute after each step. Next it takes a snapshot with its frame time and stops live
 * view. The device server is stopped in finally.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// EvVideo in a form (needs a display: run under xvfb-run): live view from the device stand-in (started in-process
    /// on a free port), volume and mute through the recorder's Audio command, a snapshot with its size and frame time.
    /// </summary>
    public static class VideoExample
    {
        public static void Run()
        {
            // An identity with default values is used, since nothing here depends on the device
            // name.
            var camera = new DeviceServer(new DeviceIdentity());
            camera.Start();
            Console.WriteLine("-- EvVideo: live view from 127.0.0.1:" + camera.Port);
            try
            {
                using (Form form = new Form { ClientSize = new Size(352, 288), Text = "EvVideo" })
                using (EvVideo video = new EvVideo { Dock = DockStyle.Fill })
                {
                    form.Controls.Add(video);
                    form.Show();
                    video.EvError += (s, e) => Console.WriteLine("  decoder error " + e.ErrorCode + ": " + e.Description);
                    // The URL carries no port and an empty UID; the port comes from HttpPort set
                    // on the next line.
                    video.HttpURL = "http://127.0.0.1/cgi-bin/camera.cgi?UID=&POS=1";
                    video.HttpPort = camera.Port;
                    Console.WriteLine("  StartLive -> " + video.StartLive(0, 0) + ", status " + video.Status);

                    // The command is created from the equipment type with a null version rather
                    // than through an equipment object.
                    IAudio audio = (IAudio)EquipmentManager.Instance.GetEquipmentType("WJ-NX400", null).NewCommand("Audio", null);
                    video.VolumeLevel = 10;
                    video.MuteLevel = 0;
                    // The levels are set before StartReceive, so the Volume and Mute printed next
                    // show what StartReceive made of them.
                    audio.StartReceive(video);
                    Console.WriteLine("  " + audio.GetType().Name + ": volume level 10, mute level 0 -> decoder volume " + video.Volume + ", mute " + video.Mute);
                    // MuteLevel is changed before StopReceive, and the printed Mute shows the
                    // state afterwards.
                    video.MuteLevel = 1;
                    audio.StopReceive(video);
                    Console.WriteLine("  mute level 1 -> decoder mute " + video.Mute);

                    string frameDate;
                    int timeMode;
                    // GetImageData can return null when no picture is shown; the next line handles
                    // that case.
                    Image image = video.GetImageData(out frameDate, out timeMode);
                    Console.WriteLine(image == null ? "  no picture shown" : "  snapshot " + image.Width + "x" + image.Height + ", frame time " + frameDate + " (local)");
                    video.StopLive();
                    Console.WriteLine("  StopLive -> status " + video.Status);
                }
            }
            finally
            {
                // Runs even if the form or decoder calls throw.
                camera.Stop();
            }
        }
    }
}
