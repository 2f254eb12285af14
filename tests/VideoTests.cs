/*
 * Exercises the EvVideo control against a local DeviceServer, covering live view, playback,
 * snapshots, zoom, audio, event relaying, mouse translation and connection errors, and also the
 * audio and print components over a WebMedia control. xUnit builds a new class instance for each
 * test, so every test gets its own started server and a 320x240 control whose HTTP port is read
 * from that server. Dispose then releases the control before stopping the server. Expected times
 * are checked against the clock with a window of -1 to 5 seconds rather than for equality.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using ASM970.Lib.EvApi;
using AxWEBMEDIALib;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>EvVideo on the decoder stand-in (WinForms: run under xvfb-run), and the audio and print components.</summary>
    public class VideoTests : IDisposable
    {
        private readonly DeviceServer _camera = new DeviceServer(new DeviceIdentity());
        private readonly EvVideo _video;

        public VideoTests()
        {
            this._camera.Start();
            this._video = new EvVideo { Size = new Size(320, 240) };
            this._video.HttpURL = "http://127.0.0.1/cgi-bin/camera.cgi?UID=1234&POS=2";
            this._video.HttpPort = this._camera.Port;
        }

        public void Dispose()
        {
            this._video.Dispose();
            this._camera.Stop();
        }

        [Fact]
        public void LiveView_StartsAndStops()
        {
            // StartLive returns 0 on success, and the current frame time, read as UTC through Gmt,
            // must fall within the tolerance window of now.
            Assert.Equal(0, this._video.StartLive(0, 0));
            Assert.Equal(VideoActiveXStatus.Live, this._video.Status);
            Assert.InRange((DateTime.UtcNow - this._video.NowFrameDate.Gmt).TotalSeconds, -1, 5);

            // Stopping live view must reset both the Status and the numeric PlayStatus, which is
            // expected to be 0.
            this._video.StopLive();
            Assert.Equal(VideoActiveXStatus.Stop, this._video.Status);
            Assert.Equal(0, this._video.PlayStatus);
        }

        [Fact]
        public void Playback_PlaysFromStartPausesAndStops()
        {
            // Play takes a "yyyy/MM/dd HH:mm:ss" start time; the first frame must lie at or up to
            // 5 seconds after that instant, compared through Gmt.
            Assert.Equal(0, this._video.Play("2024/01/02 03:04:05"));
            Assert.Equal(VideoActiveXStatus.Play, this._video.Status);
            Assert.InRange((this._video.NowFrameDate.Gmt - new DateTime(2024, 1, 2, 3, 4, 5)).TotalSeconds, 0, 5);
            // While playing, PlayControl(1, 0) returns 0, and FrameDate must then equal
            // NowFrameDate.
            Assert.Equal(0, this._video.PlayControl(1, 0));
            Assert.Equal(this._video.NowFrameDate.Gmt, this._video.FrameDate.Gmt);

            this._video.StopPlay();
            Assert.Equal(VideoActiveXStatus.Stop, this._video.Status);
            // Once stopped, PlayControl returns -1. A start time one hour in the future is also
            // refused with -1 and leaves the control in Stop.
            Assert.Equal(-1, this._video.PlayControl(1, 1));
            Assert.Equal(-1, this._video.Play(DateTime.UtcNow.AddHours(1).ToString("yyyy/MM/dd HH:mm:ss")));
            Assert.Equal(VideoActiveXStatus.Stop, this._video.Status);
        }

        [Fact]
        public void Snapshot_HasControlSizeAndLocalFrameTime_AndIsGoneWhenCleared()
        {
            this._video.StartLive(0, 0);
            string frameDate;
            int timeMode;
            // Unlike NowFrameDate.Gmt, the frame date returned here is a local-time string with
            // milliseconds, so it is parsed and compared against DateTime.Now.
            Image image = this._video.GetImageData(out frameDate, out timeMode);

            Assert.Equal(new Size(320, 240), image.Size);
            DateTime local = DateTime.ParseExact(frameDate, "yyyy/MM/dd HH:mm:ss:fff", CultureInfo.InvariantCulture);
            Assert.InRange((DateTime.Now - local).TotalSeconds, -1, 5);

            this._video.StopLive();
            // After stopping and clearing, the snapshot must be null and the frame date must be
            // empty, not null.
            this._video.ClearVideoImage();
            Assert.Null(this._video.GetImageData(out frameDate, out timeMode));
            Assert.Equal("", frameDate);
        }

        [Theory]
        [InlineData(ElectronicZoomValue.Normal, 1)]
        [InlineData(ElectronicZoomValue.At50, 2)]
        [InlineData(ElectronicZoomValue.At100, 4)]
        public void ElectronicZoom_SetsDecoderZoom_AndZoomViewReachesDecoder(ElectronicZoomValue zoom, int eleZoom)
        {
            // Zoom levels map to decoder values Normal to 1, At50 to 2 and At100 to 4, and reading
            // ElectronicZoom back must return the value set.
            this._video.ElectronicZoom = zoom;
            Assert.Equal(eleZoom, this._video.EleZoom);
            Assert.Equal(zoom, this._video.ElectronicZoom);
            // The view (10, 10, 160, 120) lies inside the 320x240 control and returns 0. The view
            // at (200, 200) reaches x 360 and y 320, past the control's edges, and is expected to
            // return -1.
            Assert.Equal(0, this._video.EleZoomView(10, 10, 160, 120));
            Assert.Equal(-1, this._video.EleZoomView(200, 200, 160, 120));
        }

        [Theory]
        [InlineData(8, 10)]
        [InlineData(9, 25)]
        [InlineData(10, 50)]
        [InlineData(3, 0)]
        public void Audio_VolumeAndMuteReachDecoder(int volumeLevel, int volume)
        {
            // VolumeLevel maps to decoder Volume as in the data: 8 to 10, 9 to 25, 10 to 50, and 3
            // to 0.
            this._video.VolumeLevel = volumeLevel;
            this._video.MuteLevel = 0;
            IAudio audio = new CameraAudioComponent(null);
            // The audio component is built with a null argument and must still push the volume and
            // a mute of 0 on StartReceive.
            Assert.True(audio.StartReceive(this._video));
            Assert.Equal(volume, this._video.Volume);
            Assert.Equal(0, this._video.Mute);

            this._video.MuteLevel = 1;
            // StopReceive on the plain AudioComponent must carry the new MuteLevel of 1 through to
            // Mute.
            Assert.True(new AudioComponent(null).StopReceive(this._video));
            Assert.Equal(1, this._video.Mute);
        }

        [Fact]
        public void DecoderEvents_AreRaisedAgainByEvVideo()
        {
            var seen = new List<string>();
            // BufferingState is read inside the handler, so the log records its value at the
            // moment each alarm fires: True for 2002 and False for 2003.
            this._video.EvAlarm += (s, e) => seen.Add("alarm " + e.Param + " " + this._video.BufferingState);
            this._video.EvPlayStatus += (s, e) => seen.Add("play " + e.Status);
            this._video.EvDownloadStatus += (s, e) => seen.Add("download " + e.Status);
            this._video.EvSearchStatus += (s, e) => seen.Add("search " + e.Status);
            this._video.EvRecordStatus += (s, e) => seen.Add("record " + e.RecType + " " + e.RecTime);

            // Starting live view produces the first four log entries. Play then produces the rest,
            // including a record event that carries the requested start time with milliseconds.
            this._video.StartLive(0, 0);
            Assert.False(string.IsNullOrEmpty(this._video.StartFrameTime));
            this._video.Play("2024/01/02 03:04:05");
            Assert.False(string.IsNullOrEmpty(this._video.LastFrameTime));

            Assert.Equal(new[] { "alarm 2002 True", "download 1", "play 1", "alarm 2003 False",
                "download 0", "play 2", "search 1", "record 0 2024/01/02 03:04:05:000", "download 1", "play 1" }, seen);
        }

        [Theory]
        [InlineData(MouseButtons.Left, MouseButtons.Left)]
        [InlineData(MouseButtons.Right, MouseButtons.Right)]
        [InlineData(MouseButtons.Middle, MouseButtons.Middle)]
        [InlineData(MouseButtons.None, MouseButtons.None)]
        public void MouseButtons_AreTranslated(MouseButtons pressed, MouseButtons raised)
        {
            var buttons = new List<MouseButtons>();
            this._video.MouseDown += (s, e) => buttons.Add(e.Button);
            this._video.MouseUp += (s, e) => buttons.Add(e.Button);
            // The move and wheel handlers log XButton2 if X or Delta is lost, so the test also
            // checks that position and delta survive the translation.
            this._video.MouseMove += (s, e) => buttons.Add(e.X == 5 ? e.Button : MouseButtons.XButton2);
            this._video.MouseWheel += (s, e) => buttons.Add(e.Delta == 120 ? e.Button : MouseButtons.XButton2);
            // The protected On* methods are invoked through reflection with the same arguments:
            // button, 1 click, x 5, y 6 and wheel delta 120.
            foreach (string on in new[] { "OnMouseDown", "OnMouseUp", "OnMouseMove", "OnMouseWheel" })
            {
                typeof(Control).GetMethod(on, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(this._video, new object[] { new MouseEventArgs(pressed, 1, 5, 6, 120) });
            }
            Assert.Equal(new List<MouseButtons> { raised, raised, raised, raised }, buttons);
        }

        [Fact]
        public void Error_CarriesDecoderCode_WhenDeviceIsDown()
        {
            // The server is stopped before StartLive, so the connection attempt must fail. The
            // test expects ErrorConnect, the URL's host as ServerIPA, and a Status that stays
            // Stop.
            this._camera.Stop();
            ErrorArgs error = null;
            this._video.EvError += (s, e) => error = e;

            this._video.StartLive(0, 0);

            Assert.Equal(UserEvAPI.ErrorConnect, error.ErrorCode);
            Assert.Equal("127.0.0.1", error.Detail.ServerIPA);
            Assert.Equal(VideoActiveXStatus.Stop, this._video.Status);
        }

        [Fact]
        public void AudioComponents_RefuseNullControl()
        {
            // Both audio components accept a null constructor argument but reject a null control
            // on every receive and volume call. The print component instead rejects null in its
            // constructor.
            foreach (IAudio audio in new IAudio[] { new AudioComponent(null), new CameraAudioComponent(null) })
            {
                Assert.Throws<ArgumentNullException>(() => audio.StartReceive(null));
                Assert.Throws<ArgumentNullException>(() => audio.StopReceive(null));
                Assert.Throws<ArgumentNullException>(() => audio.AdjustedVolume(null));
            }
            Assert.Throws<ArgumentNullException>(() => new CameraAudioComponent(null).StartSend(null));
            Assert.Throws<ArgumentNullException>(() => new CameraPrintComponent(null));
        }

        [Fact]
        public void WebMedia_PrintsPictureWithTime_AndTalksBack()
        {
            var media = new WebMediaVideo();
            // The print command comes from a TestCamera bound to this test's server through
            // QueryCommand("Print"). The image must have the 320x240 size of the media control and
            // a print time close to now.
            IPrint print = (IPrint)new TestCamera(801, this._camera).QueryCommand("Print", null).Command;
            VideoImage image = print.GetImageData(media, 0);
            Assert.Equal(new Size(320, 240), image.Image.Size);
            Assert.InRange((DateTime.UtcNow - image.PrintDateTime.Gmt).TotalSeconds, -1, 5);

            // Unlike EvVideo's volume mapping, the WebMedia control must receive VolumeLevel 9 and
            // MuteLevel 1 unchanged, and Sending must follow StartSend and StopSend.
            IAudio audio = new CameraAudioComponent(null);
            Assert.True(audio.StartReceive(media));
            Assert.True(audio.StartSend(media));
            Assert.Equal(new[] { 9, 1 }, new[] { media.Media.Volume, media.Media.Mute });
            Assert.True(media.Media.Sending);
            audio.StopSend(media);
            Assert.False(media.Media.Sending);
        }

        /// <summary>The caller's WebMedia control behind IVideoActiveX.</summary>
        private sealed class WebMediaVideo : IVideoActiveX
        {
            public AxWebMedia Media = new AxWebMedia { Size = new Size(320, 240) };
            public UserControl UserControl { get { return null; } }
            public AxHost AxHost { get { return this.Media; } }
            public int MuteLevel { get { return 1; } }
            public int VolumeLevel { get { return 9; } }
            public Control Parent { get; set; }
        }
    }
}
