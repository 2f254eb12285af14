/*
 * Wraps the RT416 ActiveX video control as a Windows Forms control that implements IVideoActiveX.
 * The constructor subscribes private handlers to the ActiveX events, and each handler re-raises
 * the event through this class's own Click, DoubleClick and mouse events. Any exception thrown by
 * a subscriber, and every ActiveX Error event, is handed asynchronously to ExceptionManager
 * through the ThrowException delegate. FrameDate parses the control's frame timestamp text into an
 * AsDateTime, and MuteLevel pushes a fixed minimum volume to the device. Many IVideoActiveX
 * members only store a value or return a fixed result without touching the ActiveX control.
 */
using System;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Exceptions;
using System.Windows.Forms;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// RT416のユーザーコントロール
    /// </summary>
    public class Rt416VideoControl : AxRt416Video.AxCRt416VideoControl, IVideoActiveX
    {
        #region メンバ変数
        private int _equipmentId;
        private int _cameraId;
        /// <summary>
        /// Starts as Nothing; this class never changes it, so only the Status setter moves it on.
        /// </summary>
        private VideoActiveXStatus _status = VideoActiveXStatus.Nothing;
        /// <summary>
        /// Set in the constructor before CreateControl, so the event handlers that rely on it find
        /// it already assigned.
        /// </summary>
        private ThrowExceptionDelegate ThrowException;
       
        /// <summary>
        /// Only stored; the VolumeLevel setter does not pass this value to the ActiveX control.
        /// </summary>
        private int _volumeLevel;
        private int _muteLevel;
        /// <summary>
        /// 音声出力可否画面設定                         
        /// </summary>
        private bool _audioPossibleScreen;
        /// <summary>
        /// 音声出力有り標示モニタ設定                   
        /// </summary>
        private bool _audioIconDisplayMonitor;
        /// <summary>
        /// 当該表示画面の出力モニタ設定                 
        /// </summary>
        private int _monitor;
        /// <summary>
        /// ｼｰｹﾝｽの当該表示設定
        /// </summary>
        private bool _sequence;
        /// <summary>
        /// AVMD画枠データ設定有無                      
        /// </summary>
        private int _avmdFrameValid;
        /// <summary>
        /// 車線有効フラグ                              
        /// </summary>
        private int _traceLineValid;
        /// <summary>
        /// 車線色                                      
        /// </summary>
        private int _traceLineColor;
        /// <summary>
        /// 車線サイズ                              
        /// </summary>
        private int _traceLineSize;
        #endregion

        #region イベント
        /// <summary>
        /// These events hide the Control events of the same name, and the private ActiveX handlers
        /// raise them rather than the inherited ones.
        /// </summary>
        public event System.EventHandler Click = null;
        public event System.EventHandler DoubleClick = null;
        public event MouseEventHandler MouseDown = null;
        public event MouseEventHandler MouseMove = null;
        public event MouseEventHandler MouseUp = null;
        public event MouseEventHandler MouseWheel = null;
        public event PreviewKeyDownEventHandler PreviewKeyDown = null;
        /// <summary>
        /// Raised only by BlackImageEvent, which nothing in this class calls.
        /// </summary>
        public event System.EventHandler BlackImage = null;
        #endregion

        #region プロパティ
        /// <summary>
        /// カメラ装置Id
        /// </summary>
        public int EquipmentId
        {
            get { return _equipmentId; }
            set { _equipmentId = value; }
        }
        /// <summary>
        /// カメラNo
        /// </summary>
        public int CameraId
        {
            get { return _cameraId; }
            set { _cameraId = value; }
        }
        /// <summary>
        /// チャンネルNo
        /// </summary>
        public short ChannelNo
        {
            // Looks up the camera key again on every read from the current EquipmentId and
            // CameraId, so changing either one changes the result.
            get { return EquipmentManager.GetCameraKeyFromId(_equipmentId, CameraId).ChannelNo; }
        }

        /// <summary>
        /// Returns this instance typed as AxHost, which lets ContextMenuStrip and Tag reach the
        /// inherited members hidden by this class.
        /// </summary>
        public System.Windows.Forms.AxHost AxHost
        {
            get { return this; }
        }
        public AsDateTime FrameDate
        {
            get
            {
                // GetOcx returns null until the ActiveX object exists, so nothing is read from
                // base.FrameDate before the control is created.
                if (GetOcx() != null)
                {
                    string dateString = base.FrameDate;
                    if (!string.IsNullOrEmpty(dateString))
                    {
                        int year;
                        int month;
                        int day;
                        int hour;
                        int min;
                        int sec;
                        // Expects at least 19 characters, with year at index 0-3, month at 5-6,
                        // day at 8-9, hour at 11-12, minute at 14-15 and second at 17-18. The
                        // separator characters at 4, 7, 10, 13 and 16 are not checked, and
                        // anything after index 18 is ignored.
                        if (19 <= dateString.Length &&
                            int.TryParse(dateString.Substring(0, 4), out year) &&
                            int.TryParse(dateString.Substring(5, 2), out month) &&
                            int.TryParse(dateString.Substring(8, 2), out day) &&
                            int.TryParse(dateString.Substring(11, 2), out hour) &&
                            int.TryParse(dateString.Substring(14, 2), out min) &&
                            int.TryParse(dateString.Substring(17, 2), out sec))
                        {
                            DateTime ret = new DateTime(year, month, day, hour, min, sec);
                            return new AsDateTime(ret);
                        }
                        // Reached when the text is too short or a field is not numeric; the bad
                        // text is logged and the getter falls through to return null.
                        APLog.Print("RT416VideoActiveX", APLog.LogLevel.WARNING, "FrameDate異常:" + dateString);
                    }
                }
                // Null covers three cases: no ActiveX object, an empty timestamp, and a timestamp
                // that cannot be parsed.
                return null;
            }
        }
        public VideoActiveXStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
        public ContextMenuStrip ContextMenuStrip
        {
            // Going through the AxHost-typed reference calls the inherited member instead of this
            // hiding property, so the accessor does not recurse into itself.
            get { return AxHost.ContextMenuStrip; }
            set { AxHost.ContextMenuStrip = value; }
        }
        public object Tag
        {
            // Uses the same AxHost indirection as ContextMenuStrip, so the value is kept in the
            // inherited Control.Tag.
            get { return AxHost.Tag; }
            set { AxHost.Tag = value; }
        }
        /// <summary>
        /// 音量レベル情報設定 
        /// 設定値が変更された場合は、i_pButtonControlへ即値指定を行なうこと。 
        /// </summary>
        public int VolumeLevel
        {
            get { return _volumeLevel; }
            set { _volumeLevel = value; }
        }
        /// <summary>
        /// ミュート情報設定
        /// 設定値が変更された場合は、i_pButtonControlへ即値指定を行なうこと。
        /// </summary>
        public int MuteLevel
        {
            get { return _muteLevel; }
            set 
            {
                // The value is stored before the switch, so the getter returns even an
                // unrecognised level as it was set.
                _muteLevel = value;
                switch (value)
                {
                    // ON and any value other than OFF both set the device volume to -10000. OFF
                    // leaves the device volume as it is and does not restore VolumeLevel.
                    case ((int)MuteLevelStatus.ON):
                        base.SetVolume(-10000);
                        break;
                    case ((int)MuteLevelStatus.OFF):
                        break;
                    default:
                        base.SetVolume(-10000);
                        break;
                }

            }
        }
        /// <summary>
        /// 音声出力可否画面設定                            
        /// </summary>
        public bool AudioPossibleScreen
        {
            get { return _audioPossibleScreen; }
            set { _audioPossibleScreen = value; }
        }
        /// <summary>
        /// 音声出力有り標示モニタ設定                      
        /// </summary>
        public bool AudioIconDisplayMonitor
        {
            get { return _audioIconDisplayMonitor; }
            set { _audioIconDisplayMonitor = value; }
        }
        /// <summary>
        /// 当該表示画面の出力モニタ設定                    
        /// </summary>
        public int Monitor
        {
            get { return _monitor; }
            set { _monitor = value; }
        }
        /// <summary>
        /// ｼｰｹﾝｽの当該表示設定
        /// </summary>
        public bool Sequence
        {
            get { return _sequence; }
            set { _sequence = value; }
        }
        /// <summary>
        /// 電子ズーム
        /// </summary>
        /// <remarks>
        /// get、set、とも実装なし
        /// </remarks>
        public ElectronicZoomValue ElectronicZoom
        {
            // Always reports NORMAL, and the setter discards its value.
            get { return ElectronicZoomValue.NORMAL; }
            set { }
        }
        /// <summary>
        /// AVMD画枠データ設定有無
        /// </summary>
        public int AvmdFrameValid
        {
            set { _avmdFrameValid = value; }
        }
        /// <summary>                                       
        /// 車線有効フラグ                                  
        /// </summary>
        public int TraceLineValid
        {
            set { _traceLineValid = value; }
        }
        /// <summary>
        /// 車線色                                      
        /// </summary>
        public int TraceLineColor
        {
            set { _traceLineColor = value; }
        }
        /// <summary>
        /// 車線サイズ                                      
        /// </summary>
        public int TraceLineSize
        {
            set { _traceLineSize = value; }
        }
        /// <summary>
        /// 最大化画面フラグ
        /// </summary>
        public int VMREnable
        {
            // Accepts and discards the value; LeaveImageEnable below does the same and always
            // reads as 0.
            set { }
        }
        public int LeaveImageEnable
        {
            set { }
            get { return 0; }
        }
        #endregion

        #region パブリックメソッド
        /// <summary>
        /// 画枠アイテム構成IDの設定                    
        /// </summary>
        /// <param name="lFrameType"></param> 
        /// <param name="lID"></param>   
        /// <returns></returns>       
        public int SetAvmdFrameConfig(int lFrameType, int lID)
        {
            // Returns -1 without calling the ActiveX control; SetAvmdFrameColor and
            // SetAvmdFrameEdgeSize below behave the same way.
            return -1;
        }
        /// <summary>                                   
        /// 画枠アイテムの色の設定                      
        /// </summary>                                  
        /// <param name="lFrameType"></param>                   
        /// <param name="lColor"></param>                  
        /// <returns></returns>                                 
        public int SetAvmdFrameColor(int lFrameType, int lColor)
        {
            return -1;
        }
        /// <summary>                                   
        /// 画枠エッジサイズの設定                      
        /// </summary>                                  
        /// <param name="lFrameType"></param>                  
        /// <param name="lWidth"></param>                
        /// <returns></returns>                             
        public int SetAvmdFrameEdgeSize(int lFrameType, int lWidth)
        {
            return -1;
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// Rt416Videoから受け取るすべてのイベントをハンドリングするハンドラ
        /// このハンドラはComスレッドで実行されます。
        /// バインドされている関数は必ずメインスレッドで行うイベントの処理
        /// ( System.EventHandler Click, DoubleClick,
        /// MouseEventHandler MouseDown, MouseMove, MouseUp, MouseWheel,
        /// System.Windows.Forms.PreviewKeyDownEventHandler MouseWheel)
        /// の実体にアクセスします。
        /// 他スレッドからのWindowsフォームのオブジェクトを操作することは
        /// スレッドセーフではないため、呼出しはできません。
        /// 状態遷移の判定は、メインスレッドで行うべき処理です。
        /// 状態遷移の判定を行うイベントの実体を処理するメインスレッド側の関数
        /// に、ハンドリングを変えてください。
        /// PreviewKeyDownは他スレッドからでも可能です。
        /// ToolStripMenuの実行に関しては特に制約がないことを確認していただけません
        /// </summary>
        private void Rt416VideoControl_ClickEvent(object sender, AxRt416Video._IRt416VideoControlEvents_ClickEventEvent e)
        {
            // A right-button click with a menu assigned opens that menu at the click position
            // reported by the control.
            if (ContextMenuStrip != null && e.sButton == (int)(RT416VIDEOLib.CtlButtonConstants.CtlRightButton))
            {
                ContextMenuStrip.Show(this, e.x, e.y);
            }
            if (Click != null)
            {
                // Click is skipped while the context menu is visible, so a right-click that has
                // just opened the menu does not also raise Click.
                if (ContextMenuStrip == null || ContextMenuStrip.Visible == false)
                {
                    try
                    {
                        // A new empty EventArgs is passed together with the ActiveX sender, so
                        // subscribers get no button or position data.
                        Click.Invoke(sender, new System.EventArgs());
                    }
                    catch (System.Exception ex)
                    {
                        //COMのスレッドなので投げっぱなし。
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }

            }
        }
        private void Rt416VideoControl_DblClick(object sender, AxRt416Video._IRt416VideoControlEvents_DblClickEvent e)
        {
            if (DoubleClick != null)
            {
                // Follows the same rule as Click: no DoubleClick is raised while the context menu
                // is open.
                if (ContextMenuStrip == null || ContextMenuStrip.Visible == false)
                {
                    try
                    {
                        DoubleClick.Invoke(sender, new System.EventArgs());
                    }
                    catch (System.Exception ex)
                    {
                        //COMのスレッドなので投げっぱなし。
                        ThrowException.BeginInvoke(ex, null, null);
                    }
                }
            }
        }
        private void Rt416VideoControl_MouseDownEvent(object sender, AxRt416Video._IRt416VideoControlEvents_MouseDownEventEvent e)
        {
            if (MouseDown != null)
            {
                try
                {
                    // The ActiveX button code is converted by ToMouseButtons, the click count is
                    // fixed at 1 and the wheel delta at 0.
                    MouseDown.Invoke(sender, new MouseEventArgs(ToMouseButtons(e.sButton), 1, e.x, e.y, 0));
                }
                catch (System.Exception ex)
                {
                    //COMのスレッドなので投げっぱなし。
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }
        private void Rt416VideoControl_MouseMoveEvent(object sender, AxRt416Video._IRt416VideoControlEvents_MouseMoveEventEvent e)
        {
            if (MouseMove != null)
            {
                try
                {
                    MouseMove.Invoke(sender, new MouseEventArgs(ToMouseButtons(e.sButton), 1, e.x, e.y, 0));
                }
                catch (System.Exception ex)
                {
                    //COMのスレッドなので投げっぱなし。
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }
        private void Rt416VideoControl_MouseUpEvent(object sender, AxRt416Video._IRt416VideoControlEvents_MouseUpEventEvent e)
        {
            if (MouseUp != null)
            {
                try
                {
                    MouseUp.Invoke(sender, new MouseEventArgs(ToMouseButtons(e.sButton), 1, e.x, e.y, 0));
                }
                catch (System.Exception ex)
                {
                    //COMのスレッドなので投げっぱなし。
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }
        private void Rt416VideoControl_MouseWheelEvent(object sender, AxRt416Video._IRt416VideoControlEvents_MouseWheelEventEvent e)
        {
            if (MouseWheel != null)
            {
                try
                {
                    // Unlike the other mouse handlers, this one passes the control's sDelta
                    // through as the wheel delta.
                    MouseWheel.Invoke(sender, new MouseEventArgs(ToMouseButtons(e.sButton), 1, e.x, e.y, e.sDelta));
                }
                catch (System.Exception ex)
                {
                    //COMのスレッドなので投げっぱなし。
                    ThrowException.BeginInvoke(ex, null, null);
                }
            }
        }
        private void Rt416VideoControl_Error(object sender, AxRt416Video._IRt416VideoControlEvents_ErrorEvent e)
        {
            // Logs the error code and description under the TRACE tag before the exception is
            // raised.
            APLog.Print("TRACE", APLog.LogLevel.NOTICE, 
                                "RT416ActiveX.Rt416VideoControl_Errorイベント "
                                + "エラーコード="
                                + e.lNumber
                                + "・"
                                + "エラーの説明="
                                + e.strDescription);
            // Every ActiveX error becomes a new Exception holding the same code and description,
            // and it is passed to ExceptionManager asynchronously.
            ThrowException.BeginInvoke(new System.Exception("RT416ActiveXでエラーが発生しました。エラーコード="
                                                            + e.lNumber
                                                            + "・"
                                                            + "エラーの説明="
                                                            + e.strDescription), null, null);
        }
        private void Rt416VideoControl_HandleCreated(object sender, System.EventArgs e)
        {
        }
        #endregion 
        public Rt416VideoControl()
        {
            // Each ActiveX event is bound to the private handler that forwards it to this class's
            // hiding events.
            this.ClickEvent += new AxRt416Video._IRt416VideoControlEvents_ClickEventEventHandler(this.Rt416VideoControl_ClickEvent);
            this.DblClick += new AxRt416Video._IRt416VideoControlEvents_DblClickEventHandler(this.Rt416VideoControl_DblClick);
            this.MouseDownEvent += new AxRt416Video._IRt416VideoControlEvents_MouseDownEventEventHandler(this.Rt416VideoControl_MouseDownEvent);
            this.MouseMoveEvent += new AxRt416Video._IRt416VideoControlEvents_MouseMoveEventEventHandler(this.Rt416VideoControl_MouseMoveEvent);
            this.MouseUpEvent += new AxRt416Video._IRt416VideoControlEvents_MouseUpEventEventHandler(this.Rt416VideoControl_MouseUpEvent);
            this.MouseWheelEvent += new AxRt416Video._IRt416VideoControlEvents_MouseWheelEventEventHandler(this.Rt416VideoControl_MouseWheelEvent);
            this.HandleCreated += new System.EventHandler(Rt416VideoControl_HandleCreated);
            this.Error += new AxRt416Video._IRt416VideoControlEvents_ErrorEventHandler(this.Rt416VideoControl_Error);

            // Assigned before CreateControl, so the delegate exists by the time the created
            // control can raise events.
            ThrowException = new ThrowExceptionDelegate(ThrowExceptionFunc);
            // Forces the window handle and the ActiveX object to be created inside the constructor
            // rather than when the control is first shown.
            this.CreateControl();
        }
        private void BlackImageEvent()
        {
            // Reports an exception before raising BlackImage; the event is invoked directly,
            // without the null check the other raisers use.
            ThrowException.BeginInvoke(new Exception("呼ばれるはずのないBlackImageEvent関数が呼ばれました。"), null, null);
            BlackImage(this, new EventArgs());
        }
        private delegate void ThrowExceptionDelegate(Exception e);
        /// <summary>
        /// Runs on the thread chosen by BeginInvoke, not on the UI thread, and hands the exception
        /// to the ExceptionManager singleton.
        /// </summary>
        private void ThrowExceptionFunc(Exception e)
        {
            //一旦ExceptionManagerで受ける。
            ExceptionManager.Instance.ThrowException(e);
        }
        /// <summary>
        /// Maps the left, right and middle ActiveX button codes to the matching MouseButtons value;
        /// any other code, including a button combination, becomes None.
        /// </summary>
        private static MouseButtons ToMouseButtons(int button)
        {
            switch (button)
            {
                case (int)(RT416VIDEOLib.CtlButtonConstants.CtlLeftButton):
                    return MouseButtons.Left;
                case (int)(RT416VIDEOLib.CtlButtonConstants.CtlRightButton):
                    return MouseButtons.Right;
                case (int)(RT416VIDEOLib.CtlButtonConstants.CtlMiddleButton):
                    return MouseButtons.Middle;
                default:
                    return MouseButtons.None;
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // The base call runs first so the normal preview handling happens before subscribers
            // see the key; the event is raised with this control as sender.
            base.OnPreviewKeyDown(e);
            if (PreviewKeyDown != null)
            {
                PreviewKeyDown(this, e);
            }
        }


        public int SetTitle(int id, string text, int x, int y, int align, string font, int size, int foreColor, int borderColor, int style)
        {
            // Returns 0 and ignores every argument; DeleteTitle behaves the same way.
            return 0;
        }

        public int DeleteTitle(int id)
        {
            return 0;
        }

        public bool GetPosition(ref int sx, ref int sy, ref int ex, ref int ey)
        {
            // All four coordinates are set to zero and the method reports success, whatever the
            // video state is.
            sx = sy = ex = ey = 0;
            return true;
        }

        public bool SetVmdEnable(bool flag)
        {
            // Reports success without passing the flag to the control.
            return true;
        }

        public bool DragZoomEnable
        {
            // Always reads as false and discards any value set; SDStatus below likewise always
            // reads as 0.
            get { return false; }
            set { }
        }
        public int SDStatus
        {
            get { return 0; }
            set { }
        }
    }
}
