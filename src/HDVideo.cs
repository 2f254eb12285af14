/*
 * Wraps an ActiveX HD video control so it can be driven through the IVideoActiveX interface. The
 * constructor subscribes to the control's click, mouse, error and handle-created events and
 * re-raises them as WinForms-style events declared here. Any exception thrown by a subscriber, or
 * built from a control error, is handed to ExceptionManager through an asynchronous delegate call
 * instead of escaping into the ActiveX callback. Frame date, electronic zoom, leave-image, view
 * size and image clearing pass through to the underlying control. Many other members only store
 * what they are given or report fixed values.
 */
using System;
using System.Windows.Forms;
using AxHDVIDEOLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using ASM970.Lib.DecApi;
using ASM970.Lib.EvApi;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Lorvolin.Bus.Asx.FW.DateLib;
using ASM970.Lib.VIApi;
using System.ServiceModel.Channels;
//DataLibrary名称空間追加
using DataPropertyManager = Lorvolin.Bus.Asx.FW.DataPropertyLib.DataPropertyManager;

#region LorvolinLibrary

using Lorvolin360UnWarpWpfControl;
using ASM970.Lib.FMApi;


#endregion
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// Derives from the generated AxHDVideo host, so the inherited ActiveX members (EleZoom,
    /// FrameDate, ViewWidth, ClearImage and so on) are reached through base, while the
    /// IVideoActiveX members are declared below.
    /// </summary>
    public class HDVideo : AxHDVIDEOLib.AxHDVideo, IVideoActiveX
    {
        #region メンバ変数
        /// <summary>
        /// Together with _cameraId this is the key ChannelNo passes to EquipmentManager on every
        /// read. Nothing here checks that the pair matches a registered camera.
        /// </summary>
        int _equipmentId;
        int _cameraId;
        /// <summary>
        /// Set to Stop in the constructor and changed only through the Status setter. No playback
        /// or error event in this class updates it, so it holds only what callers assign.
        /// </summary>
        VideoActiveXStatus _status;
        int _monitor;
        bool _sequence;
        int _dotByDot;
        int _streamType;
        int _execStreamType;
        /// <summary>
        /// A delegate type is used so exceptions can be reported with BeginInvoke, which runs
        /// ThrowExceptionFunc on a thread-pool thread rather than inside the ActiveX event that
        /// caught them.
        /// </summary>
        delegate void ThrowExceptionDelegate(Exception e);
        /// <summary>
        /// Assigned in the constructor before base.CreateControl runs. Every event handler below
        /// dereferences it without a null check.
        /// </summary>
        ThrowExceptionDelegate ThrowException;
        /// <summary>
        /// The audio fields are plain stored values for their properties. None of them is forwarded
        /// to the ActiveX control.
        /// </summary>
        int _volumeLevel;
        int _muteLevel;
        bool _audioPossibleScreen;
        bool _audioIconDisplayMonitor;

        /// <summary>
        /// Written through the setter-only properties further down, which have no getters.
        /// </summary>
        int _avmdFrameValid;
        int _traceLineValid;
        int _traceLineColor;
        int _traceLineSize;
        int _faceFrameValid;
        int _SDSpeed;

        bool _usedNetworMic;
        bool _extractionAudioIconMode;

        bool _frameBorder;
        bool _croppingMode;

        int _pcMORFrameRate;
        /// <summary>
        /// Holds whatever LastTimePlay was last set to, and stays null until then.
        /// </summary>
        AsDateTime _lastTimePlay;

        bool _morTextEnable;

        #endregion

        #region Event
        /// <summary>
        /// These events share names with events inherited from Control, so they hide them.
        /// Subscribers reached through an HDVideo or IVideoActiveX reference get these, which the
        /// ActiveX handlers below raise. Subscribing through a plain Control reference reaches the
        /// inherited events instead.
        /// </summary>
        public event EventHandler Click;
        public event MouseEventHandler MouseClick;
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseWheel;
        public event PreviewKeyDownEventHandler PreviewKeyDown;
        public event EventHandler<ErrorArgs> EvError;
        public event EventHandler<PlayStatusArgs> EvPlayStatus;
        public event EventHandler<RecordStatus> EvRecordStatus;
        public event EventHandler<DownloadStatus> EvDownloadStatus;
        public event EventHandler<AlarmType> EvAlarm;

        public event EventHandler<SearchStatus> EvSearchStatus;
        #endregion

        #region Property


        public int EquipmentId
        {
            get
            {
                return _equipmentId;
            }
            set
            {
                _equipmentId = value;
            }
        }

        public int CameraId
        {
            get
            {
                return _cameraId;
            }
            set
            {
                _cameraId = value;
            }
        }

        /// <summary>
        /// Resolved through EquipmentManager on each read, with no caching, so a changed
        /// EquipmentId or CameraId takes effect right away.
        /// </summary>
        public short ChannelNo
        {
            get
            {
                CameraKey key = EquipmentManager.GetCameraKeyFromId(_equipmentId, _cameraId);
                return key.ChannelNo;
            }
        }

        /// <summary>
        /// Returns the instance itself. ContextMenuStrip and Tag go through this property, so they
        /// read and write the inherited Control members.
        /// </summary>
        public System.Windows.Forms.AxHost AxHost
        {
            get { return this; }
        }
        /// <summary>
        /// Always null. For this class the hostable control is the one AxHost returns, and callers
        /// must not rely on this value.
        /// </summary>
        public UserControl UserControl
        {
            get { return null; }
        }

        /// <summary>
        /// Always null here. The current frame time is only available through FrameDate.
        /// </summary>
        public AsDateTime NowFrameDate
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Parses the control's FrameDate string by fixed positions: year from characters 0–3, then
        /// month 5–6, day 8–9, hour 11–12, minute 14–15 and second 17–18. For example,
        /// "2000-01-01T15:00:00Z" gives 2000-01-01 15:00:00. The separators are not checked, and
        /// anything after position 18, such as a zone suffix, is ignored.
        /// </summary>
        public AsDateTime FrameDate
        {
            get
            {
                // GetOcx is null until the ActiveX instance exists. In that case the property
                // returns null instead of reading the control.
                if (base.GetOcx() != null)
                {
                    string fdate = base.FrameDate;
                    // An empty or null string counts as "no frame time" and returns null without
                    // logging anything.
                    if (String.IsNullOrEmpty(fdate)) return null;

                    int y, M, d, h, m, s;

                    // At least 19 characters are needed so that the last Substring(17, 2) stays in
                    // range. The && chain stops at the first field that fails to parse and falls
                    // through to the logging branch.
                    if ((19 <= fdate.Length) &&
                        int.TryParse(fdate.Substring(0, 4), out  y) &&
                        int.TryParse(fdate.Substring(5, 2), out M) &&
                        int.TryParse(fdate.Substring(8, 2), out d) &&
                        int.TryParse(fdate.Substring(11, 2), out h) &&
                        int.TryParse(fdate.Substring(14, 2), out m) &&
                        int.TryParse(fdate.Substring(17, 2), out s))
                    {
                        // TimeMode 1 marks the frame time as daylight-saving for AsDateTime. Every
                        // other TimeMode value marks it as standard time.
                        bool isDst = (this.TimeMode == 1);
                        return new AsDateTime(new DateTime(y, M, d, h, m, s), 0, isDst);
                    }
                    else
                    {
                        // Only badly formed strings are logged. The method still returns null
                        // below, so callers cannot tell a bad string apart from a missing one.
                        APLog.Print("WebVideoActiveX", APLog.LogLevel.Error, "FrameDate異常:" + fdate);
                    }
                }
                return null;
            }
        }

        public VideoActiveXStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        /// <summary>
        /// Maps the control's integer zoom factor to the enum: 1, 2 and 4 become
        /// ElectronicZoom1/2/4. Any other value, or a control that does not exist yet, reads as
        /// ElectronicZoom1. For example, an EleZoom of 3 reads back as ElectronicZoom1.
        /// </summary>
        public ElectronicZoomValue ElectronicZoom
        {
            get
            {
                if (base.GetOcx() != null)
                {
                    switch (base.EleZoom)
                    {
                        case 1:
                            return ElectronicZoomValue.ElectronicZoom1;
                        case 2:
                            return ElectronicZoomValue.ElectronicZoom2;
                        case 4:
                            return ElectronicZoomValue.ElectronicZoom4;
                        default:
                            break;
                    }
                }
                return ElectronicZoomValue.ElectronicZoom1;
            }
            set
            {
                // Before the ActiveX instance exists, the assignment is dropped, so a zoom set too
                // early is not applied once the control is created.
                if (base.GetOcx() != null)
                {
                    switch (value)
                    {
                        case ElectronicZoomValue.ElectronicZoom1:
                            base.EleZoom = 1;
                            break;
                        case ElectronicZoomValue.ElectronicZoom2:
                            base.EleZoom = 2;
                            break;
                        case ElectronicZoomValue.ElectronicZoom4:
                            base.EleZoom = 4;
                            break;
                        // An enum value outside the three known ones is written as factor 1, the
                        // same as ElectronicZoom1.
                        default:
                            base.EleZoom = 1;
                            break;
                    }
                }
            }
        }

        //2000-01-01T00:00:00-09:00
        //2000-01-01T15:00:00Z

        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return this.AxHost.ContextMenuStrip;
            }
            set
            {
                this.AxHost.ContextMenuStrip = value;
            }
        }

        public object Tag
        {
            get
            {
                return this.AxHost.Tag;
            }
            set
            {
                this.AxHost.Tag = value;
            }
        }

        public AreaLayoutType LayoutType { get; set; }

        public SizeRateType RateType { get; set; }

        public AreaQuoridorType QuoridorType { get; set; }

        public bool DistortionCorrectionEnable { get; set; }

        /// <summary>
        /// Passes the rectangle straight to the control and returns its result unchanged.
        /// </summary>
        public int EleZoomView(int posx, int posy, int width, int height)
        {
            return base.EleZoomView(posx, posy, width, height);
        }

        public int Monitor
        {
            get
            {
                return _monitor;
            }
            set
            {
                _monitor = value;
            }
        }
        public bool Sequence
        {
            get
            {
                return _sequence;
            }
            set
            {
                _sequence = value;
            }
        }
        /// <summary>
        /// Reads as 0 whatever is assigned. The setter discards the value.
        /// </summary>
        public int VMREnable
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Converts between the interface's int and the control's bool. Reads give 1 or 0, and any
        /// non-zero write means true, so writing 5 reads back as 1. Unlike ElectronicZoom, there is
        /// no GetOcx check here.
        /// </summary>
        public int LeaveImageEnable
        {
            get
            {
                if (base.LeaveImageEnable)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (value == 0)
                {
                    base.LeaveImageEnable = false;
                }
                else
                {
                    base.LeaveImageEnable = true;
                }
            }
        }
        public event EventHandler BlackImage;

        /// <summary>
        /// Reports an exception through the asynchronous ExceptionManager path first, then raises
        /// BlackImage with this control as sender.
        /// </summary>
        private void BlackImageEvent()
        {
            ThrowException.BeginInvoke(new Exception("呼ばれるはずのないBlackImageEvent関数が呼ばれました。"), null, null);
            BlackImage(this, new EventArgs());
        }

        /// <summary>
        /// Only writes a "Start" log entry. This class keeps no mouse state to reset.
        /// </summary>
        public void ResetMouseState()
        {
            APLog.PrintEx("Equipments.Common", APLog.LogLevel.Information, "Start");
        }

        /// <summary>
        /// StreamType and ExecStreamType are stored values. This class does not send them to the
        /// control.
        /// </summary>
        public int StreamType
        {
            get
            {
                return _streamType;
            }
            set
            {
                _streamType = value;
            }
        }

        public int ExecStreamType
        {
            get
            {
                return _execStreamType;
            }
            set
            {
                _execStreamType = value;
            }
        }

        public int DotByDot
        {
            get
            {
                return _dotByDot;
            }
            set
            {
                _dotByDot = value;
            }
        }

        /// <summary>
        /// SDRecordingState1 and SDRecordingState2 always read as 0.
        /// </summary>
        public int SDRecordingState1
        {
            get
            {
                return 0;
            }
        }

        public int SDRecordingState2
        {
            get
            {
                return 0;
            }
        }


        public int VolumeLevel
        {
            get
            {
                return _volumeLevel;
            }
            set
            {
                _volumeLevel = value;
            }
        }
        public int MuteLevel
        {
            get
            {
                return _muteLevel;
            }
            set
            {
                _muteLevel = value;
            }
        }
        public bool AudioPossibleScreen
        {
            get
            {
                return _audioPossibleScreen;
            }
            set
            {
                _audioPossibleScreen = value;
            }
        }
        public bool AudioIconDisplayMonitor
        {
            get
            {
                return _audioIconDisplayMonitor;
            }
            set
            {
                _audioIconDisplayMonitor = value;
            }
        }
        /// <summary>
        /// This and the following overlay settings are write-only. The values are kept in fields
        /// and have no effect on the control.
        /// </summary>
        public int AvmdFrameValid
        {
            set
            {
                _avmdFrameValid = value;
            }
        }
        public int TraceLineValid
        {
            set
            {
                _traceLineValid = value;
            }
        }
        public int TraceLineColor
        {
            set
            {
                _traceLineColor = value;
            }
        }
        public int TraceLineSize
        {
            set
            {
                _traceLineSize = value;
            }
        }
        public int FaceFrameValid
        {
            set
            {
                _faceFrameValid = value;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public HDVideo()
        {
            // Status starts at Stop. The ActiveX events are wired before base.CreateControl is
            // called last, so any event raised while the control is created already reaches these
            // handlers and the exception delegate.
            _status = VideoActiveXStatus.Stop;
            this.ClickEvent += new _DHDVideoEvents_ClickEventHandler(HDVideo_ClickEvent);
            this.DblClick += new _DHDVideoEvents_DblClickEventHandler(HDVideo_DblClick);
            this.MouseDownEvent += new _DHDVideoEvents_MouseDownEventHandler(HDVideo_MouseDownEvent);
            this.MouseMoveEvent += new _DHDVideoEvents_MouseMoveEventHandler(HDVideo_MouseMoveEvent);
            this.MouseUpEvent += new _DHDVideoEvents_MouseUpEventHandler(HDVideo_MouseUpEvent);
            this.MouseWheelEvent += new _DHDVideoEvents_MouseWheelEventHandler(HDVideo_MouseWheelEvent);
            // HandleCreated is where the first view size is copied into the control; OnSizeChanged
            // handles later resizes.
            this.HandleCreated += new EventHandler(HDVideo_HandleCreated);
            this.Error += new _DHDVideoEvents_ErrorEventHandler(HDVideo_Error);
            this.ThrowException = new ThrowExceptionDelegate(this.ThrowExceptionFunc);
            base.CreateControl();
        }

        #region Event
        /// <summary>
        /// Button code 2 is the right button here (see ToMouseButtons). A right click with a menu
        /// assigned opens that menu at the click position first.
        /// </summary>
        private void HDVideo_ClickEvent(object sender, _DHDVideoEvents_ClickEvent e)
        {
            //コンテキストメニューが使われていない場合はClickイベントとMouseClickイベントを発生させる
            if ((this.ContextMenuStrip != null) && (e.button == 2))
            {
                this.ContextMenuStrip.Show(this, e.x, e.y);
            }
            // Checked after the menu may have been shown, so a right click that just opened the
            // menu normally suppresses Click and MouseClick. A click while the menu is hidden, or
            // when no menu is set, raises both.
            if ((this.ContextMenuStrip == null) || (!this.ContextMenuStrip.Visible))
            {
                if (Click != null)
                {
                    // Each subscriber call has its own try, so an exception in a Click handler is
                    // reported asynchronously and MouseClick is still raised.
                    try
                    {
                        Click(sender, new EventArgs());
                    }
                    catch (Exception ex)
                    {
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
                if (MouseClick != null)
                {
                    try
                    {
                        // Click count is always 1 and Delta is 0, because the ActiveX click event
                        // carries no wheel value.
                        MouseClick(sender, new MouseEventArgs(ToMouseButtons(e.button), 1, (int)e.x, (int)e.y, 0));//Delta値は分からないので、してない。なるべくMouseWheelイベントを使ってください。
                    }
                    catch (Exception ex)
                    {
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// DoubleClick is skipped while the context menu is open. No MouseDoubleClick is raised for
        /// the control.
        /// </summary>
        private void HDVideo_DblClick(object sender, _DHDVideoEvents_DblClickEvent e)
        {
            if (DoubleClick != null)
            {
                if ((this.ContextMenuStrip == null) || (!this.ContextMenuStrip.Visible))
                {
                    try
                    {
                        DoubleClick(sender, new EventArgs());
                    }
                    catch (Exception ex)
                    {
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Button codes are converted with ToMouseButtons, click count is fixed at 1 and Delta at
        /// 0. A handler exception is reported through ExceptionManager instead of returning into
        /// the control's event.
        /// </summary>
        private void HDVideo_MouseDownEvent(object sender, _DHDVideoEvents_MouseDownEvent e)
        {
            if (MouseDown != null)
            {
                try
                {
                    MouseDown(sender, new MouseEventArgs(ToMouseButtons(e.button), 1, (int)e.x, (int)e.y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// Raised for every move the control reports, with the same argument mapping as MouseDown.
        /// </summary>
        private void HDVideo_MouseMoveEvent(object sender, _DHDVideoEvents_MouseMoveEvent e)
        {
            if (MouseMove != null)
            {
                try
                {
                    MouseMove(sender, new MouseEventArgs(ToMouseButtons(e.button), 1, (int)e.x, (int)e.y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// Same argument mapping as MouseDown.
        /// </summary>
        private void HDVideo_MouseUpEvent(object sender, _DHDVideoEvents_MouseUpEvent e)
        {
            if (MouseUp != null)
            {
                try
                {
                    MouseUp(sender, new MouseEventArgs(ToMouseButtons(e.button), 1, (int)e.x, (int)e.y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// The only mouse handler that passes a real wheel value, taken from e.delta, as the Delta.
        /// </summary>
        private void HDVideo_MouseWheelEvent(object sender, _DHDVideoEvents_MouseWheelEvent e)
        {
            if (MouseWheel != null)
            {
                try
                {
                    MouseWheel(sender, new MouseEventArgs(ToMouseButtons(e.button), 1, (int)e.x, (int)e.y, (int)e.delta));
                }

                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// Each control error is logged with its code and description. cancelDisplay is set so the
        /// control does not show its own error display, which leaves reporting to this handler.
        /// </summary>
        private void HDVideo_Error(object sender, _DHDVideoEvents_ErrorEvent e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Information, "HDVideo.HDVideo_Errorイベント エラーコード=" + e.number.ToString() + "・エラーの説明=" + e.description);
            e.cancelDisplay = true;
            //デバイスフレーム情報取得エラー時は、場所言葉をクリアして表示してしまう。
            if (e.number == 2013)
            {
                // The sender is cast back to the ActiveX type because the fix-up is applied to the
                // control that raised the error.
                AxHDVIDEOLib.AxHDVideo hdVideoCtrl = (AxHDVIDEOLib.AxHDVideo)sender;
                // Leave-image is turned off before the image is cleared. It stays off afterwards,
                // so LeaveImageEnable reads 0 until someone sets it again.
                hdVideoCtrl.LeaveImageEnable = false;
                hdVideoCtrl.ClearImage();
                //取得できない場合もあるため エラー表示は行わない
            }
            else
            {
                // Every other code becomes a new Exception whose text carries the code and
                // description, and it is reported asynchronously so this event returns to the
                // control at once.
                ThrowException.BeginInvoke(new Exception("HDVideoActiveXでエラーが発生しました。エラーコード=" + e.number.ToString() + "・エラーの説明=" + e.description), null, null);
            }
        }

        /// <summary>
        /// Matches the control's drawing area to the host size as soon as the window handle exists.
        /// </summary>
        private void HDVideo_HandleCreated(object sender, EventArgs e)
        {
            this.ViewWidth = this.Width;
            this.ViewHeight = this.Height;
        }
        #endregion

        /// <summary>
        /// Runs on a thread-pool thread when called through BeginInvoke. It only forwards to the
        /// ExceptionManager singleton.
        /// </summary>
        private void ThrowExceptionFunc(Exception e)
        {
            ExceptionManager.Instance.ThrowException(e);
        }

        /// <summary>
        /// base.OnSizeChanged runs first so SizeChanged subscribers still fire. The view size is
        /// updated only once the ActiveX instance exists; before that, HandleCreated sets it.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (base.GetOcx() != null)
            {
                this.ViewWidth = this.Width;
                this.ViewHeight = this.Height;
            }
        }

        /// <summary>
        /// The codes are single-bit button flags: 1 gives Left, 2 Right, 4 Middle. Combined or
        /// unknown values such as 3 or 0 give None.
        /// </summary>
        private static MouseButtons ToMouseButtons(int button)
        {
            switch (button)
            {
                case 1:
                    return MouseButtons.Left;
                case 2:
                    return MouseButtons.Right;
                case 4:
                    return MouseButtons.Middle;
                default:
                    return MouseButtons.None;
            }
        }

        /// <summary>
        /// The base call raises the inherited PreviewKeyDown, and then this class's own event of
        /// the same name is raised with this control as sender. Unlike the mouse handlers, a
        /// subscriber exception here is not caught.
        /// </summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            if (PreviewKeyDown != null)
            {
                PreviewKeyDown(this, e);
            }
        }

        /// <summary>
        /// This group of AI/AVMD frame setters does nothing and returns -1.
        /// </summary>
        public int SetAvmdFrameConfig(int lFrameType, int lID)
        {
            return -1;
        }

        public int SetAiFrameConfig(int lFrameType, int lID)
        {
            return -1;
        }

        public int SetAiAlarmObjectName(int objectType, string name)
        {
            return -1;
        }

        public int SetAvmdFrameColor(int lFrameType, int lColor)
        {
            return -1;
        }

        public int SetAiFrameColor(int lFrameType, int lColor)
        {
            return -1;
        }

        public int SetCongestionFrameEdgeColor(int lFrameType, int lColor)
        {
            return -1;
        }

        public int SetAvmdFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }

        public int SetAiFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }

        public int SetCongestionFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }
        /// <summary>
        /// All four ref arguments are overwritten with 0, and the method still returns true.
        /// </summary>
        public bool GetPosition(ref int sx, ref int sy, ref int ex, ref int ey)
        {
            sx = sy = ex = ey = 0;
            return true;
        }
        public void ClearPosition()
        {
        }


        /// <summary>
        /// Clears the displayed image through the control. Unlike the error 2013 path, it leaves
        /// LeaveImageEnable unchanged.
        /// </summary>
        public void ClearVideoImage()
        {
            this.ClearImage();
        }

        /// <summary>
        /// Display and delete of the AVMD sensing frame report 0 and change nothing.
        /// </summary>
        public int DisplayAvmdSensingFrame(int color, bool selectFrameMove)
        {
            return 0;
        }

        public int DeleteAvmdSensingFrame()
        {
            return 0;
        }

        /// <summary>
        /// The fisheye crop setters and getters in this group return -1 and have no effect.
        /// </summary>
        public int SetFishEyeCropSize(int id, int width, int height)
        {
            return -1;
        }

        public int GetFishEyeCropSize(int id, int sizeType)
        {
            return -1;
        }

        public int SetFishEyeCropPos(int cropNumber, int x, int y, int mode)
        {
            return -1;
        }

        /// <summary>
        /// Returns -9999, not the -1 that the neighbouring fisheye getters return.
        /// </summary>
        public int GetFishEyeCropPos(int cropNumber, int xyType, int mode)
        {
            //東芝カメラの場合にしか呼ばれない
            return -9999;
        }

        public int SetVMDScaleMAX(int minX, int minY, int maxX, int maxY)
        {
            //東芝カメラの場合にしか呼ばれない
            return -1;
        }

        public int SetFishEyeCropPitching(int cropNumber, Double roll, Double pitch, Double yaw)
        {
            return -1;
        }

        /// <summary>
        /// Returns -9999 as a double, in line with GetFishEyeCropPos rather than the -1 getters.
        /// </summary>
        public Double GetFishEyeCropPitching(int cropNumber, int getType)
        {
            return -9999d;
        }

        public int SetFishEyeZoomRatio(int lID, Double dbRatio)
        {
            return -1;
        }

        public Double GetFishEyeZoomRatio(int lID)
        {
            return -1d;
        }

        /// <summary>
        /// Both fisheye info getters return null, so callers must handle a missing PresetInfo or
        /// PtzInfo.
        /// </summary>
        public PresetInfo GetFishEyePresetInfo(int presetNo)
        {
            return null;
        }

        public PtzInfo GetFishEyePtzInfo(int cropNo)
        {
            return null;
        }

        public void SetFishEyePresetInfo(int presetNo, double roll, double pitch, double yaw, double zoom)
        {
        }

        public void SetFishEyePtzInfo(int cropNo, double pan, double tilt, double zoom)
        {
        }

        public void DeleteFishEyePresetInfo()
        {
        }

        public void DeleteFishEyePtzInfo()
        {
        }

        /// <summary>
        /// The VMD area methods report 0 and store nothing.
        /// </summary>
        public int SetVMDAreaColor(int lAreaNo, int lColor)
        {
            return 0;
        }

        public int SetVMDAreaPattern(int lAreaNo, int lPatternNo, int lOrder, int lReserved)
        {
            return 0;
        }

        public int SetVMDArea(int lAreaNo, int lULX, int lULY, int lDRX, int lDRY, int ptn)
        {
            return 0;
        }

        public int DeleteVMDArea(int lAreaNo)
        {
            return 0;
        }

        public void Draw4PtzFrame(int cropNo, bool fourPtzFrameDisp, bool selectFrameMove)
        {
        }

        public void Delete4PtzFrame()
        {
        }

        /// <summary>
        /// The fisheye decode-rate helpers in this group report false and do nothing.
        /// </summary>
        public bool SetFishEyeCropSizeAll(int cropType)
        {
            return false;
        }

        public bool SetFishEyeDecodeMaxRateForType(int cropType)
        {
            return false;
        }

        public bool ClearFishEyeDecodeMaxRate()
        {
            return false;
        }

        public int SetFishEyeCropPosAndZoom(int cropNumber, int x, int y, int mode, double rate)
        {
            return -1;
        }

        #region Function

        /// <summary>
        /// 顔検出枠表示を行う
        /// </summary>
        /// <param name="color">枠の色</param>
        /// <param name="size">枠の太さ</param>
        /// <param name="shapenumber">ID</param>
        /// <param name="basicwidth">解像度の横幅</param>
        /// <param name="basicheight">解像度の縦幅</param>
        /// <param name="x">顔座標x</param>
        /// <param name="y">顔座標y</param>
        /// <param name="width">解像度の横幅</param>
        /// <param name="height">解像度の縦幅</param>
        /// <returns>0:顔検出枠表示実行 </returns>
        public int DrawFaceFrame(int color, int size, int shapenumber, int basicwidth, int basicheight, int x, int y, int width, int height)
        {
            // Reports 0 and draws nothing on this control.
            return 0;
        }

        /// <summary>
        /// 顔検出枠を消去する
        /// </summary>
        /// <param name="shapenumber">ID</param>
        /// <returns>0:顔検出枠非表示の実行</returns>
        public int DeleteFaceFrame(int shapenumber)
        {
            // Reports 0 and removes nothing.
            return 0;
        }

        #endregion

        #region Property

        /// <summary>
        /// Reads as false whatever is assigned.
        /// </summary>
        public bool DragZoomEnable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public int SDStatus
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int ImageFitToControl
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int SmoothFastPlayModeReg
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int SmoothFastPlaySkipModeReg
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// The decode size always reads as 640 by 480, whatever the stream or control size.
        /// </summary>
        public int ImageDecodeWidth
        {
            get
            {
                return 640;
            }
        }

        public int ImageDecodeHeight
        {
            get
            {
                return 480;
            }
        }

        public int RightClickX
        {
            get
            {
                return 0;
            }
        }

        public int RightClickY
        {
            get
            {
                return 0;
            }
        }



        public int MarkerMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int MarkerSize
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public bool RightClickOnDrawingArea
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public int AutoTrackSetting
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int FishEyeDecodeEnabled
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int FishEyeCropMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int FishEyeDecodeMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads as -1, while the other fisheye mode getters read 0.
        /// </summary>
        public int FishEyeReceiveMode
        {
            get
            {
                return -1;
            }
        }

        public int FishEyeImageWidth
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int FishEyeImageHeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int VmdEnable
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int VMDAreaMax
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int FishCropType
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reads as -1. It has no setter.
        /// </summary>
        public int FishEyeInstallationStyle
        {
            get
            {
                return -1;
            }
        }


        public int FishEyeImageDecodeWidth
        {
            get
            {
                return 0;
            }
        }

        public int FishEyeImageDecodeHeight
        {
            get
            {
                return 0;
            }
        }

        public int DotByDotMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int SmoothView
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public int HalfTone
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Does nothing.
        /// </summary>
        public void SetVmdMovableArea()
        { }
        #endregion

        #region 高輝度補正

        /// <summary>
        /// The visibility-enhancement properties accept writes and discard them.
        /// </summary>
        public bool VisibilityEnhancementSettingMode
        {
            set { }
        }

        public bool VisibilityEnhancementSnowEnable
        {
            set { }
        }

        public bool VisibilityEnhancementDtccEnable
        {
            set { }
        }

        public bool VisibilityEnhancementFrmsynEnable
        {
            set { }
        }

        /// <summary>
        /// Each visibility-enhancement method in this region returns 1 without acting on the
        /// control.
        /// </summary>
        public int SetVisibilityEnhancementSnow(int mode, int level)
        {
            return 1;
        }

        public int SetVisibilityEnhancementDtcc(int mode, int level, int brightness, int colorLevel, int size)
        {
            return 1;
        }

        public int SetVisibilityEnhancementFrmsyn(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            return 1;
        }

        public int VisibilityEnhancement(bool isStart, bool isReset)
        {
            return 1;
        }

        public int SetVisibilityEnhancementMaskArea(int sx, int sy, int ex, int ey)
        {
            return 1;
        }

        public int ClearVisibilityEnhancementMaskArea()
        {
            return 1;
        }
        #endregion

        /// <summary>
        /// A stored value that this class does not send to the control.
        /// </summary>
        public int SDSpeed
        {
            get
            {
                return _SDSpeed;
            }
            set
            {
                _SDSpeed = value;
            }
        }

        public bool UsedNetworkMic
        {
            get
            {
                return false;
            }
            set
            {
               _usedNetworMic = value;
            }
        }

        public bool ExtractionAudioIconMode
        {
            get
            {
                return false;
            }
            set
            {
                _extractionAudioIconMode = value;
            }
        }

        public int H264ColorRangeMode
        {
            get
            {
                return 0;
            }
            set
            { }
        }

        /// <summary>
        /// Reads back exactly what was last assigned, false by default.
        /// </summary>
        public bool FrameBorder
        {
            get
            {
                return _frameBorder;
            }
            set
            {
                _frameBorder = value;
            }
        }

        public bool CroppingMode
        {
            get
            {
                return false;
            }
            set
            {
                _croppingMode = value;
            }
        }

        public bool PcMorEnable
        {
            get
            {
                return false;
            }
            set { }
        }

        /// <summary>
        /// The decode-rate, cropping and max-draw-rate methods return 0 and do nothing.
        /// </summary>
        public int SetH264DecodeMaxRate(int no, int resolution, int limit)
        {
            return 0;
        }

        public int SetHEVCDecodeMaxRate(int no, int resolution, int limit)
        {
            return 0;
        }

        public int CroppingView(int id, int srcX, int srcY, int srcWidth, int srcHeight, int dstX, int dstY, int dstWidth, int dstHeight, int showMode, int mode1, int mode2)
        {
            return 0;
        }

        public int DrawCroppingRect(int id, int x, int y, int w, int h, int color, int lineWeight, int circleLineColor, int circleColor, int dotWeight, int mode)
        {
            return 0;
        }

        public int SetCroppingMode(int mode)
        {
            return 0;
        }

        public int UpdateCroppingView(int mode)
        {
            return 0;
        }

        public int SetMaxDrawRate(int maxRate)
        {
            return 0;
        }

        /// <summary>
        /// RawImageWidth and RawImageHeight always read as 0.
        /// </summary>
        public int RawImageWidth
        {
            get
            {
                return 0;
            }
        }

        public int RawImageHeight
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// The MOR mode and area setters return 0 and store nothing.
        /// </summary>
        public int SetMORMode(int mode)
        {
            return 0;
        }

        public int SetMORArea(int id, int type, int color, int imgWidth, int imgHeight, string figinfo)
        {
            return 0;
        }

        public int PCMORInputFramerate
        {
            get
            {
                return 0;
            }
            set
            {
                _pcMORFrameRate = value;
            }
        }

        /// <summary>
        /// Reads as -1.
        /// </summary>
        public int PCMORLearnStat
        {
            get
            {
                return -1;
            }
        }

        public int MORInitialLearnMode
        {
            get
            {
                return 0;
            }
            set { }
        }

        public int StartMORInitialLearn()
        {
            return 0;
        }

        /// <summary>
        /// A plain stored value, null until assigned.
        /// </summary>
        public AsDateTime LastTimePlay
        {
            get
            {
                return _lastTimePlay;
            }
            set
            {
                _lastTimePlay = value;
            }
        }

        public bool MorTextEnable
        {
            get
            {
                return _morTextEnable;
            }
            set
            { }
        }

        /// <summary>
        /// The previous MOR learn image width and height read as 0, and writes are discarded.
        /// </summary>
        public int prevMorLearnImageWidth
        {
            get
            {
                return 0;
            }
            set { }
        }

        public int prevMorLearnImageHeight
        {
            get
            {
                return 0;
            }
            set { }
        }

        public int DebugOutputMode
        {
            get
            {
                return 0;
            }
            set { }
        }

        public void SetDragDrop()
        {
        }

        public int SetEleZoomView(int posX, int posY, int width, int height)
        {
            return 0;
        }

        /// <summary>
        /// C# requires every out argument to be assigned before returning, so all four are set to 0
        /// and the method reports 0.
        /// </summary>
        public int GetViewPosition(out int posX, out int posY, out int width, out int height)
        {
            posX = 0;
            posY = 0;
            width = 0;
            height = 0;
            return 0;
        }

        /// <summary>
        /// Holds the delegate last assigned through NotifyDragDrop, null until then.
        /// </summary>
        NotifyDragDropDelegate _notifyDragDrop;
        public NotifyDragDropDelegate NotifyDragDrop 
        {
            get
            {
                return _notifyDragDrop;
            }
            set
            {
                _notifyDragDrop = value;
            }
        }

        /// <summary>
        /// Implemented explicitly so that IVideoActiveX.Parent maps onto Control.Parent. Setting it
        /// through the interface moves the control to another parent in the WinForms tree.
        /// </summary>
        System.Windows.Forms.Control IVideoActiveX.Parent
        {
            get
            {
                return this.Parent;
            }
            set
            {
                this.Parent = value;
            }
        }

        //幾何アニメ
        public bool FixedEleZoomEnable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        /// <summary>
        /// Always reads as 0.
        /// </summary>
        public int EleZoomMax
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// An auto-property that starts at 0 and reads back whatever is assigned.
        /// </summary>
        public int StreamStatusColor { get; set; }

        /// <summary>
        /// Returns null, so callers must handle a missing PanoramaInfo.
        /// </summary>
        public PanoramaInfo GetFishEyePanoramaInfo()
        {
            return null;
        }
        public void SetFishEyePanoramaInfo(int panoramaStartAngle, int upsideDown, double doublePanoramaStartAngle)
        {
        }
        /// <summary>
        /// FishEyeDoublePanoramaUpsideDown and FishEyeDoublePanoramaStartAngle are auto-properties
        /// that keep assigned values. The neighbouring panorama properties ignore writes and return
        /// fixed values.
        /// </summary>
        public int FishEyeDoublePanoramaUpsideDown
        {
            get;
            set;
        }
        public double FishEyeDoublePanoramaStartAngle
        {
            get;
            set;
        }
        public double FishEyePanoramaStartAngle
        {
            get
            {
                return 0d;
            }
            set
            {
            }
        }
        public double FishEyePanoramaCropPosUpDown
        {
            get
            {
                return 0d;
            }
            set
            {
            }
        }
        /// <summary>
        /// Always reads 1.134464, whatever is assigned.
        /// </summary>
        public double FishEyeDoublePanoramaCropPosUpDown
        {
            get
            {
                return 1.134464d;
            }
            set
            {
            }
        }
        public int FisyEyeCropMoveMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// Always reads 660, and FishEyeSmoothMoveCount below always reads 20. Writes to either are
        /// ignored.
        /// </summary>
        public int FishEyeSmoothMoveTime
        {
            get
            {
                return 660;
            }
            set
            {
            }
        }
        public int FishEyeSmoothMoveCount
        {
            get
            {
                return 20;
            }
            set
            {
            }
        }
        public int FishEyeInstallationStyle2
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }
        /// <summary>
        /// The three electronic-zoom smooth-move properties read as -1 and ignore writes.
        /// </summary>
        public int EleZoomCropMoveMode
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }
        public int EleZoomSmoothMoveTime
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }
        public int EleZoomSmoothMoveCount
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }
        public bool FisheyeSmoothMoving
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
        public int SetFishEyeDecodeModeAndInstallationStyle2(int mode, int style)
        {
            return 0;
        }

        public bool Fish3DVisible
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// A nullable enum that is always null here, so callers must handle the "no dewarp type"
        /// case.
        /// </summary>
        public IMAGE_TYPES? DewarpImageType
        {
            get
            {
                return null;
            }
        }

        public void Fish3DPTZ(int pan, int tilt, int zoom)
        {
        }

        public void SetInstallationPositionForFish3D(int installationMethodDisplay)
        {
        }

        public void RegistDisplayStateInfo()
        {
        }

        public void SetDisplayStateInfo()
        {
        }

        /// <summary>
        /// Every out argument must be assigned before returning, so all nine are set to zero.
        /// </summary>
        public void GetDisplayStateInfo(out int cameraId, out double horizontalTransform, out double verticalTransform, out double horizontalTransformWall, out double verticalTransformWall, out double fieldOfView, out int viewMode, out int cameraModel, out int cameraMountingPosition)
        {
            cameraId = 0;
            horizontalTransform = 0d;
            verticalTransform = 0d;
            horizontalTransformWall = 0d;
            verticalTransformWall = 0d;
            fieldOfView = 0d;
            viewMode = 0;
            cameraModel = 0;
            cameraMountingPosition = 0;
        }

        public void SetDisplayStateInfoPlayContinue(int cameraId, double horizontalTransform, double verticalTransform, double horizontalTransformWall, double verticalTransformWall, double fieldOfView, int viewMode, int cameraModel, int cameraMountingPosition)
        {
        }

        public void Fish3DPTZReset()
        {
        }
        /// <summary>
        /// Reads as false whatever is assigned.
        /// </summary>
        public bool Thinning
        {
            get
            {
                return false;
            }
            set
            {
            }
        }
    }
}
