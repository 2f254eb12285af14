/*
 * Defines the EvVideo control, a UserEvAPI-based video view implementing IVideoActiveX, together
 * with its state fields, lifecycle and event relaying. The constructor turns on the base player's
 * notification flags, subscribes private handlers, and then creates the control; svOpen and
 * svClose track the connection in _serverOpen, which the playback methods rely on. Mouse
 * notifications from the player are converted to WinForms MouseEventArgs and re-raised through
 * this class's own events. Error, play, record, download, alarm and search notifications are
 * logged, partly folded into fields such as _buffering, _isRecordGap and _nextFrameDate, and
 * forwarded as new argument objects with this control as sender. Exceptions thrown by subscribers
 * go asynchronously to ExceptionManager instead of back into the player.
 */
using System;
using Lorvolin.Bus.Asx.FW.Equipments;
using System.Windows.Forms;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Lorvolin.Bus.Asx.FW.DateLib;
using ASM970.Lib.EvApi;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ビデオActiveX
    /// </summary>
    public partial class EvVideo : UserEvAPI, IVideoActiveX
    {
        #region プロパティ / フィールド

        /// <summary>映像放棄（フリーズ）使用判別  （トリガ後クリアしても、最後に取得した画像を放棄）　0：不使用、1：使用する。</summary>
        private bool _leaveImageEnable;
        /// <summary>映像表示部の高さ</summary>
        private int _viewHeight;
        /// <summary>映像表示部の横</summary>
        private int _viewWidth;

        /// <summary>ストリーム種別の表示／非表示設定　0：非表示、1：表示</summary>
        private int _showStreamStatus;
        /// <summary>アクセス種別を拡張HTTPとするか否かの設定</summary>
        //0：拡張HTTPでアクセスする、1：標準HTTPでアクセスする
        private int _accessType;
        /// <summary>プロクシ装置のIPアドレスとポート番号 「IPアドレス:ポート番号」の形式で記述</summary>
        private string _proxyName;
        /// <summary>プロクシサーバに付与されているポート番号 初期値は8080</summary>
        private int _proxyPort;
        /// <summary>視聴モード</summary>
        private int _showMode;
        /// <summary>フレーム番号</summary>
        private int _frameNo;
        /// <summary>次頁表示開始フレームのタイムゾーン</summary>
        private int _nextFrameTimeZone;
        /// <summary>次頁表示開始フレーム位置（記録時刻）</summary>
        private string _nextFrameDate;
        /// <summary>次頁表示開始フレーム位置（フレーム番号）</summary>
        private int _nextFrameNo;
        /// <summary>SXF記録番号</summary>
        private string _recordNo;
        /// <summary>保守用4桁ID</summary>
        private uint _uid;
        /// <summary>0始まりT4N2のチャネル番号</summary>
        private uint _cameraCh;
        /// <summary>サーバーオープンしたか判別</summary>
        private bool _serverOpen;
        /// <summary>バッファリング中</summary>
        private bool _buffering;
        /// <summary>映像ロス判別</summary>
        private int _videoLossState;
        /// <summary>切断中判別</summary>
        private int _connectionState;
        /// <summary>アーカイブ画像確認状態</summary>
        private int _archiveAlarmState;
        /// <summary>接続先機器ID</summary>
        private int _equipmentId;
        /// <summary>接続先機器ID(カメラ)</summary>
        private int _cameraId;
        /// <summary>MACアドレス（文字列）</summary>
        private string _macAddr;
        /// <summary>動作モード</summary>
        private VideoActiveXStatus _status;
        /// <summary>モニターNo</summary>
        private int _monitor;
        /// <summary>シーケンス中フラグ</summary>
        private bool _sequence;
        /// <summary>VMR使用有無</summary>
        private int _dotByDot;
        /// <summary>受信ストリームタイプ</summary>
        private int _streamType;
        /// <summary>視聴画像のストリームタイプ</summary>
        private int _execStreamType;
        /// <summary>受信フレームGAP検知</summary>
        private RecordStatus _isRecordGap;
        /// <summary>最後に取得したフレーム日時</summary>
        private AsDateTime _lastPlayFrameDate;
        /// <summary>再生し始めたフレームから最後に配信された日時(フレーム)</summary>
        private string _lastFrameDate;
        /// <summary>再生し始めたフレームの日時(フレーム)</summary>
        private string _startFrameDate;
        /// <summary>すべてのレコードを配信されたか判別 True:レコードの終端の場合</summary>
        private bool _isRecordEnd;

        /// <summary>エラーを飛ばすDelegate</summary>
        private delegate void ThrowExceptionDelegate(Exception e);
        /// <summary>
        /// Created in the constructor around ThrowExceptionFunc; handlers call BeginInvoke on it,
        /// so an exception from a subscriber is handed to ExceptionManager on a thread-pool thread
        /// rather than unwinding into the player's event callback.
        /// </summary>
        private ThrowExceptionDelegate ThrowException;

        /// <summary>音声の音量</summary>
        private int _volumeLevel;
        /// <summary>音声のon/off</summary>
        private int _muteLevel;
        /// <summary>音声対象画面かどうか</summary>
        private bool _audioPossibleScreen;
        /// <summary>モニター画面の音声アイコン表示が可能かどうか</summary>
        private bool _audioIconDisplayMonitor;
        /// <summary>VMD枠表示</summary>
        private int _avmdFrameValid;
        /// <summary>軌跡表示</summary>
        private int _traceLineValid;
        /// <summary>軌跡カラー</summary>
        private int _traceLineColor;
        /// <summary>軌跡サイズ</summary>
        private int _traceLineSize;
        /// <summary>人物枠表示</summary>
        private int _faceFrameValid;

        /// <summary>
        /// 転送速度
        /// </summary>
        private int _SDSpeed;

        /// <summary>
        /// 高画質キット接続有無
        /// </summary>
        private bool _usedNetworMic;

        /// <summary>表示アイコン設定</summary>
        private bool _extractionAudioIconMode;

        /// <summary>枠線表示</summary>
        private bool _frameBorder;

        /// <summary>切り出しモード</summary>
        private bool _croppingMode;

        /// <summary>PC-MORレート</summary>
        private int _pcMORFrameRate;

        /// <summary>コマ送りの日時を保持する</summary>
        private AsDateTime _lastTimePlay;
        /// <summary>ドラッグドロップイベント</summary>
        private NotifyDragDropDelegate _notifyDragDrop;

        /// <summary>ビデオステータスコードを取得・設定するプロパティ</summary>
        /// <value>ビデオステータスコード</value>
        /// <remarks>接続中・停止中・再生中の３つのステータスコードをもつ</remarks>
        public int VideoLossState
        {
            get
            {
                return _videoLossState;
            }
            set
            {
                _videoLossState = value;
            }
        }

        /// <summary>切断中フラグ取得・設定プロパティ</summary>
        public int ConnectionState
        {
            get
            {
                return _connectionState;
            }
            set
            {
                _connectionState = value;
            }
        }

        /// <summary>アーカイブ画像確読状態</summary>
        public int ArchiveAlarmState
        {
            get { return _archiveAlarmState; }
            set { _archiveAlarmState = value; }
        }

        /// <summary>バッファリング中判定プロパティ</summary>
        public bool BufferingState
        {
            get
            {
                // Set to true and false by EvVideo_Alarm on the prebuffering codes; nothing else
                // changes it.
                return _buffering;
            }
        }

        /// <summary>接続先機器IDを取得・設定するプロパティ</summary>
        /// <value>接続先機器ID</value>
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

        /// <summary>カメラIDを取得・設定するプロパティ</summary>
        /// <value>カメラID</value>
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

        /// <summary>チャンネル番号を取得するプロパティ</summary>
        /// <value>チャンネル番号</value>
        public Int16 ChannelNo
        {
            get
            {
                // Looks up the camera key from EquipmentId and CameraId on every read, so both
                // must already identify a camera that EquipmentManager knows.
                return (EquipmentManager.GetCameraKeyFromId(EquipmentId, CameraId).ChannelNo);
            }
        }

        /// <summary>AxHostを取得するプロパティ</summary>
        public System.Windows.Forms.AxHost AxHost
        {
            get
            {
                // Always null; the UserControl property below returns the control itself.
                return null;
            }
        }

        /// <summary>UserControlを取得するプロパティ</summary>
        public System.Windows.Forms.UserControl UserControl
        {
            get
            {
                // Returns this control, which ContextMenuStrip and Tag below use to reach the
                // inherited WinForms members.
                return this;
            }
        }

        /// <summary>MACアドレスを取得・設定するプロパティ</summary>
        /// <value>カメラのMACアドレス</value>
        public string MacAddr
        {
            get
            {
                return _macAddr;
            }
            set
            {
                _macAddr = value;
            }
        }

        /// <summary>静止画現在時刻タイムゾーンフラグ</summary>
        public AsDateTime NowFrameDate
        {
            get
            {
                // FrameTime is read from the base player on each access; a null or empty value
                // skips all parsing and the property returns null.
                string nowFrameDate = this.FrameTime;
                if (!(string.IsNullOrEmpty(nowFrameDate)))
                {
                    // Uses the same reformatting as GetImageData, turning index 19 into a period
                    // so the tail parses as fractional seconds. Unlike GetImageData, no
                    // UTC-to-local conversion is applied, so the result stays in whatever zone
                    // FrameTime uses.
                    nowFrameDate = nowFrameDate.Substring(0, 19) + "." + nowFrameDate.Substring(20);
                    DateTime dt = DateTime.Parse(nowFrameDate);
                    nowFrameDate = dt.ToString("yyyy/MM/dd HH:mm:ss:fff");
                    int y, M, j, h, m, s;
                    // The parts are cut at fixed offsets of the yyyy/MM/dd HH:mm:ss:fff text (year
                    // at 0, month at 5, day at 8, hour at 11, minute at 14, second at 17), and
                    // milliseconds are dropped. The TryParse chain only fails if the formatted
                    // text departs from that layout, since text DateTime.Parse rejects has already
                    // thrown.
                    if (19 <= nowFrameDate.Length && int.TryParse(nowFrameDate.Substring(0, 4), out y) &&
                    int.TryParse(nowFrameDate.Substring(5, 2), out M) &&
                    int.TryParse(nowFrameDate.Substring(8, 2), out j) &&
                    int.TryParse(nowFrameDate.Substring(11, 2), out h) &&
                    int.TryParse(nowFrameDate.Substring(14, 2), out m) &&
                    int.TryParse(nowFrameDate.Substring(17, 2), out s) )
                    {
                        bool isDST = false;
                        AsDateTime ret =  new AsDateTime(new DateTime(y, M, j, h, m, s), 0, isDST);
                        // Only a non-stopped player refreshes the cache behind FrameDate, so
                        // reading this while stopped still returns a time but leaves FrameDate at
                        // the last playing frame.
                        if (this.PlayStatus != 0) //停止状態以外
                        {
                            _lastPlayFrameDate = ret;
                        }
                        return ret;
                    }
                    else
                    {
                        // Logs the unexpected text and falls through to return null.
                        APLog.Print("WebVideoActiveX", APLog.LogLevel.Warn, "FrameDate異常:" + nowFrameDate);
                    }
                }
                return null;
            }
        }

        /// <summary>再生し始めたフレームから最後に配信された日時(フレーム)を取得・設定</summary>
        public AsDateTime FrameDate
        {
            //フレーム日時はフレームが更新されるまで値が取れないので
            //最後に取得したフレーム日時を参照させます。
            //ただし、Videoをストップした場合も最後に取得したフレーム日時がはいるかも
            //しれませんのでストップ中は注意してください。
            get
            {
                // Returns the value cached by NowFrameDate; it stays null until NowFrameDate has
                // been read while PlayStatus was non-zero.
                return _lastPlayFrameDate;
            }
        }

        /// <summary>再生し始めたフレームから最後に配信された日時(フレーム)を取得・設定</summary>
        public string LastFrameTime
        {
            get
            {
                return _lastFrameDate;
            }
            set
            {
                _lastFrameDate = value;
            }
        }

        /// <summary>再生し始めたフレームの日時(フレーム</summary>
        public string StartFrameTime
        {
            get
            {
                return _startFrameDate;
            }
            set
            {
                _startFrameDate = value;
            }
        }

        /// <summary>すべてのレコードを配信されたか判別 True:レコードの終端の場合</summary>
        public bool IsRecordEnd
        {
            get { return _isRecordEnd; }
            set { _isRecordEnd = value; }
        }

        /// <summary>動作モード取得・設定</summary>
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

        /// <summary>電子ズーム率</summary>
        /// <value>電子ズーム率</value>
        /// <remarks>「等倍」「1.5倍」「2倍」 の３つのステータスをもつ</remarks>
        public ElectronicZoomValue ElectronicZoom
        {
            get
            {
                // EleZoom 1, 2 and 4 map to Normal, At50 and At100; any other value, for example
                // 3, reads as Normal.
                switch (EleZoom)
                {
                    case 1:
                        return ElectronicZoomValue.Normal;
                    case 2:
                        return ElectronicZoomValue.At50;
                    case 4:
                        return ElectronicZoomValue.At100;
                    default:
                        return ElectronicZoomValue.Normal;
                }
            }
            set
            {
                // This is the inverse of the getter; an undefined enum value writes 1, so it reads
                // back as Normal.
                switch (value)
                {
                    case ElectronicZoomValue.Normal:
                        EleZoom = 1;
                        break;
                    case ElectronicZoomValue.At50:
                        EleZoom = 2;
                        break;
                    case ElectronicZoomValue.At100:
                        EleZoom = 4;
                        break;
                    default:
                        EleZoom = 1;
                        break;
                }
            }
        }

        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                // UserControl returns this typed as UserControl, so the call binds to the
                // inherited ContextMenuStrip rather than to this hiding property and does not
                // recurse.
                return (UserControl.ContextMenuStrip);
            }
            set
            {
                UserControl.ContextMenuStrip = value;
            }
        }

        /// <summary>タグ保持プロパティ</summary>
        public object Tag
        {
            get
            {
                // Uses the same pattern as ContextMenuStrip: the UserControl-typed reference
                // reaches the inherited Control.Tag, so the value is the one WinForms code sees on
                // the control.
                return UserControl.Tag;
            }
            set
            {
                UserControl.Tag = value;
            }
        }

        /// <summary>モニターNo</summary>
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

        /// <summary>モニター画面でのシーケンス中フラグ</summary>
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

        /// <summary>vMR使用有無</summary>
        public int VMREnable
        {
            set
            {
            }

            // Always 0; writes are discarded.
            get
            {
                return 0;
            }
        }

        /// <summary>映像放棄（フリーズ）使用判別  （トリガ後クリアしても、最後に取得した画像を放棄）</summary>
        /// <remarks>  0：不使用、1：使用する。  </remarks>
        public int LeaveImageEnable
        {
            get
            {
                // Only the value 0 means off; any other integer, such as 5, turns it on and reads
                // back as 1.
                if (!_leaveImageEnable)
                {
                    return 0;
                }
                return 1;
            }
            set
            {
                if (value == 0)
                {
                    _leaveImageEnable = false;
                }
                else
                {
                    _leaveImageEnable = true;
                }
            }
        }

        /// <summary>
        /// データを受信しているストリームタイプの一致判別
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
        /// <summary>
        /// 視聴画像のストリームタイプの一致判別
        /// </summary>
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
        /// <summary>
        /// 表示画像整形設定
        /// dotByDot = 0の場合：無効
        /// dotByDot＝1の場合：Black Wingsカメラで使用。
        /// dotByDot＝3の場合：ドットバイドット表示時の外周1ドット黒表示の場合に使用。
        /// </summary>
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
        /// 受信フレームGAP検知
        /// </summary>
        public RecordStatus IsRecordGap
        {
            get
            {
                return _isRecordGap;
            }
            set
            {
                _isRecordGap = value;
            }
        }

        /// <summary>サーバーオープンしたか判別</summary>
        /// <value>サーバーオープン状態 True：オープン Flase：未オープン</value>
        public bool ServerOpen
        {
            get
            {
                // Set by svOpen, and cleared by svClose and by Dispose.
                return _serverOpen;
            }
        }

        /// <summary>
        /// SDメモリーカードの記録状態を示します。
        /// </summary>
        public int SDRecordingState1
        {
            // Fixed 0, as is SDRecordingState2.
            get { return 0; }
        }

        /// <summary>
        /// SDメモリーカードの記録状態を示します。
        /// </summary>
        public int SDRecordingState2
        {
            get { return 0; }
        }
        #endregion

        /// <summary>コントロールのコンストラクタ</summary>
        public EvVideo()
        {
            //カメラの状態を初期化
            _status = VideoActiveXStatus.Stop;

            // Each of the base player's notification flags is set to 1, and the matching handlers
            // are attached below.
            base.ErrorEnable = 1;
            base.ClickEnable = 1;
            base.DblclickEnable = 1;
            base.MouseWheelEnable = 1;
            base.AlarmEnable = 1;
            base.DownloadStatusEnable = 1;
            base.PlayStatusEnable = 1;
            base.RecordStatusEnable = 1;
            base.SearchStatusEnable = 1;
            base.FrameStatusEnable = 1;

            //イベント処理
            base.evMouseClick += new EventHandler<MouseArgs>(EvVideo_ClickEvent);
            base.evMouseDblclick += new EventHandler<MouseArgs>(EvVideo_DblClick);
            base.evMouseDown += new EventHandler<MouseArgs>(EvVideo_MouseDownEvent);
            base.evMouseUp += new EventHandler<MouseArgs>(EvVideo_MouseUpEvent);
            base.evMouseMove += new EventHandler<MouseArgs>(EvVideo_MouseMoveEvent);
            base.evMouseWheel += new EventHandler<MouseArgs>(EvVideo_MouseWheelEvent);
            // HandleCreated is hooked so that the current size is reapplied once the window handle
            // exists.
            this.HandleCreated += new EventHandler(EvVideo_HandleCreated);

            //プロトコル関連はすべてイベントで、処理していく。
            base.evError += new EventHandler<ErrorArgs>(EvVideo_Error);

            //カメラからの受け取ったイベントで、処理していく。
            base.evAlarm += new EventHandler<AlarmType>(EvVideo_Alarm);
            base.evDownloadStatus += new EventHandler<DownloadStatus>(EvVideo_DownloadStatus);
            base.evPlayStatus += new EventHandler<PlayStatusArgs>(EvVideo_PlayStatus);
            base.evRecordStatus += new EventHandler<ASM970.Lib.EvApi.RecordStatus>(EvVideo_RecordStatus);
            base.evSearchStatus += new EventHandler<SearchStatus>(EvVideo_SearchStatus);
            base.evFrameStatus += new EventHandler<FrameStatus>(EvVideo_FrameStatus);

            //エラー状態にすることをDelegate
            ThrowException = new ThrowExceptionDelegate(ThrowExceptionFunc);

            //コントロールを作成
            base.CreateControl();
        }

        /// <summary>コントロールを破棄する。</summary>
        /// <param name="disposing">共通の破棄を行っているかどうか</param>
        protected override void Dispose(bool disposing)
        {
            // IsDisposed guards against running the cleanup again when Dispose is called a second
            // time.
            if (this.IsDisposed == false)
            {
                // Unsubscription and the reset of _serverOpen happen only while the server is
                // marked open; a control already closed with svClose goes straight to
                // base.Dispose.
                if (_serverOpen == true)
                {
                    //イベント処理
                    base.evMouseClick -= new EventHandler<MouseArgs>(EvVideo_ClickEvent);
                    base.evMouseDblclick -= new EventHandler<MouseArgs>(EvVideo_DblClick);
                    base.evMouseDown -= new EventHandler<MouseArgs>(EvVideo_MouseDownEvent);
                    base.evMouseUp -= new EventHandler<MouseArgs>(EvVideo_MouseUpEvent);
                    base.evMouseMove -= new EventHandler<MouseArgs>(EvVideo_MouseMoveEvent);
                    this.HandleCreated -= new EventHandler(EvVideo_HandleCreated);

                    //プロトコル関連はすべてイベントで、処理していく。
                    base.evError -= new EventHandler<ErrorArgs>(EvVideo_Error);

                    //カメラからの受け取ったイベントで、処理していく。
                    base.evAlarm -= new EventHandler<AlarmType>(EvVideo_Alarm);
                    base.evDownloadStatus -= new EventHandler<DownloadStatus>(EvVideo_DownloadStatus);
                    base.evPlayStatus -= new EventHandler<PlayStatusArgs>(EvVideo_PlayStatus);
                    base.evRecordStatus -= new EventHandler<ASM970.Lib.EvApi.RecordStatus>(EvVideo_RecordStatus);
                    base.evSearchStatus -= new EventHandler<SearchStatus>(EvVideo_SearchStatus);
                    base.evFrameStatus -= new EventHandler<FrameStatus>(EvVideo_FrameStatus);

                    // Clears the flag without calling base.Close, then GC.Collect forces a
                    // blocking collection on the disposing thread.
                    _serverOpen = false;
                    GC.Collect();
                }
                // Runs whether or not the server was open, so the base control is disposed on the
                // first call either way.
                base.Dispose(disposing);
            }
        }

        /// <summary>サーバへオープンしに行く。</summary>
        /// <returns>オープン成功したかどうか</returns>
        public bool svOpen()
        {
            //オープンするかどうか
            if (_serverOpen == false)
            {
                // The five-unit HTTP timeout is set before each attempt made while closed, so a
                // retry after a failure uses the same value.
                base.HttpTimeout = 5;
                // A negative result from Open leaves _serverOpen false, so the next svOpen call
                // tries again; once open, later calls return true without contacting the server.
                if (base.Open() >= 0)
                {
                    _serverOpen = true;
                }
            }
            return (_serverOpen);
        }

        /// <summary>サーバからクローズする。</summary>
        /// <returns>クローズ成功したかどうか</returns>
        public bool svClose()
        {
            //クローズするかどうか
            if (_serverOpen == true)
            {
                base.Close();
                _serverOpen = false;
            }
            // Returns _serverOpen after the close, which is false on both paths, so the result
            // does not distinguish a real close from a call on an already closed server.
            return (_serverOpen);
        }

		#region 他コントロールのイベント処理をコントロールクラスから発生
		//クリックイベント処理
		private void EvVideo_ClickEvent(object sender, MouseArgs e)
        {
            //右クリックメニューがあれば表示させる
            if ( (this.ContextMenuStrip != null)&&(e.Button == 2))
            {
                // Button code 2 is the right button in the player's numbering, and the menu is
                // shown at the click coordinates relative to this control.
                this.ContextMenuStrip.Show(this, e.X, e.Y);
            }

            // Click and MouseClick are withheld while the context menu is visible, so a click is
            // not delivered while the menu is open.
            if ( (this.ContextMenuStrip == null)||(this.ContextMenuStrip.Visible == false))
            {
                if (Click != null)
                {
                    try
                    {
                        // sender is the player's original sender, not this control, unlike the
                        // protocol events further down.
                        Click(sender, new EventArgs());
                    }
                    catch (Exception ex)
                    {
                        // ここはException型で呼び出すことにする
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
                if (MouseClick != null)
                {
                    try
                    {
                        // The click count is fixed at 1 and the wheel delta at 0; the button code
                        // is translated by ToMouseButtons.
                        MouseClick(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                    }
                    catch (Exception ex)
                    {
                        // ここはException型で呼び出すことにする
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }

        //ダブルクリックイベント処理
        private void EvVideo_DblClick(object sender, MouseArgs e)
        {
            if (DoubleClick != null)
            {
                // Applies the same visible-menu check as single clicks, nested inside the
                // subscriber check.
                if ((this.ContextMenuStrip == null) || (this.ContextMenuStrip.Visible == false))
                {
                    try
                    {
                        DoubleClick(sender, new EventArgs());
                    }
                    catch (Exception ex)
                    {
                        // ここはException型で呼び出すことにする
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }

        //マウスダウンイベント処理
        private void EvVideo_MouseDownEvent(object sender, MouseArgs e)
        {
            if (MouseDown != null)
            {
                try
                {
                    // Any exception from a subscriber is caught and sent to ThrowException, so the
                    // player's event callback always returns normally.
                    MouseDown(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    // ここはException型で呼び出すことにする
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        //マウスムーブイベント処理
        private void EvVideo_MouseMoveEvent(object sender, MouseArgs e)
        {
            if (MouseMove != null)
            {
                try
                {
                    // A button code other than 1, 2 or 4 becomes MouseButtons.None, which is what
                    // a move with no recognised button reports.
                    MouseMove(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    // ここはException型で呼び出すことにする
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        // マウスアップイベント処理
        private void EvVideo_MouseUpEvent(object sender, MouseArgs e)
        {
            if (MouseUp != null)
            {
                try
                {
                    // Passes the same translated button, click count 1 and delta 0 as MouseDown.
                    MouseUp(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, 0));
                }
                catch (Exception ex)
                {
                    // ここはException型で呼び出すことにする
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        // マウスホイールイベント処理
        private void EvVideo_MouseWheelEvent(object sender, MouseArgs e)
        {
            if (MouseWheel != null)
            {
                try
                {
                    // This is the only mouse handler that passes a delta, taken from e.Wheel.
                    MouseWheel(sender, new MouseEventArgs(ToMouseButtons(e.Button), 1, e.X, e.Y, e.Wheel));
                }
                catch (Exception ex)
                {
                    // ここはException型で呼び出すことにする
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }

        // マウスクリックイベントの実装
        public event EventHandler Click;

        // マウスクリックイベントの実装
        public event MouseEventHandler MouseClick;

        // マウスダブルクリックイベントの実装
        public event EventHandler DoubleClick;

        // マウスダウンイベントの実装
        public event MouseEventHandler MouseDown;

        // マウスムーブイベントの実装
        public event MouseEventHandler MouseMove;

        // マウスアップイベントの実装
        public event MouseEventHandler MouseUp;

        // マウスホイールイベントの実装
        public event MouseEventHandler MouseWheel;

        // プレビューキーDownイベントの実装
        public event PreviewKeyDownEventHandler PreviewKeyDown;

        #endregion

        #region プロトコル系イベント処理(周期要求 or イベントハンドラ)

        //プロトコル系イベント処理(周期要求 or イベントハンドラ)
        public event EventHandler<ErrorArgs> EvError;
        /// <summary>
        /// Each of these events is raised from its EvVideo_ handler with a newly built argument
        /// object and this control as sender.
        /// </summary>
        public event EventHandler<PlayStatusArgs> EvPlayStatus;
        public event EventHandler<ASM970.Lib.EvApi.RecordStatus> EvRecordStatus;
        public event EventHandler<DownloadStatus> EvDownloadStatus;
        public event EventHandler<AlarmType> EvAlarm;
        public event EventHandler<SearchStatus> EvSearchStatus;

        /// <summary>エラー通知</summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        /// <remarks>エラー通知内容はEvErrorイベントに通知します。</remarks>
        public void EvVideo_Error(object sender, ErrorArgs e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_Errorイベント エラーコード=" + e.ErrorCode.ToString() + "・エラーの説明=" + e.Description);
            if (e.ErrorCode != -17)
            {
                // -17：未対応機種切り替え（弊社製アナログ対応機種以外のカメラ・レコーダーを弊社製アナログ対応フォームで呼び出した場合）
                if (EvError != null)
                {
                    // A new ErrorArgs is built from the code, the description and the detail's
                    // server address, camera ID and camera index, so subscribers never receive the
                    // player's own instance.
                    ErrorArgs newEventArgs = new ErrorArgs(e.ErrorCode, e.Description, e.Detail.ServerIPA, e.Detail.CameraID, e.Detail.CameraIndex);
                    EvError(this, newEventArgs);
                    newEventArgs = null;
                }
            }
        }

        /// <summary>再生開始終了通知</summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        /// <remarks><para>本イベントが発生すると再生の終了もしくは、再生中のステータスが変更になる。</para>
        /// <para>ステータスは、以下のとおり。</para>
        /// <para>  再生中    [1   ]</para>
        /// <para>  ストリーム転送終了時、インデックス取得完了【再生時】   [0   ]</para>
        /// <para>  録画時間切れ    [-2   ]</para>
        /// <para>  ビデオコントロールの動作終了時    [2   ]</para>
        /// <para>  録画を横断し、前後の録画フレームが無い    [-1   ]</para>
        /// <para>  各転送動作異常   [-3   ]</para>
        /// <para>  レコードの最初まで到達     [5   ]</para>
        /// <para>  録画を横断し、前後の録画フレームが無い、かつ、録画時間切れした場合(ARのみ)    [6   ]</para>
        /// </remarks>
        public void EvVideo_PlayStatus(object sender, PlayStatusArgs e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_PlayStatusイベント ステータスコード=" + e.Status.ToString());
            if (EvPlayStatus != null)
            {
                // Only the status code is copied into the new arguments.
                PlayStatusArgs newEventArgs = new PlayStatusArgs(e.Status);
                EvPlayStatus(this, newEventArgs);
            }
        }

        /// <summary>録画切り替わり通知</summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        public void EvVideo_RecordStatus(object sender, ASM970.Lib.EvApi.RecordStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_RecordStatusイベント");
            // RecType is cast straight into this library's RecordStatus enum, so the two
            // numberings must agree; IsRecordGap exposes the result.
            _isRecordGap = (RecordStatus)e.RecType;

            // Only RecType 2 with a non-null NextRecTime updates _nextFrameDate and raises
            // BlackImage; other types just forward the event.
            if (e.RecType == 2)
            {
                if (e.NextRecTime != null)
                {
                    if (e.NextRecTime != "")
                    {
                        // DateTime.Parse throws FormatException on text it cannot read, which
                        // stops this handler before EvRecordStatus is raised; an empty string is
                        // copied as is, leaving NextFrameDate empty.
                        DateTime m_ExpectationWatchFrameDate = DateTime.Parse(e.NextRecTime);
                        _nextFrameDate = m_ExpectationWatchFrameDate.ToString("yyyy/MM/dd HH:mm:ss:fff");
                    }
                    else
                    {
                        _nextFrameDate = e.NextRecTime;
                    }

                    System.EventArgs eventArgs = new EventArgs();
                    // BlackImage is raised before EvRecordStatus, so its subscribers already see
                    // the updated NextFrameDate.
                    if (BlackImage != null)
                    {
                        BlackImage(this, eventArgs);
                    }
                }
            }

            if (EvRecordStatus != null)
            {
                // All five fields are copied into a new instance for subscribers.
                ASM970.Lib.EvApi.RecordStatus newEventArgs = new ASM970.Lib.EvApi.RecordStatus(e.RecType, e.RecTime, e.IsDst, e.NextRecTime, e.IsDstNext);
                EvRecordStatus(this, newEventArgs);
            }
        }

        // ダウンロード状態通知
        public void EvVideo_DownloadStatus(object sender, DownloadStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_DownloadStatusイベント");
            if (EvDownloadStatus != null)
            {
                ASM970.Lib.EvApi.DownloadStatus newEventArgs = new ASM970.Lib.EvApi.DownloadStatus(e.Status, e.Audio);
                EvDownloadStatus(this, newEventArgs);
            }
        }

        // アラーム状態通知
        public void EvVideo_Alarm(object sender, AlarmType e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_Alarmイベント パラメータ値=" + e.Param.ToString() + " アラーム値=" + e.Value.ToString());

            switch (e.Param)
            {
                case 2002://	プリバッファリング中.(開始通知)
                    _buffering = true;
                    break;
                case 2003://	プリバッファリング中.(終了通知)
                    _buffering = false;
                    break;
                default:
                    break;
            }

            // The buffering flag is updated before EvAlarm is raised, so subscribers reading
            // BufferingState see the new value.
            if (EvAlarm != null)
            {
                // Every field of the alarm is copied, in constructor order, into a new AlarmType.
                ASM970.Lib.EvApi.AlarmType newEventArgs = new ASM970.Lib.EvApi.AlarmType(e.Param, e.Value, e.Length, e.Camera, e.Time, e.Ms, e.Type, e.Flags, e.Trigger, e.TimeEnd, e.MsEnd, e.CameraIndex);
                EvAlarm(this, newEventArgs);
                newEventArgs = null;
            }
        }

        /// <summary>レコード検索状態通知</summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        /// <remarks>ステータス 0：レコードの最初まで検索できた場合、-1：検索が失敗した場合、1：検索が成功した場合</remarks>
        public void EvVideo_SearchStatus(object sender, SearchStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_SearchStatusイベント ステータスコード=" + e.Status.ToString());
            // SearchStatus
            if (EvSearchStatus != null)
            {
                // Only the status code is carried over to the new SearchStatus.
                ASM970.Lib.EvApi.SearchStatus newEventArgs = new ASM970.Lib.EvApi.SearchStatus(e.Status);
                EvSearchStatus(this, newEventArgs);
            }
        }

        /// <summary>ハンドルクリエイト時処理</summary>
        void EvVideo_HandleCreated(object sender, EventArgs e)
        {
            // Reassigns the current width and height through their setters once the window handle
            // exists; OnSizeChanged does the same after each size change.
            this.Width = this.Width;
            this.Height = this.Height;
        }

        /// <summary>フレーム通知</summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        /// <remarks>映像表示要求により配信状態が更新した通知が送られてくる</remarks>
        private void EvVideo_FrameStatus(object sender, ASM970.Lib.EvApi.FrameStatus e)
        {
            APLog.Print("TRACE", APLog.LogLevel.Debug, "EvVideo.EvVideo_FrameStatusイベント ステータスコード=" + e.Status.ToString());
            // Status 0 records the time of the first delivered frame and 1 the last;
            // StartFrameTime and LastFrameTime expose them, other codes are ignored, and nothing
            // is forwarded.
            switch (e.Status)
            {
                case 0://先頭
                    //最初の１枚
                    _startFrameDate = e.FrameTime;
                    break;
                case 1://最後
                    //最後の１枚
                    _lastFrameDate = e.FrameTime;
                    break;
                default :
                    break;
            }
        }

        /// <summary>エラー発生時に別スレッドから呼び出されるメソッド</summary>
        private void ThrowExceptionFunc(Exception e)
        {
            // Runs on the thread BeginInvoke uses rather than the UI thread, and hands the
            // exception to the shared ExceptionManager instance.
            ExceptionManager.Instance.ThrowException(e);
        }

        /// <summary>サイズ変更時の処理</summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler runs first, so SizeChanged subscribers are notified before the
            // width and height are reassigned.
            base.OnSizeChanged(e);

            this.Width = this.Width;
            this.Height = this.Height;
        }

        /// <summary>MouseButtonsに変換</summary>
        /// <param name="button">変更する値<br/>
        /// 左クリック：1、右クリック：2、中クリック：4</param>
        /// <returns>MouseButtons</returns>
        private static MouseButtons ToMouseButtons(int button)
        {
            // Only codes 1, 2 and 4 are recognised; any other code, including 0 or 3, maps to
            // MouseButtons.None.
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

        /// <summary>プレビューキーDownイベント実装</summary>
        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // This class declares its own PreviewKeyDown event, which hides the inherited one, so
            // its subscribers are notified here after the base handling has run.
            if (this.PreviewKeyDown != null)
            {
                this.PreviewKeyDown(this, e);
            }
        }

        #endregion
    }
}
