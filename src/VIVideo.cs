/*
 * Wraps the UserVIAPI viewer as a video control that implements IVideoActiveX, so callers drive
 * live view and recorded playback through one interface. StartLive, Play, PlayControl, StopLive
 * and StopPlay first go through svOpen, which opens the server connection once and caches that in
 * _serverOpen, and only then call into the base viewer. StartLive and Play also start a background
 * watcher that checks display resolution every 500 ms and switches the base viewer's fast decode
 * mode. Events from the base viewer are logged, partly folded into local state (buffering, record
 * gaps, frame times) and re-raised with this control as sender. EquipmentId must be set before
 * frame dates are read, because its setter caches the timezone those dates use. Many interface
 * members return fixed values without calling the viewer.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Threading.Tasks;

using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DateLib;
using System.Globalization;
using System.Resources;
using ASM970.Lib.VIApi;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// The class is a UserControl, since UserControl returns this, and a host for the viewer's
    /// events; ActiveX-era members are kept for the interface.
    /// </summary>
    public class VIVideo : UserVIAPI, IVideoActiveX
    {
        //キャッシュ可否フラグ
        private bool _leaveImageEnable = false;

        // 表示空間の高さ
        private int _viewHeight = 0;

        // 表示空間の幅
        private int _viewWidth = 0;

        // ステータスバー表示
        private int _showStreamStatus = 0;

        // 受信方法(0=UDPマルチ、1=TCPマルチ、2=UDPシングル、3=TCPシングル)
        private int _accessType = 0;

        // プロクシフラグ
        private string _proxyName = "";

        // プロクシポート
        private int _proxyPort = 0;

        // 録画データ再生=0・ライブ再生=1
        private int _showMode = 0;

        // フレーム番号
        private int _frameNo = 0;

        //次の録画データの開始日時
        private int _nextFrameTimeZone;

        //次の録画データの開始日時
        private string _nextFrameDate = "";

        //次の録画データの開始フレーム番号
        private int _nextFrameNo = 0;

        //録画データNO.
        private string _recordNo = "";

        //MPEG4復号方法切り替え
        private int _mpeg4DecMode = 0;

        //動画形式(MJPEG=1・MPEG4①=2・MPEG4②=3・MPEG4③=4・SVC-H.264=5)
        private int _imageFormat = 0;
        /// <summary>
        /// UID part of HttpURL. A value of 0 leaves "UID=" empty in the built URL, and parsing an
        /// empty UID sets it back to 0.
        /// </summary>
        private uint _uid = 0;
        /// <summary>
        /// POS part of HttpURL, exposed read-only through CameraCh; 0 and an empty POS map to each
        /// other the same way as _uid.
        /// </summary>
        private uint _cameraCh = 0;
        
        //サーバーオープン済み
        private bool _serverOpen = false;

        // バッファリング標示：0=非表示、1=表示
        private bool _buffering = false;

        //防犯信号取得状態設定
        private int _videoLossState = 0;           //0:取得しない、1:通常、2:端点1/2オープン、3:端点1/2ショート、4:端点3/4オープン、5:端点3/4ショート

        //カメラ接続状態の設定
        private int _connectionState = 0;          //0:取得する、1:エラー

        //録画ギャップ状態
        private int _archiveAlarmState = 0;        //0:録画ギャップなし、1:録画ギャップ

        /// <summary>
        /// Holds the continuation task chained after the live watcher, not the watcher itself. Null
        /// means no watcher is running; the continuation sets it back to null when the watcher
        /// ends.
        /// </summary>
        private Task tskLiveStatusWatch = null;
        /// <summary>
        /// Same role as tskLiveStatusWatch, for the playback watcher that drives FastPlayMode.
        /// </summary>
        private Task tskPlayStatusWatch = null;
        /// <summary>
        /// Created fresh on each StartLiveStatusWatch, cancelled by StopLiveStatusWatch, then
        /// disposed and nulled either by the watcher's continuation or by Dispose.
        /// </summary>
        private CancellationTokenSource ctsLiveStatusWatch = null;
        /// <summary>
        /// Token source for the playback watcher, with the same lifecycle as ctsLiveStatusWatch.
        /// </summary>
        private CancellationTokenSource ctsPlayStatusWatch = null;

        /// <summary>
        /// Set through EquipmentId, which also loads the timezone; ChannelNo reads it together with
        /// _cameraId.
        /// </summary>
        private int _equipmentId;
        private int _cameraId;
        private string _macAddr;
        /// <summary>
        /// Starts as Disconnect in the constructor. It becomes Live or Play only when the base
        /// start call returns 0, and goes back to Disconnect on StopLive or StopPlay.
        /// </summary>
        private VideoActiveXStatus _status;
        private int _monitor;
        private bool _sequence;
        private int _dotByDot;
        private int _streamType;
        private int _execStreamType;
        /// <summary>
        /// The raw RecType from the last record status event, cast into RecordStatus; it is updated
        /// on every event, not only on gaps.
        /// </summary>
        private RecordStatus _isRecordGap;
        /// <summary>
        /// Written only by NowFrameDate while PlayStatus is not Stop, so FrameDate stays null until
        /// NowFrameDate has been read during live view or playback.
        /// </summary>
        private AsDateTime _lastPlayFrameDate;
        /// <summary>
        /// Set from frame status events with status 1.
        /// </summary>
        private string _lastFrameDate;
        /// <summary>
        /// Set from frame status events with status 0.
        /// </summary>
        private string _startFrameDate;
        private bool _isRecordEnd;
        /// <summary>
        /// Cached from the equipment record in the EquipmentId setter and passed to every
        /// AsDateTime that NowFrameDate builds; it stays 0 until EquipmentId is set.
        /// </summary>
        private int _timezone;
        /// <summary>
        /// Always called through BeginInvoke. A subscriber's exception is thus handed to
        /// ExceptionManager on another thread, and the viewer callback that caught it returns
        /// normally.
        /// </summary>
        private ThrowExceptionDelegate ThrowException;
        /// <summary>
        /// The level exactly as the caller set it; the base volume it maps to is kept separately by
        /// the base viewer.
        /// </summary>
        private int _volumeLevel;
        private int _muteLevel;
        private bool _audioPossibleScreen;
        private bool _audioIconDisplayMonitor;
        private int _avmdFrameValid;
        private int _traceLineValid;
        private int _traceLineColor;
        private int _traceLineSize;
        private int _faceFrameValid;
        private int _SDSpeed;
        private bool _usedNetworMic;
        private bool _extractionAudioIconMode;
        private bool _frameBorder;
        private bool _croppingMode;
        private AsDateTime _lastTimePlay;

        //特殊設定(バッファリング状態)
        public int VideoLossState
        {
            get { return _videoLossState; }
            set { _videoLossState = value; }
        }

        public int ConnectionState
        {
            get { return _connectionState; }
            set { _connectionState = value; }
        }

        public int ArchiveAlarmState
        {
            get { return _archiveAlarmState; }
            set { _archiveAlarmState = value; }
        }

        //特殊設定
        public bool BufferingState
        {
            // True from alarm parameter 2002 until 2003 arrives; only VIVideo_Alarm changes it.
            get { return _buffering; }
        }

        public int EquipmentId
        {
            get { return _equipmentId; }
            set {
                // Setting the id also loads the equipment record and caches its TimeZone into
                // _timezone. Set it before reading NowFrameDate, or the dates are built with a
                // timezone of 0.
                _equipmentId = value;
                EquipmentModel equipmentModel = null;
                ASDBRemoteObjectWrapper.GetEquipmentInfo(_equipmentId, ref equipmentModel);
                _timezone = equipmentModel.TimeZone;
            }
        }
        public int CameraId
        {
            get { return _cameraId; }
            set { _cameraId = value; }
        }

        public short ChannelNo
        {
            get
            {
                // Resolved on each read from the current equipment and camera ids, so both must be
                // set first.
                return EquipmentManager.GetCameraKeyFromId(_equipmentId, _cameraId).ChannelNo;
            }
        }
        public AxHost AxHost
        {
            // No ActiveX host exists here; callers reach the control itself through UserControl.
            get{ return null;}
        }
        public UserControl UserControl
        {
            get{return this;}
        }
        

        public string MacAddr
        {
            get { return _macAddr; }
            set { _macAddr = value; }
        }
        public AsDateTime NowFrameDate
        {
            get
            {
                // FrameTime is read from the base viewer at call time. Null or empty yields null
                // and leaves _lastPlayFrameDate untouched.
                string frameTime = FrameTime;

                if (!string.IsNullOrEmpty(frameTime))
                {
                    //日付書式で取得される値でAsDateTimeオブジェクト生成
                    frameTime = frameTime.Substring(0, 19) + "." + frameTime.Substring(20);
                    // The string was just rebuilt as its first 19 characters, a '.', then
                    // everything after index 19. This swaps the single separator before the
                    // milliseconds for a dot so DateTime.Parse reads them as a fraction, which
                    // needs FrameTime to be at least 20 characters long.
                    DateTime dt = DateTime.Parse(frameTime, CultureInfo.InvariantCulture);

                    // Reformatted into a fixed layout so the fields below can be cut by position:
                    // year at 0, month at 5, day at 8, hour at 11, minute at 14, second at 17.
                    frameTime = dt.ToString("yyyy/MM/dd HH:mm:ss:fff");
                    // 日付補正判断
                    if (19 <= frameTime.Length)
                    {
                        int year, month, day, hour, minute, second;
                        if (int.TryParse(frameTime.Substring(0, 4), out year)
                        && int.TryParse(frameTime.Substring(5, 2), out month)
                        && int.TryParse(frameTime.Substring(8, 2), out day)
                        && int.TryParse(frameTime.Substring(11, 2), out hour)
                        && int.TryParse(frameTime.Substring(14, 2), out minute)
                        && int.TryParse(frameTime.Substring(17, 2), out second))
                        {
                            // The daylight-saving flag handed to AsDateTime is false for every
                            // frame.
                            bool isDst = false;

                            // Milliseconds are not carried over, so a frame at 12:34:56:789
                            // becomes 12:34:56.
                            DateTime tempDt = new DateTime(year, month, day, hour, minute, second);

                            //AsDateTimeオブジェクトのコンストラクタは日単位までの文字列か、DateTime型しか受け付けないので生成したDateTimeを渡す
                            AsDateTime result = new AsDateTime(tempDt, _timezone, isDst);

                            //再生状態なら最終再生フレーム日付を更新
                            if (this.PlayStatus != ASMPlayStatus.Stop)
                            {
                                // The date is cached for FrameDate only while the viewer is not
                                // stopped; a stopped viewer still returns a fresh date but keeps
                                // the old cached one.
                                _lastPlayFrameDate = result;
                            }
                            return result;
                        }
                        else
                        {
                            // Reached when any of the six fields fails to parse; execution then
                            // falls through to return null.
                            APLog.Print("WebVideoActiveX", APLog.LogLevel.Error, "FrameDate異常:" + frameTime);
                        }
                    }

                }
                return null;
            }
        }
        public AsDateTime FrameDate
        {
            // Returns the last date cached by NowFrameDate during live view or playback, without
            // asking the viewer.
            get { return _lastPlayFrameDate; }
        }
        public string LastFrameTime
        {
            get { return _lastFrameDate; }
            set { _lastFrameDate = value; }
        }
        public string StartFrameTime
        {
            get { return _startFrameDate; }
            set { _startFrameDate = value; }
        }
        public bool IsRecordEnd
        {
            get { return _isRecordEnd; }
            set { _isRecordEnd = value; }
        }
        public VideoActiveXStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public Lorvolin.Bus.Asx.FW.Equipments.ElectronicZoomValue ElectronicZoom
        {
            get
            {
                // The base viewer stores the ratio itself (1, 2 or 4). Any other value, for
                // example 3, reads back as 1:1.
                switch (base.EleZoom)//Winodwsと定数の開始位置が異なるので注意
                {
                    case 1://1.0
                        return ElectronicZoomValue.Eleczoom_1_1;
                    case 2://2.0
                        return ElectronicZoomValue.Eleczoom_2_1;
                    case 4://4.0
                        return ElectronicZoomValue.Eleczoom_4_1;
                    default:
                        return ElectronicZoomValue.Eleczoom_1_1;
                }
            }
            set
            {
                // The reverse mapping; an enum value outside the three listed writes 1 to the
                // base.
                switch (value)//Winodwsと定数の開始位置が異なるので注意
                {
                    case ElectronicZoomValue.Eleczoom_1_1:
                        base.EleZoom = 1;
                        break;
                    case ElectronicZoomValue.Eleczoom_2_1:
                        base.EleZoom = 2;
                        break;
                    case ElectronicZoomValue.Eleczoom_4_1:
                        base.EleZoom = 4;
                        break;
                    default:
                        base.EleZoom = 1;
                        break;
                }
            }
        }
        public ContextMenuStrip ContextMenuStrip
        {
            // Because UserControl is this, this is the control's own menu; the mouse handlers
            // check it to show the menu on right-click and to hold back click events while it is
            // visible.
            get { return UserControl.ContextMenuStrip; }
            set { UserControl.ContextMenuStrip = value; }
        }
        public object Tag
        {
            get { return UserControl.Tag; }
            set { UserControl.Tag = value; }
        }
         public int Monitor
        {
            get { return _monitor; }
            set { _monitor = value; }
        }
        public bool Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }
        public int VMREnable
        {
            get
            {
                // Returns the raw DispMode, not the value written: setting 4 reads back as 1, and
                // setting 3 reads back as 0.
                return base.DispMode;
            }
            set
            {
                // Only the value 4 selects DispMode 1; every other value, including 1, selects 0.
                if (value == 4)
                {
                    base.DispMode = 1;
                }
                else
                {
                    base.DispMode = 0;
                }

            }

        }
        /// <summary>
        /// キャッシュ可否フラグ
        /// </summary>
        public int LeaveImageEnable
        {
            get
            {
                // Normalized on read: writing 5 stores true and reads back as 1.
                return _leaveImageEnable ? 1 : 0;
            }
            set
            {
                if(value == 0)
                {
                    _leaveImageEnable = false;
                }
                else
                {
                    _leaveImageEnable = true;
                }
            }
        }
        public int StreamType
        {
            get { return _streamType; }
            set { _streamType = value; }
        }
        public int ExecStreamType
        {
            get { return _execStreamType; }
            set { _execStreamType = value; }
        }
        public int DotByDot
        {
            get { return _dotByDot; }
            set { 
                _dotByDot = value;
            }
        }
        public RecordStatus IsRecordGap
        {
            get { return _isRecordGap; }
            set { _isRecordGap = value; }
        }
        public bool ServerOpen
        {
            // Set true only by a successful svOpen and cleared by svClose or Dispose.
            get { return _serverOpen; }
        }
        public int SDRecordingState1
        {
            // Both SD recording states are reported as 0.
            get { return 0; }
        }
        public int SDRecordingState2
        {
            get { return 0; }
        }
        #region コンストラクタ
        /// <summary>
        /// Sets the initial Disconnect status, turns on the viewer's reporting flags, subscribes
        /// the handlers that translate viewer events into this control's events, then creates the
        /// control.
        /// </summary>
        public VIVideo()
        {
            // インスタンス生成時のみ設定する
            _status = VideoActiveXStatus.Disconnect;
            // Turns on, one by one, the enable flags matching the ev* events subscribed below.
            base.ErrorEnable = 1;
            base.ClickEnable = 1;
            base.DblclickEnable = 1;
            base.MouseDownEnable = 1;
            base.MouseMoveEnable = 1;
            base.MouseUpEnable = 1;
            base.MouseWheelEnable = 1;
            base.AlarmEnable = 1;
            base.DownloadStatusEnable = 1;
            base.PlayStatusEnable = 1;
            base.RecordStatusEnable = 1;
            base.FrameStatusEnable = 1;
            base.SearchStatusEnable = 1;
            //ASMVideoLiteのイベント購読を開始
            base.evMouseClick += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_ClickEvent);
            // Mouse events come back out of the public Click, DoubleClick, MouseDown, MouseMove,
            // MouseUp and MouseWheel events with WinForms argument types.
            base.evMouseDblclick += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_DblClick);
            base.evMouseDown += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseDownEvent);
            base.evMouseMove += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseMoveEvent);
            base.evMouseUp += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseUpEvent);
            base.evMouseWheel += new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseWheelEvent);
            // Once the window handle exists, the handle-created handler reapplies the current size
            // the same way OnSizeChanged does.
            this.HandleCreated += new EventHandler(VIVideo_HandleCreated);

            // Status events are logged and re-raised as the VI* events with this control as
            // sender.
            base.evError += new EventHandler<ASM970.Lib.VIApi.ErrorArgs>(VIVideo_Error);
            base.evAlarm += new EventHandler<ASM970.Lib.VIApi.AlarmType>(VIVideo_Alarm);
            base.evDownloadStatus += new EventHandler<ASM970.Lib.VIApi.DownloadStatus>(VIVideo_DownloadStatus);
            base.evPlayStatus += new EventHandler<ASM970.Lib.VIApi.PlayStatusArgs>(VIVideo_PlayStatus);
            base.evRecordStatus += new EventHandler<ASM970.Lib.VIApi.RecordStatus>(VIVideo_RecordStatus);
            base.evSearchStatus += new EventHandler<ASM970.Lib.VIApi.SearchStatus>(VIVideo_SearchStatus);
            base.evFrameStatus += new EventHandler<ASM970.Lib.VIApi.FrameStatus>(VIVideo_FrameStatus);

            // 例外を投げるための関数
            this.ThrowException = new ThrowExceptionDelegate(ThrowExceptionFunc);
            // Called last, after every handler is attached, so events raised during creation
            // already reach them.
            CreateControl();            //Userコントロールの初期化
        }
        #endregion

        #region destructor


        /// <summary>
        /// The IsDisposed guard makes a second call do nothing. Handlers are detached, the open
        /// flag is cleared, both watchers are cancelled and their token sources disposed, and only
        /// then is the base disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.IsDisposed)
            {
                //ASMVideoLiteのイベント購読解除
                base.evMouseClick -= new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_ClickEvent);
                base.evMouseDblclick -= new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_DblClick);
                base.evMouseDown -= new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseDownEvent);
                base.evMouseUp -= new EventHandler<ASM970.Lib.VIApi.MouseArgs>(VIVideo_MouseUpEvent);
                this.HandleCreated -= new EventHandler(VIVideo_HandleCreated);

                base.evError -= new EventHandler<ASM970.Lib.VIApi.ErrorArgs>(VIVideo_Error);
                base.evAlarm -= new EventHandler<ASM970.Lib.VIApi.AlarmType>(VIVideo_Alarm);
                base.evDownloadStatus -= new EventHandler<ASM970.Lib.VIApi.DownloadStatus>(VIVideo_DownloadStatus);
                base.evPlayStatus -= new EventHandler<ASM970.Lib.VIApi.PlayStatusArgs>(VIVideo_PlayStatus);
                base.evRecordStatus -= new EventHandler<ASM970.Lib.VIApi.RecordStatus>(VIVideo_RecordStatus);
                base.evSearchStatus -= new EventHandler<ASM970.Lib.VIApi.SearchStatus>(VIVideo_SearchStatus);
                base.evFrameStatus -= new EventHandler<ASM970.Lib.VIApi.FrameStatus>(VIVideo_FrameStatus);
                _serverOpen = false;
                GC.Collect();
                // Cancellation has to come before the token sources are disposed below, because
                // Cancel on a disposed CancellationTokenSource throws ObjectDisposedException.
                StopLiveStatusWatch();
                StopPlayStatusWatch();
                // The watcher continuations also dispose and null these sources when they run, so
                // each is checked for null before disposal.
                if (ctsLiveStatusWatch != null)
                {
                    ctsLiveStatusWatch.Dispose();
                    ctsLiveStatusWatch = null;
                }
                if (ctsPlayStatusWatch != null)
                {
                    ctsPlayStatusWatch.Dispose();
                    ctsPlayStatusWatch = null;
                }

                //UserControlクラスDispose
                base.Dispose(disposing);
            }
        }
        #endregion

        #region 機器サーバー関連
        /// <summary>
        /// オープン処理
        /// </summary>
        /// <returns>成功したらオープン済みにしてtrue</returns>
        public bool svOpen()
        {
            if (_serverOpen == false)
            {
                // The HTTP timeout is set before every open attempt, not once per instance.
                this.HttpTimeout = 5;

                var r = base.Open();
                // Any non-negative result counts as success. A failure leaves the flag false, so
                // the next call through svOpen tries to open again.
                if (r >= 0)
                {
                    _serverOpen = true;
                }
            }

            // Returns the cached state; StartLive, Play, PlayControl, StopLive and StopPlay all do
            // nothing unless this is true.
            return _serverOpen;
        }

        /// <summary>
        /// クローズ処理
        /// </summary>
        /// <returns>クローズ後のオープン状態</returns>
        public bool svClose()
        {
            // Closes only when open; a repeated call skips base.Close and still returns false.
            if (_serverOpen == true)
            {
                base.Close();
                _serverOpen = false;
            }
            return _serverOpen;
        }
        #endregion

        #region マウスイベント
        /// <summary>表示領域がクリックされたとき発生</summary>
        //パブリックでイベント宣言して外部にtriggerを渡して外部で処理できるようにしている
        public event EventHandler Click;
        /// <summary>
        /// These events are raised with the sender the viewer passed, not with this control;
        /// MouseClick carries the button and position, while Click carries plain EventArgs.
        /// </summary>
        public event MouseEventHandler MouseClick;//MouseClickイベントはC#コンポーネントのみで使用
        public event EventHandler DoubleClick;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseWheel;
        /// <summary>
        /// Raised from OnPreviewKeyDown after the base handling runs.
        /// </summary>
        public event PreviewKeyDownEventHandler PreviewKeyDown;

        /// <summary>
        /// 表示空間がクリックされたときに発生
        /// </summary>
        private void VIVideo_ClickEvent(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            // Button code 2 is the right button (see ToMouseButtons). The menu opens at the click
            // position relative to this control.
            if(ContextMenuStrip != null && e.Button == 2)
            {
                ContextMenuStrip.Show(this, e.X, e.Y);
            }

            // After the menu is shown it is visible, so the right-click that opened it raises
            // neither Click nor MouseClick; any click while the menu is still open is held back
            // the same way.
            if (ContextMenuStrip == null || ContextMenuStrip.Visible == false)
            {
                if (Click != null)
                {
                    try
                    {
                        Click(sender, new EventArgs());
                    }
                    catch (Exception ex)
                    {
                        // A subscriber exception is queued to ExceptionManager instead of
                        // propagating into the viewer, and MouseClick below is still attempted.
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
                if (MouseClick != null)
                {
                    try
                    {
                        // Reports a click count of 1 and a wheel delta of 0; the button code goes
                        // through ToMouseButtons.
                        MouseClick(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                    }
                    catch (Exception ex)
                    {
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }
        /// <summary>
        /// 表示空間がダブルクリック時に発生。
        /// </summary>
        private void VIVideo_DblClick(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            // The double click is also held back while the context menu is visible, so a double
            // right-click that opens the menu raises nothing here.
            if (DoubleClick != null)
            {
                if (ContextMenuStrip == null || ContextMenuStrip.Visible == false)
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
        /// 表示空間でマウスのボタンを押したときに発生。
        /// </summary>
        private void VIVideo_MouseDownEvent(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            if (MouseDown != null)
            {
                try
                {
                    // The same pattern as MouseClick: a click count of 1, a delta of 0, and
                    // exceptions routed to ExceptionManager.
                    MouseDown(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// 表示空間上でマウスが移動したときに発生。
        /// </summary>
        private void VIVideo_MouseMoveEvent(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            if (MouseMove != null)
            {
                try
                {
                    // Fires for every move the viewer reports, with the button code of that
                    // report.
                    MouseMove(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// 表示空間でマウスのボタンを離したときに発生。
        /// </summary>
        private void VIVideo_MouseUpEvent(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            if (MouseUp != null)
            {
                try
                {
                    MouseUp(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        /// <summary>
        /// 表示空間でマウスホイール発生時に発生。
        /// </summary>
        private void VIVideo_MouseWheelEvent(Object sender, ASM970.Lib.VIApi.MouseArgs e)
        {
            if (MouseWheel != null)
            {
                try
                {
                    // Only the wheel handler passes the viewer's wheel amount through as the
                    // delta.
                    MouseWheel(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, e.Wheel));
                }
                catch (Exception ex)
                {
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }
        #endregion

        #region 機器サーバー制御伝達
        /// <summary>エラー発生時に発生</summary>
        public event EventHandler<ASM970.Lib.EvApi.ErrorArgs> EvError;
        /// <summary>
        /// Carries a copy of the viewer's error data with this control as sender.
        /// </summary>
        public event EventHandler<ASM970.Lib.VIApi.ErrorArgs> VIError;

        /// <summary>再生ステータス情報発生時に発生</summary>
        public event EventHandler<ASM970.Lib.EvApi.PlayStatusArgs> EvPlayStatus;
        public event EventHandler<ASM970.Lib.VIApi.PlayStatusArgs> VIPlayStatus;
        /// <summary>録画ステータス情報発生時に発生</summary>
        public event EventHandler<ASM970.Lib.EvApi.RecordStatus> EvRecordStatus;
        public event EventHandler<ASM970.Lib.VIApi.RecordStatus> VIRecordStatus;
        /// <summary>ダウンロード通知発生時に発生</summary>
        public event EventHandler<ASM970.Lib.EvApi.DownloadStatus> EvDownloadStatus;
        public event EventHandler<ASM970.Lib.VIApi.DownloadStatus> VIDownloadStatus;

        /// <summary>アラーム情報通知発生時に発生</summary>
        public event EventHandler<ASM970.Lib.EvApi.AlarmType> EvAlarm;
        public event EventHandler<ASM970.Lib.VIApi.AlarmType> VIAlarm;

        public event EventHandler<ASM970.Lib.EvApi.SearchStatus> EvSearchStatus;
        public event EventHandler<ASM970.Lib.VIApi.SearchStatus> VISearchStatus;

        public void VIVideo_Error(object sender, ASM970.Lib.VIApi.ErrorArgs e)
        {
            // Every error, including the filtered timeout, is written to the log first.
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_Errorイベント エラーコード=" + e.ErrorCode.ToString() + "・エラーの説明=" + e.Description);
            // 応答待ちタイムアウト(-17)以外を通知する
            if (e.ErrorCode != -17)
            {
                // Only code -17 is dropped after logging; every other code reaches VIError
                // subscribers.
                if (VIError != null)
                {
                    // Only the code, description, server address and camera id from the detail are
                    // copied into the forwarded arguments.
                    ASM970.Lib.VIApi.ErrorArgs args = new ASM970.Lib.VIApi.ErrorArgs(e.ErrorCode, e.Description, e.Detail.ServerIPA, e.Detail.CameraID);
                    VIError(this, args);
                    args = null;
                }
            }
        }

        public void VIVideo_PlayStatus(object sender, ASM970.Lib.VIApi.PlayStatusArgs e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_PlayStatusイベント ステータスコード=" + e.Status.ToString());
            if (VIPlayStatus != null)
            {
                // Forwards only the status value.
                ASM970.Lib.VIApi.PlayStatusArgs args = new ASM970.Lib.VIApi.PlayStatusArgs(e.Status);
                VIPlayStatus(this, args);
            }
        }

        public void VIVideo_RecordStatus(object sender, ASM970.Lib.VIApi.RecordStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_RecordStatusイベント RecTime=" + e.RecTime + ", NextRecTime=" + e.NextRecTime + ", RecType=" + e.RecType.ToString());
            // Stored before the gap check, so IsRecordGap follows every record status event and
            // not just gaps.
            _isRecordGap = (RecordStatus)e.RecType;

            // RecType 2 marks a gap; a gap with a null NextRecTime skips both the date update and
            // BlackImage.
            if (e.RecType == 2//Gap
            && e.NextRecTime != null)
            {
                if (e.NextRecTime != "")
                {
                    //ASM_VIの日付は「2016/08/06 07:03:24.504」の様な形式でタイムゾーンDSTオフセットが入っていないので強引に切り出す
                    DateTime tmpDateTime = DateTime.Parse(e.NextRecTime, CultureInfo.InvariantCulture);
                    // Stored with ':' before the milliseconds, the layout NowFrameDate also
                    // produces, so a value ending 07:03:24.504 is kept ending 07:03:24:504. A
                    // value that cannot be parsed throws out of this handler.
                    _nextFrameDate = tmpDateTime.ToString("yyyy/MM/dd HH:mm:ss:fff");
                }
                else
                {
                    // An empty next time is stored as empty, clearing any earlier value.
                    _nextFrameDate = e.NextRecTime;
                }


                //ギャップ時最終フレームを残らないようにする
                EventArgs eventArgs = new EventArgs();
                if (BlackImage != null)
                {
                    // BlackImage subscribers run before VIRecordStatus subscribers, so the last
                    // frame is cleared before the gap is announced.
                    BlackImage(this, eventArgs);
                }
            }

            if (VIRecordStatus != null)
            {
                // All five record fields are copied, including both DST flags.
                ASM970.Lib.VIApi.RecordStatus args = new ASM970.Lib.VIApi.RecordStatus(e.RecType, e.RecTime, e.IsDst, e.NextRecTime, e.IsDstNext);
                VIRecordStatus(this, args);
            }
        }

        public void VIVideo_DownloadStatus(object sender, ASM970.Lib.VIApi.DownloadStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_DownloadStatusイベント");
            if (VIDownloadStatus != null)
            {
                // Forwards the download status and the audio flag.
                ASM970.Lib.VIApi.DownloadStatus args = new ASM970.Lib.VIApi.DownloadStatus(e.Status, e.Audio);
                VIDownloadStatus(this, args);
            }
        }

        public void VIVideo_Alarm(object sender, ASM970.Lib.VIApi.AlarmType e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_Alarmイベント パラメータ値=" + e.Param.ToString() + " アラーム値=" + e.Value.ToString());

            // Parameter 2002 starts buffering and 2003 ends it; any other parameter leaves
            // BufferingState as it was, but is still forwarded.
            switch(e.Param)
            {
                case 2002: //バッファリング開始
                    _buffering = true;
                    break;

                case 2003: //バッファリング終了
                    _buffering = false;
                    break;

                default:
                    break;
            }

            if (VIAlarm != null)
            {
                // All twelve alarm fields are copied into a new argument object for subscribers.
                ASM970.Lib.VIApi.AlarmType args = new ASM970.Lib.VIApi.AlarmType(e.Param, e.Value, e.Length, e.Camera, e.Time, e.Ms, e.Type, e.Flags,
                                                                 e.Trigger, e.TimeEnd, e.MsEnd, e.CameraIndex);
                VIAlarm(this, args);
                args = null;
            }
        }

        public void VIVideo_SearchStatus(object sender, ASM970.Lib.VIApi.SearchStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_SearchStatusイベント ステータスコード=" + e.Status.ToString());
            if (VISearchStatus != null)
            {
                // Forwards only the search status value.
                ASM970.Lib.VIApi.SearchStatus args = new ASM970.Lib.VIApi.SearchStatus(e.Status);
                VISearchStatus(this, args);
            }
        }

        /// <summary>
        /// コントロール表示
        /// </summary>
        private void VIVideo_HandleCreated(object sender, EventArgs e)
        {
            // Reapplies the current size through the Width and Height setters once the handle
            // exists.
            Width = Width;
            Height = Height;
        }

        /// <summary>
        /// フレームステータスイベント
        /// </summary>
        private void VIVideo_FrameStatus(object sender, ASM970.Lib.VIApi.FrameStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Info, "EvVideo.EvVideo_FrameStatusイベント ステータスコード=" + e.Status.ToString());

            // Status 0 stores the time as StartFrameTime and status 1 as LastFrameTime; other
            // statuses are only logged.
            switch (e.Status)
            {
                case 0: //次フレーム取得イベント
                    _startFrameDate = e.FrameTime;
                    break;
                case 1: //前フレーム取得イベント
                    _lastFrameDate = e.FrameTime;
                    break;
            }
        }
        #endregion

        #region プライベートメンバー
        /// <summary>
        /// 例外を投げるイベント
        /// </summary>
        /// <param name="e">例外</param>
        private delegate void ThrowExceptionDelegate(Exception e);
        /// <summary>
        /// Runs on whatever thread BeginInvoke uses, not on the viewer's event thread.
        /// </summary>
        private void ThrowExceptionFunc(Exception e)
        {       
            ExceptionManager.Instance.ThrowException(e);
        }
        #endregion

        #region OnSizeChangedオーバーライド
        ///<summary>
        ///描画サイズ変更時に呼ばれる
        ///</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Base handling runs first so the Resize event fires before the size is reapplied.
            base.OnSizeChanged(e);

            Width = Width;
            Height = Height;
        }
        #endregion

        #region IEqipment メンバー
        /// <summary>
        /// マウスボタンの変換処理
        /// </summary>
        /// <param name="button">ボタンID</param>
        /// <returns>MouseButtons列挙体</returns>
        private static MouseButtons ToMouseButtons(int button)
        {
            // Only the exact codes 1, 2 and 4 map to a button; a combined code such as 3 becomes
            // None.
            switch (button)
            {
                case 1: //左ボタン
                    return MouseButtons.Left;
                case 2: //右ボタン
                    return MouseButtons.Right;
                case 4: //中ボタン
                    return MouseButtons.Middle;
                default:
                    return MouseButtons.None;
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Base handling runs first, then subscribers receive the same arguments with this
            // control as sender.
            base.OnPreviewKeyDown(e);

            if (PreviewKeyDown != null)
            {
                this.PreviewKeyDown(this, e);
            }
        }

        /// <summary>
        /// Accepts the arguments and changes nothing.
        /// </summary>
        public void SetDecodeMemory(int lDecodeSize, int lVideoType)
        {
        }

        /// <summary>
        /// Only cameraId, cast to uint, reaches the base call; the two interval arguments are not
        /// passed on.
        /// </summary>
        public int StartLive(int lGetInterval, int lShowInterval, int cameraId)
        {
            int retValue = -1;
            if (svOpen() == true)
            {
                retValue = base.StartLive((uint)cameraId);
                // Status changes to Live only when the base call returns 0; on any other result it
                // keeps its previous value.
                if (retValue == 0)
                {
                    _status = VideoActiveXStatus.Live;
                }
                // The watcher starts once the server is open, even when the live start failed; a
                // watcher that is already running makes this call return at once.
                StartLiveStatusWatch();
            }

            // Returns -1 when the server could not be opened, otherwise the base result.
            return retValue;
        }

        public int StartMultiLive()
        {
            // The watcher starts before the base call and without svOpen, so it runs even if the
            // multi-live start fails.
            StartLiveStatusWatch();
            return base.StartMultiLive();
        }

        public void StopPlay()
        {
            if (svOpen() == true)
            {
                // PlayControl(0, 0) is the stop command. Status becomes Disconnect whatever the
                // base returns, and the playback watcher keeps running.
                base.PlayControl(0, 0); //停止
                _status = VideoActiveXStatus.Disconnect;
            }
        }
        public void StopLive()
        {
            if (svOpen() == true)
            {
                // The live watcher keeps polling after this; in this class only Dispose cancels
                // it.
                base.StopLive();
                _status = VideoActiveXStatus.Disconnect;
            }
        }
        public int Play(string start)
        {
            int retValue = -1;
            if (svOpen() == true)
            {
                // The allocation id comes from the CameraId property, so CameraId must be set
                // first; the start string is passed to the base unchanged.
                int allocId = ASDBRemoteObjectWrapper.GetAllocID(CameraId);
                retValue = base.Play((uint)allocId, start);
                if (retValue == 0)
                {
                    // Status changes to Play only when the base call returns 0.
                    _status = VideoActiveXStatus.Play;
                }
                StartPlayStatusWatch();
            }

            return retValue;
        }

        public int PlayControl(int CommandB, int speed)
        {
            int retValue = -1;
            if (svOpen() == true)
            {
                // The command and speed go to the base unchanged; -1 means the server could not be
                // opened.
                retValue = base.PlayControl(CommandB, speed);
            }
            return retValue;
        }

        public void ClearBuffer()
        {
        }

        /// <summary>
        /// 録画画像を表示する
        /// </summary>
        /// <param name="lpctFrameDate">録画日時</param>
        /// <param name="lFrameNo"></param>
        /// <returns></returns>
        public int ShowImage(string lpctFrameDate, int lFrameNo)
        {
            // Returns 0 without showing anything.
            return 0;
        }

        /// <summary>
        /// 次フレーム取得要求
        /// </summary>
        /// <returns></returns>
        public int StartGetFrame(string lpctFrameDate, int lFrameNo)
        {
            // Returns 0 without requesting a frame.
            return 0;
        }


        /// <summary>
        /// キャプチャ画像と日時情報を取得する
        /// </summary>
        /// <param name="bstrFrameDate">録画日時</param>
        /// <param name="lTimeMode">時刻モード</param>
        /// <returns>キャプチャ画像</returns>
        public Image GetImageData(out string bstrFrameDate, out int lTimeMode)
        {
            bstrFrameDate = "";
            lTimeMode = 0;
            Image image = null;

            // Takes a snapshot from the viewer. A null snapshot returns null with an empty date
            // and time mode 0.
            Bitmap bmp = this.SnapShot();
            if (bmp != null)
            {
                // The snapshot is copied and then disposed, so the caller owns the returned image
                // and must dispose it.
                image = new Bitmap(bmp);
                bmp.Dispose();
                string frameTime = this.FrameTime;

                if (!string.IsNullOrEmpty(frameTime))
                {
                    //日付書式で取得される値でAsDateTimeオブジェクト生成
                    frameTime = frameTime.Substring(0, 19) + "." + frameTime.Substring(20);
                    // The frame time string is repaired and parsed the same way as in
                    // NowFrameDate.
                    DateTime dt = DateTime.Parse(frameTime, CultureInfo.InvariantCulture);

                    TimeZoneInfo localZone = TimeZoneInfo.Local;
                    // The parsed time is treated as UTC and shifted into this machine's zone, not
                    // the equipment's; on a machine at UTC+9, 00:30:00 becomes 09:30:00.
                    // DateTime.Parse yields an unspecified kind, which ConvertTimeFromUtc accepts
                    // as UTC.
                    DateTime localFrameDate = TimeZoneInfo.ConvertTimeFromUtc(dt, localZone);

                    // Uses ':' before the milliseconds, matching the layout of NextFrameDate.
                    bstrFrameDate = localFrameDate.ToString("yyyy/MM/dd HH:mm:ss:fff");
                }
                else
                {
                    bstrFrameDate = "";
                }
                lTimeMode = 0;
            }
            // The time mode is 0 in every path.
            return image;
        }

        /// <summary>
        /// 表示モードを取得,設定します。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.21]参照
        /// </summary>
        public AreaLayoutType LayoutType { get; set; }

        /// <summary>
        /// デジタルズーム率設定
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.20]参照
        /// </summary>
        public SizeRateType RateType { get; set; }

        /// <summary>
        /// 四分割表示領域の取得,設定します。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.22]参照
        /// </summary>
        public AreaQuoridorType QuoridorType { get; set; }

        /// <summary>
        /// 広角歪補正を有効にするか
        /// </summary>
        public bool DistortionCorrectionEnable { get; set; }

        /// <summary>
        /// 機能名テキスト削除
        /// |<param name="id">テキスト設定エリア(1～5)</param>
        /// </summary>
        public int DeleteTitle(int id)
        {
            // Returns 0 without removing any title.
            return 0;
        }

        /// <summary>
        /// 機能名の文字列設定パラメータ
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.1]参照
        /// |<param name="id">機能名テキスト領域番号(0〜4)</param>
        /// |<param name="text">表示文字列。</param>
        /// |<param name="x">左上座標(x軸)</param>
        /// |<param name="y">左上座標(y軸)</param>
        /// |<param name="align">0=左詰め, 1=右詰め, 2=中央揃え</param>
        /// |<param name="font">フォント</param>
        /// |<param name="size">フォントサイズ. Point単位</param>
        /// |<param name="foreColor">文字色(GRB)</param>
        /// |<param name="borderColor">枠線の色(GRB)</param>
        /// |<param name="style">0=透明表示・描画, 1=不透明表示・描画</param>
        /// </summary>
        public int SetTitle(int id, string text, int x, int y, int align, string font, int size, int foreColor, int borderColor, int style)
        {
            // Returns 0 without drawing any title.
            return 0;
        }

        /// <summary>表示空間の幅</summary>
        public int ViewWidth
        {
            get { return _viewWidth; }
            set { _viewWidth = value; }
        }

        /// <summary>表示空間の高さ</summary>
        public int ViewHeight
        {
            get { return _viewHeight; }
            set { _viewHeight = value; }
        }

        /// <summary>ステータスバー表示</summary>
        public int ShowStreamStatus
        {
            get { return _showStreamStatus; }
            set { _showStreamStatus = value; }
        }

        /// <summary>受信方法(0=UDPマルチ、1=TCPマルチ、2=UDPシングル、3=TCPシングル)</summary>
        public int AccessType
        {
            get { return _accessType; }
            set { _accessType = value; }
        }

        /// <summary>プロクシフラグ</summary>
        public string ProxyName
        {
            get { return _proxyName; }
            set { _proxyName = value; }
        }

        /// <summary>プロクシポート</summary>
        public int ProxyPort
        {
            get { return _proxyPort; }
            set { _proxyPort = value; }
        }

        /// <summary>接続先URL</summary>
        public string HttpURL
        {
            get
            {
                string uid;
                string pos;

                if (_uid == 0)
                {
                    uid = "";
                }
                else
                {
                    uid = _uid.ToString();
                }
                if (_cameraCh == 0)
                {
                    pos = "";
                }
                else
                {
                    pos = _cameraCh.ToString();
                }

                return "http://" + this.IPAddr + "/cgi-bin/camera.cgi?UID=" + uid + "&POS=" + pos;
            }
            set
            {
                string strAddress = value;
                string strUid;
                string strPos;
                int pos1 = 0;
                int pos2 = 0;

                pos1 = strAddress.IndexOf("http://") + 7;
                pos2 = strAddress.IndexOf("/cgi-bin/camera.cgi?");
                this.IPAddr = strAddress.Substring(pos1, pos2 - pos1);

                pos1 = strAddress.IndexOf("UID=") + 4;
                // When no '&' follows UID=, the rest of the string is taken, so the parameters may
                // come in either order.
                pos2 = strAddress.IndexOf("&", pos1);
                if (pos2 > 0)
                {
                    strUid = strAddress.Substring(pos1, pos2 - pos1);
                }
                else
                {
                    strUid = strAddress.Substring(pos1);
                }

                pos1 = strAddress.IndexOf("POS=") + 4;
                pos2 = strAddress.IndexOf("&", pos1);
                if (pos2 > 0)
                {
                    strPos = strAddress.Substring(pos1, pos2 - pos1);
                }
                else
                {
                    strPos = strAddress.Substring(pos1);
                }

                if (strUid == "")
                {
                    _uid = 0;
                }
                else
                {
                    // uint.Parse throws on a non-numeric or negative UID; only an empty UID maps
                    // to 0.
                    _uid = uint.Parse(strUid);
                }
                if (strPos == "")
                {
                    _cameraCh = 0;
                }
                else
                {
                    // The same rule applies to POS: empty maps to 0, and anything non-numeric
                    // throws.
                    _cameraCh = uint.Parse(strPos);
                }
            }
        }

        /// <summary>HTTP接続用ポート番号</summary>
        public int HttpPort
        {
            get { return base.Port; }
            // Stored as ushort; in an unchecked context 70000 wraps to 4464.
            set { base.Port = (ushort)value; }
        }

        /// <summary>録画データ再生=0・ライブ再生=1</summary>
        public int ShowMode
        {
            get { return _showMode; }
            set { _showMode = value; }
        }

        /// <summary>フレーム番号</summary>
        public int FrameNo
        {
            get { return _frameNo; }
            set { _frameNo = value; }
        }

        /// <summary>次の録画データの開始日時</summary>
        public int NextFrameTimeZone
        {
            get { return _nextFrameTimeZone; }
            set { _nextFrameTimeZone = value; }
        }

        /// <summary>次の録画データの開始日時</summary>
        public string NextFrameDate
        {
            // Filled from gap record events in the ':' millisecond layout; callers may also
            // overwrite it.
            get { return _nextFrameDate; }
            set { _nextFrameDate = value; }
        }

        /// <summary>次の録画データの開始フレーム番号</summary>
        public int NextFrameNo
        {
            get { return _nextFrameNo; }
            set { _nextFrameNo = value; }
        }

        /// <summary>録画データNO.</summary>
        public string RecordNo
        {
            get { return _recordNo; }
            set { _recordNo = value; }
        }

        /// <summary>mpeg4復号方法 0:シグナル 1:リアルタイム</summary>
        public int MPEG4DecMode
        {
            get { return _mpeg4DecMode; }
            set { _mpeg4DecMode = value; }
        }

        /// <summary>動画形式(MJPEG=1・MPEG4①=2・MPEG4②=3・MPEG4③=4・SVC-H.264=5)</summary>
        public int ImageFormat
        {
            get { return _imageFormat; }
            set { _imageFormat = value; }
        }

        public uint CameraCh
        {
            // Read-only; only the HttpURL setter changes it.
            get { return _cameraCh; }
        }
        #endregion

        #region 放置画像イベント公開分

        /// <summary>
        /// ギャップ時最終フレームを残らないようにするイベント（参照渡し）
        /// </summary>
        public event EventHandler BlackImage;
        /// <summary>
        /// The error report is only queued, so BlackImage is still raised right after it.
        /// </summary>
        private void BlackImageEvent()
        {
            //呼ばれないはずの関数が呼ばれたら例外を投げる
            ThrowException.BeginInvoke(new Exception("呼ばれるはずのないBlackImageEvent関数が呼ばれました。"), null, null);
            //ブラック画面用のBlackImageイベントを投げる
            BlackImage(this, new System.EventArgs());
        }
        #endregion

        #region 異常処理

        public int FaceFrameValid
        {
            // Write-only; the value is kept in _faceFrameValid.
            set { this._faceFrameValid = value; }
        }

        #region 特殊設定(音声)
        /// <summary>音量</summary>
        public int VolumeLevel
        {
            get { return _volumeLevel; }
            set
            {
                _volumeLevel = value;
                // Only levels 8, 9 and 10 give sound (base volumes 10, 25 and 50); all other
                // levels set volume 0. The getter returns the level set, so setting 9 reads back 9
                // while the base holds 25.
                switch (_volumeLevel)
                {
                    case 8:
                        base.Volume = 10;
                        break;
                    case 9:
                        base.Volume = 25;
                        break;
                    case 10:
                        base.Volume = 50;
                        break;
                    default:
                        base.Volume = 0;
                        break;
                }
            }
        }

        /// <summary>音声のミュート</summary>
        public int MuteLevel
        {
            get { return _muteLevel; }
            set
            {
                _muteLevel = value;
                // The value goes to the base Mute unchanged and is also kept for the getter.
                base.Mute = value;
            }
        }

        public bool AudioPossibleScreen
        {
            get { return _audioPossibleScreen; }
            set { _audioPossibleScreen = value; }
        }

        public bool AudioIconDisplayMonitor
        {
            get { return _audioIconDisplayMonitor; }
            set { _audioIconDisplayMonitor = value; }
        }

        #endregion 特殊設定(音声)


        public int AvmdFrameValid
        {
            set { _avmdFrameValid = value; }
        }

        public int TraceLineValid
        {
            set { _traceLineValid = value; }
        }

        public int TraceLineColor
        {
            set { _traceLineColor = value; }
        }

        public int TraceLineSize
        {
            set { _traceLineSize = value; }
        }

        /// <summary>
        /// AVMDの検出枠の指定する。
        /// </summary>
        /// AvmdFrameConfigTypeNone
        /// AvmdFrameConfigTypeRectangle
        /// AvmdFrameConfigTypeBasicRectangle
        public int SetAvmdFrameConfig(int lFrameType, int lID)
        {
            // Returns -1 for every argument; this and the following AVMD, AI and congestion frame
            // setters do not reach the base viewer.
            return -1;
        }

        /// <summary>
        /// AIFRAMEがカウントしているオブジェクトの検出枠の指定
        /// </summary>
        /// AiFrameConfigTypeNone
        /// AiFrameConfigTypeRectangle
        /// AiFrameConfigTypeBasicRectangle
        public int SetAiFrameConfig(int lFrameType, int lID)
        {
            return -1;
        }

        /// <summary>
        /// 動体検知結果にオブジェクトデータを重ね表示する指定
        /// </summary>
        /// AlarmObjectHuman
        /// AlarmObjectCar
        public int SetAiAlarmObjectName(int objectType, string name)
        {
            return -1;
        }

        /// <summary>
        /// AVMDの検出枠の周囲の枠線の色を指定できる
        /// </summary>
        public int SetAvmdFrameColor(int lFrameType, int lColor)
        {
            return -1;
        }

        /// <summary>
        /// AIFRAMEがカウントしているオブジェクトの枠線の色を指定する
        /// </summary>
        public int SetAiFrameColor(int lFrameType, int lColor)
        {
            return -1;
        }

        /// <summary>
        /// 人の滞留オブジェクトの検出枠線の色を指定する
        /// </summary>
        public int SetCongestionFrameEdgeColor(int lFrameType, int lColor)
        {
            return -1;
        }

        /// <summary>
        /// AVMDの検出枠の線分の太さの指定
        /// </summary>
        public int SetAvmdFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }

        /// <summary>
        /// AIFRAMEがカウントしているオブジェクトの検出枠の線分の太さを指定
        /// </summary>
        public int SetAiFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }

        /// <summary>
        /// 人の滞留オブジェクトの検出枠線の太さを指定する
        /// </summary>
        public int SetCongestionFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }
        public bool GetPosition(ref int sx, ref int sy, ref int ex, ref int ey)
        {
            // Reports an empty rectangle of zeros and returns true.
            sx = sy = ex = ey = 0;
            return true;
        }
        public void ClearPosition()
        {
        }

        /// <summary>
        /// 映像表示クリア
        /// </summary>
        public void ClearVideoImage()
        {
            // Goes to the base viewer to clear the displayed image.
            base.ClearImage();//映像停止の停止中に映像表示領域に表示されている映像情報を消去する
        }

        /// <summary>
        /// AVMDの検出枠を表示する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.9]参照
        /// </summary>
        /// <param name="color"></param>
        /// <param name="selectFrameMove"></param>
        /// <returns></returns>
        public int DisplayAvmdSensingFrame(int color, bool selectFrameMove)
        {
            // Returns 0 without drawing.
            return 0;
        }

        /// <summary>
        /// AVMDの検出枠を削除する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.10]参照
        /// </summary>
        /// <returns></returns>
        public int DeleteAvmdSensingFrame()
        {
            // Returns 0 without deleting anything.
            return 0;
        }

        #region 4画角ビュワー
        /// <summary>
        /// 画像切り取りサイズの設定
        /// </summary>
        /// <param name="id">ビューワID （0〜3）</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        public int SetFishEyeCropSize(int id, int width, int height)
        {
            // The fish-eye crop setters return -1 without calling the viewer.
            return -1;
        }

        /// <summary>
        /// 魚眼画像の等倍画像の表示サイズ情報の取得を行います。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.15]参照
        /// </summary>
        /// <returns>失敗：-1、その他：魚眼画像等倍時の表示桁数</returns>
        public int GetFishEyeCropSize(int id, int sizeType)
        {
             return -1;
        }

        /// <summary>
        /// 魚眼画像のトリミング座標、パンチルト値、リフレッシュレートを表示
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.15]参照
        /// </summary>
        /// <param name="cropNumber">表示ビューア(1, 2, 3, 4)</param>
        /// <param name="x">描画座標(x軸)(0〜800)</param>
        /// <param name="y">描画座標(y軸)(0〜600)</param>
        /// <param name="mode">0=絶対座標, 1=相対座標</param>
        /// <returns>魚眼画像揺れ補正最大矩形の座標0=等倍時利用可能エリア座標, 1=補正改良時処理可能エリア座標, 2=等倍比率</returns>
        public int SetFishEyeCropPos(int cropNumber, int x, int y, int mode)
        {
            return -1;
        }

        /// <summary>
        /// 魚眼画像のトリミング座標、パンチルト値、リフレッシュレートを取得
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.15]参照
        /// </summary>
        /// <param name="cropNumber">表示ビューア(1, 2, 3, 4)</param>
        /// <param name="xyType">取得する座標(0=x, 1=y)</param>
        /// <param name="mode">0=絶対座標, 1=相対座標</param>
        /// <returns>取得情報(x, y軸 座標値)失敗: -9999</returns>
        public int GetFishEyeCropPos(int cropNumber, int xyType, int mode)
        {
            // Returns -9999 for every argument.
            return -9999;
        }

        /// <summary>
        /// 動体検知設定６での移動体映像変化のトレース線表示を行うエリア指定
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.23]参照
        /// </summary>
        /// <param name="minX">描画左上座標(x軸)</param>
        /// <param name="minY">描画左上座標(y軸)</param>
        /// <param name="maxX">等倍矩形判定時必要取得サイズ(width, px)</param>
        /// <param name="maxY">等倍矩形判定時必要取得サイズ(height, px)</param>
        /// <returns>戻り値については、JPEG機器画像送信仕様書[9.2.15]参照</returns>
        public int SetVMDScaleMAX(int minX, int minY, int maxX, int maxY)
        {
            return -1;
        }

        /// <summary>
        /// 魚眼カメラ特有のドラッグ操作によるパン角度、チルト角度、ズーム率の調整。揺れ補正最大矩形取得
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.24]参照
        /// </summary>
        /// <param name="cropNumber"></param>
        /// <param name="roll"></param>
        /// <param name="pitch"></param>
        /// <param name="yaw"></param>
        /// <returns></returns>
        public int SetFishEyeCropPitching(int cropNumber, double roll, double pitch, double yaw)
        {
            return -1;
        }

        /// <summary>
        /// パンチルト角度とパン角度、チルト角度、ズーム率の取得
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.24]参照
        /// </summary>
        /// <param name="cropNumber">表示ビューア(1, 2, 3, 4)</param>
        /// <param name="getType">取得する座標(0=pan, 1=tilt 2=zoom)</param>
        /// <returns>失敗時は-9999を返す</returns>
        public double GetFishEyeCropPitching(int cropNumber, int getType)
        {
            // Returns -9999 for every crop number and type.
            return -9999d;
        }

        /// <summary>
        /// 魚眼カメラ特有のホイールによる拡大縮小機能を、
        /// 指定した値で実行する。未指定の場合のみ、座標の一番中央へ拡大する。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.26]参照
        /// </summary>
        public int SetFishEyeZoomRatio(int lID, double dbRatio)
        {
            return -1;
        }

        /// <summary>
        /// 魚眼カメラ特有のホイールによる拡大縮小機能の戻り値を取得
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.26]参照
        /// </summary>
        public double GetFishEyeZoomRatio(int lID)
        {
            // Returns -1 for every viewer id.
            return -1d;
        }

        /// <summary>
        /// 魚眼カメラのプリセットポイントの情報を取得する。
        /// </summary>
        /// <param name="presetNo">取得したいプリセット番号(1=画面中心, 2=左上, 3=左下, 4=右下, 5=右上)</param>
        /// <returns>PresetInfo</returns>
        public PresetInfo GetFishEyePresetInfo(int presetNo)
        {
            // Returns null, so callers must handle a missing preset.
            return null;
        }

        /// <summary>
        /// 魚眼カメラのパンチルト情報を取得する。
        /// </summary>
        /// <param name="cropNo">ビューワNo</param>
        /// <returns>PtzInfo</returns>
        public PtzInfo GetFishEyePtzInfo(int cropNo)
        {
            // Returns null for every crop number.
            return null;
        }

        /// <summary>
        /// 魚眼カメラのプリセットポイントの情報を設定する。
        /// </summary>
        /// <param name="presetNo">取得したいプリセット番号(1=画面中心, 2=左上, 3=左下, 4=右下, 5=右上)</param>
        /// <param name="roll">ロール値</param>
        /// <param name="pitch">ピッチ値</param>
        /// <param name="yaw">ヨー値</param>
        /// <param name="zoom">ズーム値</param>
        public void SetFishEyePresetInfo(int presetNo, double roll, double pitch, double yaw, double zoom)
        {
        }

        /// <summary>
        /// 魚眼カメラのパンチルト情報を設定する。
        /// </summary>
        /// <param name="cropNo">ビューワNo</param>
        /// <param name="pan">パン値</param>
        /// <param name="tilt">チルト値</param>
        /// <param name="zoom">ズーム値</param>
        public void SetFishEyePtzInfo(int cropNo, double pan, double tilt, double zoom)
        {
        }

        /// <summary>
        /// 魚眼カメラのプリセットポイントの情報を削除する。
        /// </summary>
        public void DeleteFishEyePresetInfo()
        {
        }

        /// <summary>
        /// 魚眼カメラのパンチルト情報を削除する。
        /// </summary>
        public void DeleteFishEyePtzInfo()
        {
        }
        #endregion

        /// <summary>
        /// VMD枠の枠線の色を指定できる
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.17]参照
        /// </summary>
        public int SetVMDAreaColor(int lAreaNo, int lColor)
        {
            // The VMD area methods return 0 without drawing or deleting.
            return 0;
        }

        /// <summary>
        /// VMD枠のパターンを指定できる
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.17]参照
        /// </summary>
        public int SetVMDAreaPattern(int lAreaNo, int lPatternNo, int lOrder, int lReserved)
        {
            return 0;
        }

        /// <summary>
        /// 描画時に、VMD枠を指定できる
        /// </summary>
        public int SetVMDArea(int lAreaNo, int lULX, int lULY, int lDRX, int lDRY, int ptn)
        {
            return 0;
        }

        /// <summary>
        /// VMD枠を削除できる
        /// </summary>
        public int DeleteVMDArea(int lAreaNo)
        {
            return 0;
        }

        /// <summary>
        /// 四画角ビューワ表示時に揺れ補正済み魚眼画像の4PTZ枠の表示を行います。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.12]参照
        /// </summary>
        /// <param name="cropNo"></param>
        /// <param name="fourPtzFrameDisp"></param>
        /// <param name="selectFrameMove"></param>
        public void Draw4PtzFrame(int cropNo, bool fourPtzFrameDisp, bool selectFrameMove)
        {
        }

        /// <summary>
        /// 四画角ビューワ表示時に揺れ補正済み魚眼画像の4PTZ枠を削除する。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.13]参照
        /// </summary>
        public void Delete4PtzFrame()
        {
        }

        /// <summary>
        /// 魚眼の切り出しサイズをいろいろ設定する
        /// </summary>
        /// <param name="cropType"></param>
        /// <returns></returns>
        public bool SetFishEyeCropSizeAll(int cropType)
        {
            // Returns false for every crop type.
            return false;
        }

        /// <summary>
        /// MJPEG画像のデコード最大比率の指定を行う
        /// </summary>
        /// <param name="cropType">デコードサイズの種類（アスペクト比）</param>
        /// <returns>設定したデコードサイズで数値（戻り値は、失敗時は0。成功時は、取得値）</returns>
        public bool SetFishEyeDecodeMaxRateForType(int cropType)
        {
            return false;
        }

        /// <summary>
        /// リモートセッティングによるデコード比率の指定を行う
        /// </summary>
        /// <returns>戻り値は、失敗時は、0。成功時は、1</returns>
        public bool ClearFishEyeDecodeMaxRate()
        {
            return false;
        }

        /// <summary>
        /// ビューワの中心点座標を基準に切り出し位置を設定する
        /// </summary>
        /// <param name="cropNumber">ビュワーID(0〜3)</param>
        /// <param name="x">中心点の座標</param>
        /// <param name="y">中心点の座標</param>
        /// <param name="mode">0=絶対座標（ビューワー左上座標基準）, 1=相対座標（魚眼画像中心座標基準）</param>
        /// <param name="rate">切り出し時に使用する等倍率</param>
        /// <returns>失敗：-1、その他：0</returns>
        public int SetFishEyeCropPosAndZoom(int cropNumber, int x, int y, int mode, double rate)
        {
            return -1;
        }
        #endregion

        #region 顔枠対応
        /// <summary>
        /// Returns 0 without drawing a face frame.
        /// </summary>
        public int DrawFaceFrame(int color, int size, int shapenumber, int basicwidth, int basicheight, int x, int y, int width, int height)
        {
            return 0;
        }
        public int DeleteFaceFrame(int shapenumber)
        {
            return 0;
        }
        #endregion

        #region リサイズ対応
        /// <summary>
        /// ドラッグズーム（手動デジタルズーム）有効フラグ
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.13]参照
        /// </summary>
        public bool DragZoomEnable
        {
            get
            {
                // Reports false, and the setter ignores its value.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// ＳＤ状態取得
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.14]参照
        /// </summary>
        public int SDStatus
        {
            // Always 0; values written are ignored.
            get { return 0; }
            //機器サーバーがSDを含んでいないので0を返す。
            set { }
        }

        /// <summary>
        /// VideoActiveXの表示サイズに合わせて画像のサイズを調整する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.15]参照
        /// </summary> 
        public int ImageFitToControl
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 高速早送り時に復号処理軽減モードの動作をセットする
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.16]参照
        /// </summary>
        public int SmoothFastPlayModeReg
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 高速早送り時にフレームの間引きモードの動作をセットする
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.17]参照
        /// </summary>
        public int SmoothFastPlaySkipModeReg
        {
            get { return 0; }
            set { }

        }

        /// <summary>
        /// 画像のデコードサイズ幅
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.18]参照
        /// </summary>
        public int ImageDecodeWidth
        {
            // A fixed 640 by 480 is reported, whatever the actual stream size.
            get { return 640; }
        }

        /// <summary>
        /// 画像のデコードサイズ高さ
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.18]参照
        /// </summary>
        public int ImageDecodeHeight
        {
            get { return 480; }
        }

        /// <summary>
        /// マウス右ボタンクリック位置X座標
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.19]参照
        /// </summary>
        public int RightClickX
        {
            // Both right-click coordinates read 0.
            get { return 0; }
        }

        /// <summary>
        /// マウス右ボタンクリック位置Y座標
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.20]参照
        /// </summary>
        public int RightClickY
        {
            get { return 0; }
        }

        /// <summary>
        /// 魚眼パトロールトレースで作成したチルト角度、パン角度の指定を行う
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.21]参照
        /// </summary>
        public int MarkerMode
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 魚眼パトロールトレースで作成したズーム値の指定を行う
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.22]参照
        /// </summary>
        public int MarkerSize
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// ビュワーで映像を右クリックしているか
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.23]参照
        /// </summary>
        public bool RightClickOnDrawingArea
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// 魚眼自動追尾の有効設定
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.26]参照
        /// </summary>
        public int AutoTrackSetting
        {
            get { return 0; }
            set { }
        }

        /// <summary>切り出し時に使用する魚眼画像デコード方法の指定</summary>
        public int FishEyeDecodeEnabled
        {
            get { return 0; }
            set { }
        }


        /// <summary>
        /// 四画角ビューワー表示か単独映像表示か切替を行います。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.15.2]参照
        /// </summary>
        public int FishEyeCropMode
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 四画角ビューワー表示か単独映像表示か切替を行います。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.15.3]参照
        /// </summary>
        public int FishEyeDecodeMode
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 魚眼歪映像状態をうけとって広角歪補正ありなしを取得します。
        /// </summary>
        public int FishEyeReceiveMode
        {
            // Reports -1.
            get { return -1; }
        }

        /// <summary>
        /// 魚眼画像の等倍幅サイズ情報を取得
        /// </summary>
        public int FishEyeImageWidth
        {
            get { return 0; }
            //(0＝自動取得・1～＝要求値で等倍幅サイズ情報取得)
            set { }
        }


        /// <summary>
        /// 魚眼画像の等倍高さサイズ情報を取得
        /// </summary>
        public int FishEyeImageHeight
        {
            get { return 0; }
            //(0＝自動取得・1～＝要求値で等倍高さサイズ情報取得)
            set { }
        }

        /// <summary>
        /// AVMDの枠表示有効指定。
        /// </summary>
        public int VmdEnable
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// VMD枠の最大数の指定
        /// </summary>
        public int VMDAreaMax
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// フルデジタル四画角カメラ特有の、魚眼画像内に表示するビューワの設置位置決定
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.27]参照
        /// </summary>
        public int FishCropType
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// 魚眼カメラ設置タイプのビューアモードの端末に取り付け方を取得する。
        /// </summary>
        public int FishEyeInstallationStyle
        {
            // Reports -1.
            get { return -1; }
        }

        /// <summary>
        /// 魚眼画像のデコードサイズ幅
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.18]参照
        /// </summary>
        public int FishEyeImageDecodeWidth
        {
            get { return 0; }
        }

        /// <summary>
        /// 魚眼画像のデコードサイズ高さ
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.18]参照
        /// </summary>
        public int FishEyeImageDecodeHeight
        {
            get { return 0; }
        }
        #endregion

        #region ドット・バイ・ドット再生、1/2縮小表示

        /// <summary>
        /// ドット・バイ・ドット再生、1/2縮小表示を指定する。
        /// </summary>
        public int DotByDotMode
        {
            get { return 0; }
            set { }
        }

        #endregion ドット・バイ・ドット再生、1/2縮小表示

        #region モザイクなし表示

        /// <summary>
        /// スムーズ飛ばしプロパティ
        /// 要求ビットレートとサーバのビットレートが大きく異なる場合に制御をする
        /// </summary>
        public int SmoothView
        {
            get {
                // Maps the base receive-frame buffering switch to 1 or 0.
                if (base.EnableRecvFrmBuffering)
                {
                    return 1;
                }
                return 0; }
            set { 
                // Any non-zero value turns buffering on; only 0 turns it off.
                if(value != 0)
                {
                    base.EnableRecvFrmBuffering = true;
                }
                else
                {
                    base.EnableRecvFrmBuffering = false;
                }
            }
        }

        /// <summary>半色調処理</summary>
        public int HalfTone
        {
            // Always 0; values written are ignored.
            get { return 0; }
            set { }
        }

        #endregion モザイクなし表示

        #region 非異常処理

        #region 視認性強調関連
        /// <summary>
        /// 視認性強調設定画面表示中のオン／オフを切り替える。
        /// </summary>
        /// <param name="mode">引数0=False，引数1=True</param>
        public bool VisibilityEnhancementSettingMode
        {
            // These visibility setters accept a value and keep nothing.
            set { }
        }

        /// <summary>
        /// 雪(砂)嵐除去補正実施するか
        /// </summary>
        /// <param name="mode">0=False（Exclusion）, 1=True(Snow)</param>
        public bool VisibilityEnhancementSnowEnable
        {
            set { }
        }

        /// <summary>
        /// DTCC実施するか
        /// </summary>
        /// <param name="mode">0=False, 1=True</param>
        public bool VisibilityEnhancementDtccEnable
        {
            set { }
        }

        /// <summary>
        /// フレーム合成実施か
        /// </summary>
        /// <param name="mode">0=False, 1=True</param>
        public bool VisibilityEnhancementFrmsynEnable
        {
            set { }
        }

        /// <summary>
        /// パラメータをロードし、雪(砂)嵐除去補正の設定に反映を行う
        /// </summary>
        /// <param name="mode">除去モード(1=Snow)</param>
        /// <param name="level">除去レベル(指定可能範囲：0-31</param>
        public int SetVisibilityEnhancementSnow(int mode, int level)
        {
            // The visibility enhancement methods return 1 without calling the viewer.
            return 1;
        }

        /// <summary>
        /// パラメータをロードし、DTCCの設定に反映を行う
        /// </summary>
        /// <param name="mode">DTCCモード(0,1)</param>
        /// <param name="level">補正レベル(指定可能範囲：0-5)</param>
        /// <param name="brightness">補正用輝度成分取得方法(指定可能範囲：0-2)</param>
        /// <param name="colorLevel">色差調整レベル(指定可能範囲：0-15)</param>
        /// <param name="size">最大反応幅(推奨値：20)</param>
        public int SetVisibilityEnhancementDtcc(int mode, int level, int brightness, int colorLevel, int size)
        {
            return 1;
        }

        /// <summary>
        /// パラメータをロードし、フレーム合成の設定に反映を行う
        /// </summary>
        /// <param name="type">検出タイプ(0,1)</param>
        /// <param name="precision">検出精度(指定可能範囲：0-7)</param>
        /// <param name="range">探索範囲(指定可能範囲：0-12)</param>
        /// <param name="detectMode">小領域検出モード(指定可能範囲：0-3)</param>
        /// <param name="detectLevel">小領域検出の閾値(指定可能範囲：0-128)</param>
        /// <param name="noiseLevel">ノイズ除去設定(指定可能範囲：0-255)</param>
        public int SetVisibilityEnhancementFrmsyn(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            return 1;
        }

        /// <summary>
        /// 設定されたパラメータをもとに視認性の強調を開始する。
        /// </summary>
        /// <param name="isStart">True=感度調整開始, False=感度調整終了</param>
        /// <param name="isReset">True=ビューアをリセットするか, False=ビューアをリセットしないか</param>
        public int VisibilityEnhancement(bool isStart, bool isReset)
        {
            return 1;
        }

        /// <summary>
        /// フレーム合成実施時の指定を行う。
        /// </summary>
        /// <param name="sx">表示する矩形の左上端の座標(x)</param>
        /// <param name="sy">表示する矩形の左上端の座標(y)</param>
        /// <param name="ex">表示する矩形の右下端の座標(x)</param>
        /// <param name="ey">表示する矩形の右下端の座標(y)</param>
        public int SetVisibilityEnhancementMaskArea(int sx, int sy, int ex, int ey)
        {
            return 1;
        }

        /// <summary>
        /// フレーム合成実施時に指定を行っているマスク領域をクリアする。
        /// </summary>
        public int ClearVisibilityEnhancementMaskArea()
        {
            return 1;
        }
        #endregion 視認性強調関連

        public int SDSpeed
        {
            // Stored and returned without reaching the base viewer.
            get { return _SDSpeed; }
            set { _SDSpeed = value; }
        }

        /// <summary>
        /// ネットワークマイクを使用するか否か
        /// </summary>
        public bool UsedNetworkMic
        {
            // Reads false whatever was written; the value written is kept in _usedNetworMic.
            get { return false; }
            set { _usedNetworMic = value; }
        }

        /// <summary>
        /// 抽出した音声の波形表示ポップアップ機能の使用指定
        /// </summary>
        public bool ExtractionAudioIconMode
        {
            // Reads false whatever was written.
            get { return false; }
            set { _extractionAudioIconMode = value; }
        }

        /// <summary>
        /// VIAsmの映像表示領域枠線表示許可の設定
        /// </summary>
        public bool FrameBorder
        {
            // Stored and returned without reaching the base viewer.
            get { return _frameBorder; }
            set { _frameBorder = value; }
        }

        /// <summary>
        /// VIAsmのVMD枠変更可仕様API
        /// </summary>
        public void SetVmdMovableArea()
        {
        }

        #region 色変換
        /// <summary>
        /// H.264映像の輝度レベルを機器が4:4:4ではない場合に対応
        /// </summary>
        public int H264ColorRangeMode
        {
            get { return 0; }
            set { }
        }
        #endregion 色変換

        #region CroppingView機能
        /// <summary>
        /// キャプチャを一時停止し、画像を縮小せずに指定の座標とサイズでキャプチャ映像を表示する
        /// </summary>
        public bool CroppingMode
        {
            // Reads false; the value written is kept in _croppingMode.
            get { return false; }
            set {
                _croppingMode = value;
            }
        }

        /// <summary>
        /// 常に表示レートを機器から取得する機能の切り替えを行う
        /// </summary>
        public bool PcMorEnable
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// 4kデコードを可能とするMacアドレスと機器IF映像配信力（fps）の指定
        /// </summary>
        /// <param name="no">入力順番</param>
        /// <param name="resolution">映像サイズ</param>
        /// <param name="limit">４kデコードを可能とするMacアドレス</param>
        public int SetH264DecodeMaxRate(int no, int resolution, int limit)
        {
            // Returns 0 for every argument.
            return 0;
        }

        /// <summary>
        /// 4kデコードを可能とするMacアドレスと機器IF映像配信力（fps）の指定
        /// </summary>
        /// <param name="no">入力順番</param>
        /// <param name="resolution">映像サイズ</param>
        /// <param name="limit">４kデコードを可能とするMacアドレス</param>
        public int SetHEVCDecodeMaxRate(int no, int resolution, int limit)
        {
            return 0;
        }


        /// <summary>
        /// キャプチャを一時停止し、画像を縮小せずに指定の座標とサイズでキャプチャ映像を表示を開始する。
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.30]参照
        /// </summary>
        /// <param name="id">固有ID（0～15）</param>
        /// <param name="srcX">拡大キャプチャ映像元の座標</param>
        /// <param name="srcY">拡大キャプチャ映像元の座標</param>
        /// <param name="srcWidth">拡大キャプチャ映像元のサイズ</param>
        /// <param name="srcHeight">拡大キャプチャ映像元のサイズ</param>
        /// <param name="dstX">拡大キャプチャ映像先の座標</param>
        /// <param name="dstY">拡大キャプチャ映像先の座標</param>
        /// <param name="dstWidth">拡大キャプチャ映像先のサイズ</param>
        /// <param name="dstHeight">拡大キャプチャ映像先のサイズ</param>
        /// <param name="showMode">拡大キャプチャ映像先サイズで指定した領域に元画像を引き伸ばして（縮めて）表示するモード(0:拡大キャプチャ元画像をリサイズせずに指定した座標、サイズで表示、1:拡大キャプチャ元画像をリサイズして配置表示)</param>
        /// <param name="mode1">中心を決める</param>
        /// <param name="mode2">中心を固定か可動か</param>
        public int CroppingView(int id, int srcX, int srcY, int srcWidth, int srcHeight, int dstX, int dstY, int dstWidth, int dstHeight, int showMode, int mode1, int mode2)
        {
            // Returns 0 without cropping.
            return 0;
        }

        /// <summary>
        /// 動画像上の任意の位置に矩形とその矩形上の任意の位置に指定した色、大きさの点と丸を描画
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.31]参照
        /// </summary>
        /// <param name="id">固有ID（0～15）</param>
        /// <param name="x">描画座標（X軸）</param>
        /// <param name="y">描画座標（Y軸）</param>
        /// <param name="w">高さ座標</param>
        /// <param name="h">幅座標</param>
        /// <param name="color">矩形の色指定</param>
        /// <param name="lineWeight">矩形の枠線の太さ</param>
        /// <param name="circleLineColor">丸の枠線の色指定</param>
        /// <param name="circleColor">丸の描画色</param>
        /// <param name="dotWeight">点の太さ指定</param>
        /// <param name="mode">表示続行=0, 等倍プレビュー表示=1, キャプチャ表示停止=2</param>
        public int DrawCroppingRect(int id, int x, int y, int w, int h, int color, int lineWeight, int circleLineColor, int circleColor, int dotWeight, int mode)
        {
            return 0;
        }

        /// <summary>
        /// キャプチャ中画像に対して、キャプチャ映像の画像を拡大用の映像か、プレビュー用の映像かを分けることを指定する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.32]参照
        /// </summary>
        /// <param name="mode">0:拡大映像、1:プレビュー映像</param>
        public int SetCroppingMode(int mode)
        {
            return 0;
        }

        /// <summary>
        /// DrawCroppingRect()で描画したキャプチャ中画像における拡大映像と、プレビュー画像のを更新する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.33]参照
        /// </summary>
        public int UpdateCroppingView(int mode)
        {
            return 0;
        }
        #endregion CroppingView機能

        /// <summary>
        /// 最大描画レートを設定する
        /// </summary>
        public int SetMaxDrawRate(int maxRate)
        {
            // Returns 0 without changing the draw rate.
            return 0;
        }

        /// <summary>
        /// 復号した映像の取得元解像度情報の取得(幅)
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.43]参照
        /// </summary>
        public int RawImageWidth
        {
            // Both raw image dimensions read 0.
            get { return 0; }
        }

        /// <summary>
        /// 復号した映像の取得元解像度情報の取得(高さ)
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.43]参照
        /// </summary>
        public int RawImageHeight
        {
            get { return 0; }
        }

        /// <summary>
        /// ビューアのデバック出力を許可する
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.34]参照
        /// </summary>
        public int DebugOutputMode
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// VIAsmにドラッグ＆ドロップを許可する
        /// デフォルトでは、ドラッグドロップは不可。VIAsm.dllはドラッグドロップを受け取る窓を自由に作ることはしないし、
        /// したとしても、その窓の大きさの領域でドラッグドロップを受け付けてもデコードが追いつかなく、
        /// 映像が乱れるので基本はクライアント側実装で解決すること
        /// </summary>
        public void SetDragDrop()
        {
        }

        private NotifyDragDropDelegate _notifyDragDrop;
        public NotifyDragDropDelegate NotifyDragDrop
        {
            get
            {
                // Stored and returned as given.
                return _notifyDragDrop;
            }
            set
            {
                _notifyDragDrop = value;
            }
        }

        /// <summary>
        /// MORの変更許可と二回目以降の学習モードの切替
        /// </summary>
        public int SetMORMode(int mode)
        {
            return 0;
        }

        /// <summary>
        /// MORのエリア指定
        /// </summary>
        public int SetMORArea(int id, int type, int color, int imgWidth, int imgHeight, string figinfo)
        {
            return 0;
        }

        int _pcMORFrameRate = 0;
        /// <summary>
        /// 機器MoRの学習画素を取得した動画フレームレートに合わせて取得する
        /// </summary>
        public int PCMORInputFramerate
        {
            get
            {
                // Reads 0 while the setter keeps the value in _pcMORFrameRate.
                return 0;
            }
            set
            {
                _pcMORFrameRate = value;
            }
        }

        /// <summary>
        /// 機器MoRの学習状態の取得
        /// </summary>
        public int PCMORLearnStat
        {
            get
            {
                // Reports -1.
                return -1;
            }
        }

        /// <summary>
        /// 機器MoR初回学習の有効化設定感知の取得と設定
        /// </summary>
        public int MORInitialLearnMode
        {
            get { return 0; }
            set
            {
            }
        }

        /// <summary>
        /// 機器MoRの初回学習処理を開始する
        /// </summary>
        public int StartMORInitialLearn()
        {
            return 0;
        }
        #endregion 非異常処理

        #region VMR関連の引数ハンドリング
        /// <summary>
        /// 再生機器へのアクセス時間比較用
        /// </summary>
        public AsDateTime LastTimePlay
        {
            // Stored and returned as given.
            get { return _lastTimePlay; }
            set { _lastTimePlay = value; }
        }

        /// <summary>
        /// MoR検出情報テキストフレーム表示
        /// 引数,戻り値については、ASF970MANUAL.PDF[7.5.16]参照
        /// </summary>
        public bool MorTextEnable
        {
            get { return false; }
            set { }
        }
        #endregion VMR関連の引数ハンドリング

        #region 未使用機能
        /// <summary>
        /// MoR検出学習画像のサイズ保持用情報保存エリアW
        /// </summary>
        public int prevMorLearnImageWidth
        {
            get { return 0; }
            set { }
        }

        /// <summary>
        /// MoR検出学習画像のサイズ保持用情報保存エリアH
        /// </summary>
        public int prevMorLearnImageHeight
        {
            get { return 0; }
            set { }
        }
        #endregion 未使用機能

        #region 映像の監視
        /// <summary>
        /// ライブ映像の解像度を監視し、簡易デコードモードを切り替えるタスクを開始する
        /// </summary>
        private void StartLiveStatusWatch()
        {
            // Starts a poller that every 500 ms picks FastLiveMode from the stream format, the
            // decode mode and the display width, and writes it to the viewer when it changes.
            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartLiveStatusWatch() Start");
            
            // Guard against a second watcher; the field stays set until the continuation below
            // clears it.
            if (tskLiveStatusWatch != null)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartLiveStatusWatch() 既にタスクがあるため終了");
                return;
            }

            // A new token source is created for each run, since the continuation disposes the
            // previous one.
            ctsLiveStatusWatch = new CancellationTokenSource();

            // LongRunning asks for a dedicated thread for the polling loop. The token is also
            // passed to StartNew, so a cancel before the task starts skips the body while the
            // continuation still runs.
            tskLiveStatusWatch = Task.Factory.StartNew(() =>
            {
                while (!ctsLiveStatusWatch.IsCancellationRequested)
                {
                    try
                    {
                        //モニター情報を走査して解像度を取得し簡易デコードモードを決定する
                        int monitorCnt = this.GetMonitorInfoNum();
                        // Reset for each pass; JudgeFastLiveMode overwrites it before it is used.
                        int fastLiveMode = 0;


                        // With no monitor information the base viewer's current resolution width
                        // is used instead.
                        if (monitorCnt < 1)
                        {
                            //モニター情報が取れなかったら表示中の解像度で判定
                            int resolutionWidth = base.ResolutionWidth;

                            fastLiveMode = JudgeFastLiveMode(_imageFormat, _mpeg4DecMode, resolutionWidth);

                            //起動直後に黒塗りしても切り替わらないので、プレビュー初期画像が出てから簡易デコードに切り替える
                            if ((this.FastLiveMode != fastLiveMode) && (resolutionWidth >= ConstantManager.Instance.GetAsInt("VIBlackScreenSize")))
                            {
                                // The mode changes only when it differs and the width is at least
                                // the VIBlackScreenSize constant, so frames narrower than that
                                // never switch it.
                                this.FastLiveMode = fastLiveMode;
                            }
                            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartLiveStatusWatch() " +
                                "FastLiveMode=" + base.FastLiveMode.ToString() +
                                ", ResolutionWidth=" + resolutionWidth.ToString());

                        }
                        else
                        {

                            // Each monitor may set the mode in turn, so when monitors disagree the
                            // last qualifying one wins. With format 2 and decode mode 1, monitors
                            // 320 and 1920 wide give 1 then 0, leaving 0.
                            for (int i = 0; i <= monitorCnt - 1; i++)
                            {
                                int resolutionWidth = this.GetMonitorInfo(i).ResolutionWidth;

                                fastLiveMode = JudgeFastLiveMode(_imageFormat, _mpeg4DecMode, resolutionWidth);

                                //起動直後に黒塗りしても切り替わらないので、プレビュー初期画像が出てから簡易デコードに切り替える
                                if ((this.FastLiveMode != fastLiveMode) && (resolutionWidth >= ConstantManager.Instance.GetAsInt("VIBlackScreenSize")))
                                {
                                    this.FastLiveMode = fastLiveMode;
                                }
                                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartLiveStatusWatch() " +
                                    "i=" + i.ToString() +
                                    ", FastLiveMode=" + base.FastLiveMode.ToString() +
                                    ", ResolutionWidth=" + resolutionWidth.ToString());
                            }

                        }

                    }
                    catch (System.ObjectDisposedException )
                    {
                        //Disposedされていたら監視終了
                        APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartLiveStatusWatch() Disposedされた為タスク終了");
                        // Disposal of the control ends the watcher; the continuation still clears
                        // the fields.
                        return;
                    }
                    //ウェイトを入れる。ウェイト中にキャンセルされたらTrueが返る。
                    if (ctsLiveStatusWatch.Token.WaitHandle.WaitOne(500))
                    {
                        // WaitOne returns true when cancellation is signalled during the 500 ms
                        // wait, so a stop takes effect without waiting for the next pass.
                        APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartLiveStatusWatch() Wait中にCancelされた為タスク終了");
                        return;
                    }
                }
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartLiveStatusWatch() Cancelされた為タスク終了");

            }
            , ctsLiveStatusWatch.Token
            , TaskCreationOptions.LongRunning
            , TaskScheduler.Default).ContinueWith(t => {
                // Runs however the watcher ends, including after an exception, so a later
                // StartLiveStatusWatch can create a new one.
                tskLiveStatusWatch = null;
                if (ctsLiveStatusWatch != null)
                {
                    ctsLiveStatusWatch.Dispose();
                }
                ctsLiveStatusWatch = null;
            });


        }

        /// <summary>
        /// ライブ映像の監視タスクを停止する
        /// </summary>
        private void StopLiveStatusWatch()
        {
            // Only signals cancellation; the continuation disposes and clears the fields. A null
            // source means no watcher was started or it has already finished.
            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StopLiveStatusWatch() Start");

            if (ctsLiveStatusWatch != null)
            { 
                ctsLiveStatusWatch.Cancel(); 
            }
            else
            {
                //キャンセルトークンがなかった
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StopLiveStatusWatch() キャンセルトークンがないため終了");
            }
        }

        /// <summary>
        /// 再生映像の解像度を監視し、簡易デコードモードを切り替えるタスクを開始する
        /// </summary>
        private void StartPlayStatusWatch()
        {
            // Mirrors StartLiveStatusWatch but reads and writes FastPlayMode; the decision still
            // comes from JudgeFastLiveMode.
            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartPlayStatusWatch() Start");

            // Guard against a second playback watcher, cleared by its continuation.
            if (tskPlayStatusWatch != null)
            {
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartPlayStatusWatch() 既にタスクがあるため終了");
                return;
            }

            ctsPlayStatusWatch = new CancellationTokenSource();

            // Runs on a dedicated long-running thread; the token passed here lets a cancel before
            // the start skip the body.
            tskPlayStatusWatch = Task.Factory.StartNew(() =>
            {
                while (!ctsPlayStatusWatch.IsCancellationRequested)
                {
                    try
                    {
                        //モニター情報を走査して解像度を取得し簡易デコードモードを決定する
                        int monitorCnt = this.GetMonitorInfoNum();
                        int fastLiveMode = 0;


                        // Falls back to the base resolution width when no monitor information is
                        // available.
                        if (monitorCnt < 1)
                        {
                            //モニター情報が取れなかったら表示中の解像度で判定
                            int resolutionWidth = base.ResolutionWidth;

                            fastLiveMode = JudgeFastLiveMode(_imageFormat, _mpeg4DecMode, resolutionWidth);

                            //起動直後に黒塗りしても切り替わらないので、プレビュー初期画像が出てから簡易デコードに切り替える
                            if ((this.FastPlayMode != fastLiveMode) && (resolutionWidth >= ConstantManager.Instance.GetAsInt("VIBlackScreenSize")))
                            {
                                // Same threshold rule as the live watcher, applied to
                                // FastPlayMode.
                                this.FastPlayMode = fastLiveMode;
                            }
                            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartPlayStatusWatch() " +
                                "FastPlayMode=" + base.FastPlayMode.ToString() +
                                ", ResolutionWidth=" + resolutionWidth.ToString());
                        }
                        else
                        {
                            // The last qualifying monitor decides the playback mode, as in the
                            // live watcher.
                            for (int i = 0; i <= monitorCnt - 1; i++)
                            {
                                int resolutionWidth = this.GetMonitorInfo(i).ResolutionWidth;

                                fastLiveMode = JudgeFastLiveMode(_imageFormat, _mpeg4DecMode, resolutionWidth);

                                //起動直後に黒塗りしても切り替わらないので、プレビュー初期画像が出てから簡易デコードに切り替える
                                if ((this.FastPlayMode != fastLiveMode) && (resolutionWidth >= ConstantManager.Instance.GetAsInt("VIBlackScreenSize")))
                                {
                                    this.FastPlayMode = fastLiveMode;
                                }
                                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StartPlayStatusWatch() " +
                                    "i=" + i.ToString() +
                                    ", FastPlayMode=" + base.FastPlayMode.ToString() +
                                    ", ResolutionWidth=" + resolutionWidth.ToString());
                            }

                        }

                    }
                    catch (System.ObjectDisposedException)
                    {
                        //Disposedされていたら監視終了
                        APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartPlayStatusWatch() Disposedされた為タスク終了");
                        // Ends on disposal, like the live watcher.
                        return;
                    }
                    //ウェイトを入れる。ウェイト中にキャンセルされたらTrueが返る。
                    if (ctsPlayStatusWatch.Token.WaitHandle.WaitOne(500))
                    {
                        APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartPlayStatusWatch() Wait中にCancelされた為タスク終了");
                        return;
                    }
                }
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StartPlayStatusWatch() Cancelされた為タスク終了");

            }
            , ctsPlayStatusWatch.Token
            , TaskCreationOptions.LongRunning
            , TaskScheduler.Default).ContinueWith(t => {
                // Clears the task and token source so playback monitoring can be started again.
                tskPlayStatusWatch = null;
                if (ctsPlayStatusWatch != null)
                {
                    ctsPlayStatusWatch.Dispose();
                }
                ctsPlayStatusWatch = null;
            });

        }

        /// <summary>
        /// 再生映像の監視タスクを停止する
        /// </summary>
        private void StopPlayStatusWatch()
        {
            APLog.Print("Equipments.Common", APLog.LogLevel.Info, "VIVideo.StopPlayStatusWatch() Start");
            // Cancels only; cleanup happens in the watcher's continuation.
            if (ctsPlayStatusWatch != null) 
            { 
                ctsPlayStatusWatch.Cancel(); 
            }
            else
            {
                //キャンセルトークンがなかった
                APLog.Print("Equipments.Common", APLog.LogLevel.Info, "ViVideo.StopPlayStatusWatch() キャンセルトークンがないため終了");
            }
        }

        /// <summary>
        /// FastLiveMode 取得
        /// </summary>
        /// <param name="imageFormat"></param>
        /// <param name="decodeType"></param>
        /// <param name="resolution"></param>
        /// <returns></returns>
        private int JudgeFastLiveMode(int imageFormat, int decodeType,int resolution)
        {
            // The result is 0 unless a branch below sets it to 1.
            int fastLiveMode = 0;

            switch (imageFormat)
            {
                // Format 1 turns fast decode on for every width and decode type.
                case 1://MJPEG は簡易デコードON
                    fastLiveMode = 1;
                    break;
                case 2://MPEG4①
                case 3://MPEG4②
                    // Formats 2 and 3 use width tiers; each wider tier adds one more decode type
                    // that keeps fast decode off. At width 300, decode type 1 gives 1; at 800,
                    // type 3 gives 0 and type 4 gives 1.
                    if (resolution <= 320)
                    {
                        if (decodeType != 2)
                        {
                            fastLiveMode = 1;
                        }
                    }
                    else if (resolution <= 640)
                    {
                        // At widths 321 to 640, decode types 1 and 2 keep fast decode off.
                        if ((decodeType != 2) && (decodeType != 1))
                        {
                            fastLiveMode = 1;
                        }
                    }
                    else if (resolution <= 1280)
                    {
                        // At widths 641 to 1280, decode types 1, 2 and 3 keep it off.
                        if ((decodeType != 2) && (decodeType != 3) && (decodeType != 1))
                        {
                            fastLiveMode = 1;
                        }
                    }
                    else if (resolution <= 1920)
                    {
                        // At widths 1281 to 1920, decode types 1 to 4 keep it off.
                        if ((decodeType != 2) && (decodeType != 4) && (decodeType != 3) && (decodeType != 1))
                        {
                            fastLiveMode = 1;
                        }
                    }
                    else
                    {
                        // Above 1920, decode types 1 to 5 keep it off; any other type turns it on.
                        if ((decodeType != 2) && (decodeType != 5) && (decodeType != 4) && (decodeType != 3) && (decodeType != 1))
                        {
                            fastLiveMode = 1;
                        }
                    }
                    break;
                // Formats 4 and 5, and any unknown format, return 0.
                default:
                    break;
            }

            return fastLiveMode;
        }

        #endregion

        #region VIVideo独自実装
        public int GetViewPosition(out int posX, out int posY, out int width, out int height)
        {
            posX = 0;
            posY = 0;
            width = 0;
            height = 0;
            // Reports a zero rectangle and returns 0.
            return 0;
        }

        /// <summary>
        /// デジタルズーム表示を行う位置
        /// </summary>
        /// <param name="posX">表示位置X</param>
        /// <param name="posY">表示位置Y</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <returns>成功：0</returns>
        public int SetEleZoomView(int posX, int posY, int width, int height)
        {
            // Returns 0 without moving the zoom view.
            return 0;
        }

        /// <summary>
        /// マウス状態のリセット
        /// </summary>
        public void ResetMouseState()
        {
            // Only writes a log entry; no mouse state is kept in this class.
            APLog.PrintEx("Equipments.Common", APLog.LogLevel.Info, "Start");
        }


        /// <summary>
        /// 表示上のアスペクト比を維持する
        /// </summary>
        public bool FixedEleZoomEnable
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// データ待ち状態でデジタルズームが何倍までかけられるか
        /// </summary>
        public int EleZoomMax
        {
            get { return 0; }
        }

        /// <summary>
        /// ストリームアイコン枠線の色を指定する
        /// </summary>
        public int StreamStatusColor { get; set; }

        public PanoramaInfo GetFishEyePanoramaInfo()
        {
            //360度カメラ専用
            return null;
        }

        public void SetFishEyePanoramaInfo(int panoramaStartAngle, int upsideDown, double doublePanoramaStartAngle)
        {
        }

        public int FishEyeDoublePanoramaUpsideDown { get; set; }

        public double FishEyeDoublePanoramaStartAngle { get; set; }

        public double FishEyePanoramaStartAngle
        {
            get
            {
                // Reads 0, and the setter ignores its value.
                return 0;
            }
            set
            {
            }
        }

        public double FishEyePanoramaCropPosUpDown
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public double FishEyeDoublePanoramaCropPosUpDown
        {
            get
            {
                // Returns this fixed value, and the setter ignores its value.
                return 1.134464;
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

        public int FishEyeSmoothMoveTime
        {
            get
            {
                // Returns this fixed value, and the setter ignores its value.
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
                // Returns this fixed value, and the setter ignores its value.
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
                //操作無効
                return -1;
            }
            set
            {
            }
        }

        public int EleZoomCropMoveMode
        {
            get
            {
                // The electronic zoom move settings read -1 and ignore writes.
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
            // Returns 0 without changing the decode mode or installation style.
            return 0;
        }

        #region ＨＴＭＬ５関連
        public bool Fish3DVisible
        {
            get { return false; }
            set { }
        }

        public Lorvolin360UnWarpWpfControl.IMAGE_TYPES? DewarpImageType
        {
            get
            {
                // Returns null, so callers must handle no dewarp type.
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

        public void GetDisplayStateInfo(out int cameraId, out double horizontalTransform, out double verticalTransform, out double horizontalTransformWall, out double verticalTransformWall, out double fieldOfView, out int viewMode, out int cameraModel, out int cameraMountingPosition)
        {
            // Every output is set to 0.
            cameraId = 0;
            horizontalTransform = 0;
            verticalTransform = 0;
            horizontalTransformWall = 0;
            verticalTransformWall = 0;
            fieldOfView = 0;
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

        #endregion ＨＴＭＬ５関連

        /* スレッド24fps化対応 start */
        public bool Thinning
        {
            get
            {
                // Reads false, and the setter ignores its value.
                return false;
            }
            set
            { }
        }
        /* スレッド24fps化対応 end */

        /* Controlイベントにアクセスできるように対応 start */
        Control IVideoActiveX.Parent { get => base.Parent; set => base.Parent = value; }
        /* Controlイベントにアクセスできるように対応 end */
        #endregion
    }
}
