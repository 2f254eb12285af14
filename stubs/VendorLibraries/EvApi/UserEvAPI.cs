// Stands in for ASM970.Lib.EvApi.UserEvAPI, the vendor's EV decoder user control (EvApi.dll): it opens a session with
// a camera/recorder at IPAddr:Port, shows its live or recorded stream, and reports mouse input and stream state
// changes as events. This stand-in plays the renderer: the session is a TCP connection to the given address (the
// device stand-in), frames are drawn at the control's size with their frame time (10 frames a second, live from the
// clock, playback from the requested start), and each state change raises its event when that event is enabled.
using System;
using System.Drawing;
using System.Globalization;
using System.Net.Sockets;
using System.Windows.Forms;
using VendorLibraries;

namespace ASM970.Lib.EvApi
{
    /// <summary>
    /// EV decoder control.
    /// </summary>
    public class UserEvAPI : UserControl
    {
        /// <summary>Error: the device did not answer Open.</summary>
        public const int ErrorConnect = -1;
        /// <summary>Error: live or playback asked for without an open session.</summary>
        public const int ErrorNotOpen = -2;
        /// <summary>Error: the playback start time could not be read.</summary>
        public const int ErrorBadTime = -3;

        private const long FrameTicks = 100 * TimeSpan.TicksPerMillisecond;

        private TcpClient _session;
        private int _playStatus;
        private uint _channel;
        private DateTime _streamStart;
        private DateTime _clockStart;
        private int _speed;
        private DateTime? _lastFrame;
        private int _eleZoom = 1;
        private Rectangle? _zoomView;

        public int ErrorEnable { get; set; }
        public int ClickEnable { get; set; }
        public int DblclickEnable { get; set; }
        public int MouseWheelEnable { get; set; }
        public int AlarmEnable { get; set; }
        public int DownloadStatusEnable { get; set; }
        public int PlayStatusEnable { get; set; }
        public int RecordStatusEnable { get; set; }
        public int SearchStatusEnable { get; set; }
        public int FrameStatusEnable { get; set; }

        public event EventHandler<MouseArgs> evMouseClick;
        public event EventHandler<MouseArgs> evMouseDblclick;
        public event EventHandler<MouseArgs> evMouseDown;
        public event EventHandler<MouseArgs> evMouseUp;
        public event EventHandler<MouseArgs> evMouseMove;
        public event EventHandler<MouseArgs> evMouseWheel;
        public event EventHandler<ErrorArgs> evError;
        public event EventHandler<AlarmType> evAlarm;
        public event EventHandler<DownloadStatus> evDownloadStatus;
        public event EventHandler<PlayStatusArgs> evPlayStatus;
        public event EventHandler<RecordStatus> evRecordStatus;
        public event EventHandler<SearchStatus> evSearchStatus;
        public event EventHandler<FrameStatus> evFrameStatus;

        /// <summary>Device address.</summary>
        public string IPAddr { get; set; }

        /// <summary>Device HTTP port.</summary>
        public ushort Port { get; set; }

        /// <summary>Connection timeout in seconds.</summary>
        public int HttpTimeout { get; set; }

        /// <summary>Volume 0-100.</summary>
        public int Volume { get; set; }

        /// <summary>Mute: 0 sound on, otherwise muted.</summary>
        public int Mute { get; set; }

        /// <summary>0 stopped, 1 live, 2 playback.</summary>
        public int PlayStatus
        {
            get { return this._playStatus; }
        }

        /// <summary>Time (UTC) of the frame shown; empty when no image is shown.</summary>
        public string FrameTime
        {
            get
            {
                DateTime? frame = this.CurrentFrame();
                return frame == null ? "" : FrameDrawing.Format(frame.Value);
            }
        }

        /// <summary>Electronic zoom factor 1, 2 or 4; setting it centres the zoomed view.</summary>
        public int EleZoom
        {
            get
            {
                return this._eleZoom;
            }
            set
            {
                this._eleZoom = (value == 2 || value == 4) ? value : 1;
                this._zoomView = null;
                this.Invalidate();
            }
        }

        /// <summary>Shows the given area of the picture enlarged (electronic zoom on); 0 ok, -1 area outside the picture.</summary>
        public int EleZoomView(int x, int y, int width, int height)
        {
            Rectangle view = new Rectangle(x, y, width, height);
            if (width <= 0 || height <= 0 || !new Rectangle(Point.Empty, this.ClientSize).Contains(view))
            {
                return -1;
            }
            this._zoomView = view;
            this.Invalidate();
            return 0;
        }

        /// <summary>Opens the session with the device; 0 ok, negative on failure (an error event is raised).</summary>
        public int Open()
        {
            this.Close();
            TcpClient client = new TcpClient();
            try
            {
                int timeout = this.HttpTimeout > 0 ? this.HttpTimeout * 1000 : 10000;
                if (!client.ConnectAsync(this.IPAddr, this.Port).Wait(timeout))
                {
                    throw new TimeoutException("no answer in " + timeout + " ms");
                }
                this._session = client;
                return 0;
            }
            catch (Exception ex)
            {
                client.Close();
                Exception cause = ex is AggregateException ? ex.GetBaseException() : ex;
                this.RaiseError(ErrorConnect, "connect " + this.IPAddr + ":" + this.Port + " failed: " + cause.Message);
                return ErrorConnect;
            }
        }

        /// <summary>Stops the stream and closes the session.</summary>
        public int Close()
        {
            if (this._playStatus != 0)
            {
                this.EndStream(0);
            }
            if (this._session != null)
            {
                this._session.Close();
                this._session = null;
            }
            return 0;
        }

        /// <summary>Starts the live stream of a channel (0-based); 0 ok.</summary>
        public int StartLive(uint channel)
        {
            if (this._session == null)
            {
                this.RaiseError(ErrorNotOpen, "not open");
                return ErrorNotOpen;
            }
            if (this._playStatus != 0)
            {
                this.EndStream(2);
            }
            Raise(this.evAlarm, this.AlarmEnable, new AlarmType(2002, 1, 0, (int)channel + 1, 0, 0, 0, 0, 0, 0, 0, (int)channel));
            DateTime now = DateTime.UtcNow;
            this.StartStream(1, channel, now, now, 1);
            Raise(this.evAlarm, this.AlarmEnable, new AlarmType(2003, 0, 0, (int)channel + 1, 0, 0, 0, 0, 0, 0, 0, (int)channel));
            return 0;
        }

        /// <summary>Stops the live stream.</summary>
        public void StopLive()
        {
            if (this._playStatus == 1)
            {
                this.EndStream(2);
            }
        }

        /// <summary>Plays the recording of a channel (0-based) from a UTC start time; 0 ok, -1 no record there.</summary>
        public int Play(uint channel, string start)
        {
            if (this._session == null)
            {
                this.RaiseError(ErrorNotOpen, "not open");
                return ErrorNotOpen;
            }
            DateTime from;
            if (!DateTime.TryParse(start, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out from))
            {
                this.RaiseError(ErrorBadTime, "bad start time: " + start);
                return ErrorBadTime;
            }
            DateTime now = DateTime.UtcNow;
            if (from > now)
            {
                Raise(this.evSearchStatus, this.SearchStatusEnable, new SearchStatus(-1));
                return -1;
            }
            if (this._playStatus != 0)
            {
                this.EndStream(2);
            }
            Raise(this.evSearchStatus, this.SearchStatusEnable, new SearchStatus(1));
            Raise(this.evRecordStatus, this.RecordStatusEnable, new RecordStatus(0, FrameDrawing.Format(from), 0, "", 0));
            this.StartStream(2, channel, from, now, 1);
            return 0;
        }

        /// <summary>Playback control: command 0 stops; command 1 sets the speed (0 pause, negative backwards). 0 ok, -1 not playing.</summary>
        public int PlayControl(int command, int speed)
        {
            if (this._playStatus != 2)
            {
                return -1;
            }
            if (command == 0)
            {
                this.EndStream(2);
                return 0;
            }
            if (command != 1)
            {
                return -1;
            }
            this._streamStart = this.CurrentFrame().Value;
            this._clockStart = DateTime.UtcNow;
            this._speed = speed;
            return 0;
        }

        /// <summary>The picture shown, at the control's size; null when no image is shown.</summary>
        public Bitmap SnapShot()
        {
            DateTime? frame = this.CurrentFrame();
            if (frame == null)
            {
                return null;
            }
            return FrameDrawing.Draw(this.ClientSize, this.Source(), frame.Value, this.ZoomArea());
        }

        /// <summary>Clears the picture shown.</summary>
        public void ClearImage()
        {
            this._lastFrame = null;
            this.Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Bitmap picture = this.SnapShot();
            if (picture != null)
            {
                e.Graphics.DrawImage(picture, Point.Empty);
                picture.Dispose();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            Raise(this.evMouseClick, this.ClickEnable, ToArgs(e));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            Raise(this.evMouseDblclick, this.DblclickEnable, ToArgs(e));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Raise(this.evMouseDown, 1, ToArgs(e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Raise(this.evMouseUp, 1, ToArgs(e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Raise(this.evMouseMove, 1, ToArgs(e));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Raise(this.evMouseWheel, this.MouseWheelEnable, ToArgs(e));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
            base.Dispose(disposing);
        }

        private void StartStream(int playStatus, uint channel, DateTime streamStart, DateTime clockStart, int speed)
        {
            this._playStatus = playStatus;
            this._channel = channel;
            this._streamStart = streamStart;
            this._clockStart = clockStart;
            this._speed = speed;
            int audio = (this.Mute == 0 && this.Volume > 0) ? 1 : 0;
            Raise(this.evDownloadStatus, this.DownloadStatusEnable, new DownloadStatus(1, audio));
            Raise(this.evPlayStatus, this.PlayStatusEnable, new PlayStatusArgs(1));
            Raise(this.evFrameStatus, this.FrameStatusEnable, new FrameStatus(0, this.FrameTime));
            this.Invalidate();
        }

        private void EndStream(int playStatus)
        {
            string last = this.FrameTime;
            this._playStatus = 0;
            Raise(this.evFrameStatus, this.FrameStatusEnable, new FrameStatus(1, last));
            Raise(this.evDownloadStatus, this.DownloadStatusEnable, new DownloadStatus(0, 0));
            Raise(this.evPlayStatus, this.PlayStatusEnable, new PlayStatusArgs(playStatus));
            this.Invalidate();
        }

        /// <summary>The frame shown now: while streaming the stream's current frame, else the last one.</summary>
        private DateTime? CurrentFrame()
        {
            if (this._playStatus != 0)
            {
                long elapsed = (DateTime.UtcNow - this._clockStart).Ticks * this._speed;
                long ticks = this._streamStart.Ticks + elapsed;
                this._lastFrame = new DateTime(ticks - ticks % FrameTicks, DateTimeKind.Utc);
            }
            return this._lastFrame;
        }

        private Rectangle? ZoomArea()
        {
            if (this._zoomView != null)
            {
                return this._zoomView;
            }
            if (this._eleZoom == 1)
            {
                return null;
            }
            Size size = this.ClientSize;
            int w = Math.Max(1, size.Width / this._eleZoom);
            int h = Math.Max(1, size.Height / this._eleZoom);
            return new Rectangle((size.Width - w) / 2, (size.Height - h) / 2, w, h);
        }

        private string Source()
        {
            return this.IPAddr + ":" + this.Port + " ch" + (this._channel + 1) + (this._playStatus == 2 ? " play x" + this._speed : "");
        }

        private void RaiseError(int code, string description)
        {
            Raise(this.evError, this.ErrorEnable, new ErrorArgs(code, description, this.IPAddr, (int)this._channel + 1, (int)this._channel));
        }

        private void Raise<T>(EventHandler<T> handler, int enable, T args)
        {
            if (enable == 1 && handler != null)
            {
                handler(this, args);
            }
        }

        private static MouseArgs ToArgs(MouseEventArgs e)
        {
            int button = e.Button == MouseButtons.Left ? 1 : e.Button == MouseButtons.Right ? 2 : e.Button == MouseButtons.Middle ? 4 : 0;
            return new MouseArgs(button, e.X, e.Y, e.Delta);
        }
    }
}
