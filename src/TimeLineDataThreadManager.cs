/*
 * Fetches recording-history timeline rows for a list of camera areas on one background thread and
 * hands them to the UI through four delegates supplied to the constructor, while a second
 * background thread watches the timeline server's reachability, clock and login.
 * StartTimeLineDataThread queues an area list and stores the time range under _lockObj.
 * GetTimeLineDataThread keeps only the newest queued request and runs TimelineProcess, which stops
 * early whenever a newer request arrives. Rows come from the timeline server over WCF net.tcp;
 * areas whose server query throws are fetched again hour by hour from info files downloaded from
 * the recorder and parsed by fixed column positions. The two threads share _authResult,
 * _blTimeLineAuthOK and _serverAddress, and log entries and popups are raised only when an error
 * state changes between NG and OK.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.FW.DBConnectionLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.RegistryLib;
using Lorvolin.Bus.Asx.Gui.ASMWpfLibrary.TimeLineControl;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.WcfDbIfLib;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.Threading;
using System.Windows.Media;
using Lorvolin.Bus.Asx.FW.Account;
using System.IO;
using System.Text;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// タイムライン情報取得スレッドクラス
    /// </summary>
    public class TimeLineDataThreadManager
    {

        #region delegateイベント

        /// <summary>
        /// Callbacks stored by the constructor and invoked on the fetch thread. DataInit receives
        /// the area count before drawing; DataGet receives rows to draw, first empty placeholders
        /// and then real data; DataComplete fires once a TimelineProcess run ends without being
        /// superseded; Error receives the parent equipment ID and camera ID when the WCF history
        /// query throws.
        /// </summary>
        public delegate void DelegateTimeLineDataCompleteEvent();
        public delegate void DelegateTimeLineDataGetEvent(Collection<Gui.ASMWpfLibrary.TimeLineControl.TimeLineDataModel> tlDataList);
        public delegate void DelegateTimeLineDataInitEvent(int areaCount);
        public delegate void DelegateTimeLineErrorEvent(int equipmentID, int cameraID);

        #endregion

        #region 定数及び変数

        const string COMMAND_TYPE_EQUIPMENTINFO = "EquipmentInfo";
        const string COMMAND_TYPE_CAMERAINFO = "CameraInfo";
        /// <summary>
        /// Command type used to obtain the recorder's FTP download object in recInfoGetThread; a
        /// status other than COMMAND_OK there makes the file-based fetch return null.
        /// </summary>
        const string COMMAND_TYPE_DOWNLOAD = "Download";
        /// <summary>
        /// Command type passed to PermissionController before alarm-log rows are merged into the
        /// timeline; the rows are added only when the query returns COMMAND_OK.
        /// </summary>
        const string COMMAND_TYPE_ALARMLOG = "AlarmLog";
        const string ASM300_PATH = "\\ASM300";

        /// <summary>
        /// Sleep in milliseconds used by both loops. The health-check intervals and retry counters
        /// count loop passes, so each configured interval is roughly that many seconds plus the
        /// time the checks themselves take.
        /// </summary>
        const int SLEEP_TIME = 1000;
        const int PRIORITY_EVENT = 0;
        /// <summary>
        /// Base priority for alarm-log rows. GetFMAlarmEventData adds 1 in summer time, giving 2 or
        /// 3, while recording rows built from server or file data get 0 or 1.
        /// </summary>
        const int PRIORITY_FM_ALARM = 2;

        //LorvolinフォルダのPath取得
        static string LORVOLIN_PATH = RegistryMove.FileMoveInstallPass(@"\Panasonic", @"\i-PRO");
        // タイムラインデータ取得スレッド
        private Thread _tlThread;

        // タイムラインヘルスチェックスレッド
        private Thread _tlHcThread;

        //スレッド終了開始フラグ
        private bool _finish;

        //前回取得時刻
        private DateTime _lastGetDate;

        //描画開始時刻
        private DateTime _startDate;

        //描画終了時刻
        private DateTime _endDate;

        //現在表示されている開始時刻
        private DateTime _dispStartDate;

        //現在表示されている終了時刻
        private DateTime _dispEndDate;

        //録画データのTopLine
        public int TopLine { get; set; }

        //鯖の状態
        private bool _serviceDbConnectErr = false;

        /// <summary>
        /// Msg
        /// </summary>
        private System.Resources.ResourceManager _ResMgr = new System.Resources.ResourceManager("Lorvolin.Bus.Asx.Logic.Equipments.Common.Properties.CommonResources", typeof(TimeLineDataThreadManager).Assembly);

        //認証結果
        private bool _blTimeLineAuthOK = false;

        // 時刻更新判定用
        private DateTime _tldt;

        /// <summary>
        /// 通信断判定用フラグ
        /// </summary>
        private bool _nwErrStatus = false;

        /// <summary>
        /// 鯖時刻更新判定用フラグ
        /// </summary>
        private bool _hcErrStatus = false;

        /// <summary>
        /// Stop flag for the health-check loop. EndTimeLineHelthCheck sets it, and NetworkError and
        /// HelthCheckError check it so that no log entry or popup is raised while the check is
        /// stopping.
        /// </summary>
        private bool _hcfinish = false;

        /// <summary>
        /// Counts health-check passes since the last server-clock check. It is compared with the
        /// TimeLine_HealthCheckTime setting and reset to 0 after each check.
        /// </summary>
        private int _hcIntervalCnt = 0;

        /// <summary>
        /// Counts passes since the last ping. It is compared with TimeLine_ServiceCheckTime and
        /// reset to 0 after each ping.
        /// </summary>
        private int _srvIntervalCnt = 0;

        /// <summary>
        /// Counts passes while login is not OK. Login is retried when it reaches the configured
        /// interval.
        /// </summary>
        private int _authIntervalCnt = 0;

        /// <summary>
        /// Consecutive clock checks in which the server time did not change. It is capped at
        /// TimeLine_RetryCount and reset to 0 when the time moves.
        /// </summary>
        private int _hcngCnt = 0;

        /// <summary>
        /// Consecutive failed pings, capped at the retry count and reset to 0 by a successful ping.
        /// </summary>
        private int _srvngCnt = 0;

        /// <summary>
        /// Assigned only in the constructor, when the first login fails, and exposed through
        /// AuthErrorEventArgs. It stays null when the login succeeded or was not attempted.
        /// </summary>
        NetworkErrorEventArgs _authErrorEventArgs;
        public NetworkErrorEventArgs AuthErrorEventArgs
        {
            get { return _authErrorEventArgs; }
        }

        // タイムラインデータ取得スレッド間情報退避
        //  排他対象共有メンバ
        private Queue<Collection<TimeLineAreaInfo>> _tlQueue = new Queue<Collection<TimeLineAreaInfo>>();
        //  ロック用オブジェクト
        private Object _lockObj = new Object();
        //  タイムライン対象エリア保持用
        private Collection<TimeLineAreaInfo> _tlAreas = new Collection<TimeLineAreaInfo>();

        // 録画履歴情報取得NG時の前回値保持用
        //  保持用変数
        private Dictionary<int, Collection<RecordTimeLineDataModel>> _prevRecordData = new Dictionary<int, Collection<RecordTimeLineDataModel>>();

        /// <summary>
        /// システム情報
        /// </summary>
        private SystemSettingModel _systemModel = new SystemSettingModel();

        /// <summary>
        /// ローカルタイムライン時に鯖IPを取得するため、都度鯖IPをセットするようにした
        /// </summary>
        private string _serverAddress = "";

        /// <summary>
        /// カルチャー情報
        /// </summary>
        private string _Culture = "";
        #endregion

        //認証結果
        private int _authResult = 1;

        /// <summary>
        /// Kept from the constructor. TimeLineErrorEvent is null-checked before use; the other
        /// three are invoked directly in TimelineProcess.
        /// </summary>
        private DelegateTimeLineDataGetEvent TimeLineDataGetEvent;
        private DelegateTimeLineDataInitEvent TimeLineDataInitEvent;
        private DelegateTimeLineDataCompleteEvent TimeLineDataCompleteEvent;
        private DelegateTimeLineErrorEvent TimeLineErrorEvent;

        // ダウンロードした情報取得ファイルの保存先
        private string _filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + LORVOLIN_PATH + "\\ASM300";
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="tlDataGetEvent">タイムラインデータ取得後イベント</param>
        /// <param name="tlDataInitEvent">タイムライン初期値セット後イベント</param>
        /// <param name="tlDataCompleteEvent">タイムラインデータ取得完了後イベント</param>
        /// <param name="tlErrorEvent">タイムライン情報取得エラー時イベント</param>
        public TimeLineDataThreadManager(DelegateTimeLineDataGetEvent tlDataGetEvent, DelegateTimeLineDataInitEvent tlDataInitEvent, DelegateTimeLineDataCompleteEvent tlDataCompleteEvent, DelegateTimeLineErrorEvent tlErrorEvent, string Culture)
        {

            //認証結果
            _authResult = 0;

            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLneInfoThreadManager()");

            // _authResult was set to 0 just above, so beforeResult is always 0. The block below
            // therefore runs on every construction and reacts only to the new login result.
            int beforeResult = _authResult;

            // The TimeLineNet connection settings supply the user ID and password for the login to
            // the timeline server.
            SQLiteDBConnectString cs = new SQLiteDBConnectString("TimeLineNet");

            TimeLineDataGetEvent = tlDataGetEvent;
            TimeLineDataInitEvent = tlDataInitEvent;
            TimeLineDataCompleteEvent = tlDataCompleteEvent;
            TimeLineErrorEvent = tlErrorEvent;

            //時刻更新

            ASDBRemoteObjectWrapper.GetSystemSetting(ref _systemModel);
            // A login is attempted only when the timeline panel is enabled. When it is disabled
            // _authResult stays 0, so the block below still marks the login as OK.
            if (_systemModel.TimelinePannelDisp)
            {
                // A remote server needs a WCF login. A local server is addressed as localhost and
                // treated as logged in without any call.
                if (_systemModel.LocalTLServerEnable == false)
                {
                    _serverAddress = _systemModel.TLServerIpAddress;

                    // UserAuthentication returns the server's result code, or -1 when creating the
                    // channel or calling it throws.
                    _authResult = UserAuthentication(cs.UserID, cs.Password);
                }
                else
                {
                    _serverAddress = "localhost";
                    _authResult = 0;
                }
            }

            if (beforeResult == 0)
            {
                if (_authResult != 0)
                {
                    // On failure the error args are kept for AuthErrorEventArgs and a
                    // network-error log entry is written; no event is fired here.
                    // _blTimeLineAuthOK stays false, so the fetch thread only drains its queue
                    // until the health-check thread logs in again.
                    _authErrorEventArgs = new NetworkErrorEventArgs(0, 0, "NW_LOG_TIMELINE_AUTH_ERROR", NetworkErrorStatus.TIMELINE_AUTH_ERROR, AsDateTime.FromNow(), false);

                    ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_TIMELINE_AUTH_ERROR", 0, 0);

                }
                else if (_authResult == 0)
                {
                    _blTimeLineAuthOK = true;
                }
            }

            // The health-check thread applies this culture name as its CurrentUICulture, so
            // resource strings such as the local-server label are looked up in it.
            _Culture = Culture;
        }

        /// <summary>
        /// タイムライン描画を開始時に描画しなければいけない行番号をセットする
        /// </summary>
        public void SetDispTopLine(int topLine)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, String.Format("TimeLineDataThreadManager.SetDispTopLine() topLine={0}", topLine));
            // TopLine is the first of the four area rows treated as visible when TimelineProcess
            // chooses which missing hour slice to fetch first. TimelineProcess clamps it after
            // each init event, so it can differ from the value set here.
            TopLine = topLine;
        }

        /// <summary>
        /// タイムラインデータ取得スレッド開始
        /// </summary>
        /// <param name="areaList">タイムライン対象エリアリスト</param>
        /// <param name="getStartDate">取得開始日時</param>
        /// <param name="getEndDate">取得終了日時</param>
        /// <param name="dispStartDate">描画時表示部先頭位置</param>
        /// <param name="dispEndDate">描画時表示部末尾位置</param>
        public void StartTimeLineDataThread(Collection<TimeLineAreaInfo> areaList, DateTime getStartDate, DateTime getEndDate, DateTime dispStartDate, DateTime dispEndDate)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.StartTimeLineDataThread()");
            // Clearing the flag lets the loop run. If an earlier thread is still alive, it keeps
            // running and picks up the request queued below.
            _finish = false;

            // Each call overwrites the single stored range but adds one more area list to the
            // queue. The fetch thread discards all but the last queued entry, and a non-empty
            // queue makes a TimelineProcess run that is in progress return early.
            lock (_lockObj)
            {
                _startDate = getStartDate;
                _endDate = getEndDate;
                _dispStartDate = dispStartDate;
                _dispEndDate = dispEndDate;
                _tlQueue.Enqueue(areaList);
            }

            // A new thread is created only when none is alive. IsBackground means the thread does
            // not keep the process alive at exit.
            if (_tlThread == null || !_tlThread.IsAlive)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.StartTimeLineDataThread() ThreadStart");
                _tlThread = null;
                _tlThread = new Thread(new ThreadStart(GetTimeLineDataThread));
                _tlThread.IsBackground = true;
                _tlThread.Start();
            }
        }

        /// <summary>
        /// タイムラインデータ取得スレッド終了
        /// </summary>
        public void EndTimeLineDataThread()
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.EndTimeLineDataThread()");
            // Only the flag is set and the thread is not joined. The loop exits at its next check,
            // after the current TimelineProcess run or one-second sleep completes.
            _finish = true;
        }

        /// <summary>
        /// タイムラインヘルスチェックスレッド初期処理
        /// </summary>
        public void InitTimeLineHelthCheck()
        {
            try
            {
                // Reloads the system settings and zeroes every health-check counter. It then sets
                // the server address that the lifetime and login calls and the error messages use.
                ASDBRemoteObjectWrapper.GetSystemSetting(ref _systemModel);
                _hcngCnt = 0;
                _srvngCnt = 0;
                _hcIntervalCnt = 0;
                _srvIntervalCnt = 0;
                _authIntervalCnt = 0;

                // A null settings model makes the null-conditional comparison false, which selects
                // the localhost branch.
                if (_systemModel?.LocalTLServerEnable == false)
                {
                    _serverAddress = _systemModel.TLServerIpAddress;
                }
                else
                {
                    _serverAddress = "localhost";
                }
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the counters and the address may be left partly
                // updated.
                APLog.PrintEx("Equipments.Commom", APLog.LogLevel.DEBUG, "ex=" + ex.ToString());
            }
        }

        /// <summary>
        /// タイムラインヘルスチェックスレッド開始
        /// </summary>
        public void StartTimeLineHelthCheck()
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.StartTimeLineHelthCheck()");
            // Clearing the flag allows a new loop. A thread that is still alive is reused rather
            // than replaced.
            _hcfinish = false;
            if (_tlHcThread == null || !_tlHcThread.IsAlive)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.StartTimeLineHelthCheck() ThreadStart");
                _tlHcThread = null;
                _tlHcThread = new Thread(new ThreadStart(TimeLineHelthCheckThread));
                _tlHcThread.IsBackground = true;
                _tlHcThread.Start();
            }
        }

        /// <summary>
        /// タイムラインヘルスチェックスレッド終了
        /// </summary>
        public void EndTimeLineHelthCheck()
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.EndTimeLineHelthCheck()");
            // Setting the flag first suppresses notifications from NetworkError and
            // HelthCheckError during shutdown.
            _hcfinish = true;

            if (_tlHcThread != null)
            {
                // The thread is aborted instead of waited for. The reference is cleared so the
                // next StartTimeLineHelthCheck creates a new thread.
                _tlHcThread.Abort();
                _tlHcThread = null;
            }
        }

        /// <summary>
        /// タイムラインデータ取得スレッド処理
        /// </summary>
        private void GetTimeLineDataThread()
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread()");

            // The loop runs until EndTimeLineDataThread sets _finish. An exception inside one pass
            // is logged and the loop carries on.
            while (_finish == false)
            {
                try
                {
                    // Fetching happens only while the last login succeeded. The health-check
                    // thread clears _blTimeLineAuthOK on lost communication or a bad server
                    // result.
                    if (_authResult == 0 && _blTimeLineAuthOK)
                    {
                        if (_tlQueue.Count > 0)
                        {
                            Collection<TimeLineAreaInfo> tlArea;
                            DateTime start;
                            DateTime end;
                            DateTime dispStart;
                            DateTime dispEnd;

                            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() New Data");

                            // Range fields and the queue are read under the same lock
                            // StartTimeLineDataThread uses, so the range matches a single update.
                            lock (_lockObj)
                            {
                                start = _startDate;
                                end = _endDate;
                                dispStart = _dispStartDate;
                                dispEnd = _dispEndDate;
                                tlArea = _tlQueue.Dequeue();
                            }

                            // When more requests are already waiting, this one is dropped and the
                            // loop takes the next. Example: three quick requests enqueue A, B and
                            // C; A and B are dequeued and discarded, and only C is processed.
                            if (_tlQueue.Count > 0)
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Continue...");
                                continue;
                            }
                            TimelineProcess(tlArea, start, end, dispStart, dispEnd);

                            // A newer request arrived during processing. The loop moves to it
                            // without recording this run as completed.
                            if (_tlQueue.Count > 0)
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Continue...");
                                continue;
                            }
                            // Remember the areas and time of this completed run; the idle branch
                            // below uses both for the periodic refresh.
                            _tlAreas = tlArea;
                            _lastGetDate = DateTime.Now;
                        }
                        else
                        {
                            // With no new request, the last areas are redrawn every 180 seconds.
                            // _lastGetDate starts as DateTime.MinValue, so the first idle pass
                            // refreshes at once, with an empty area list if no run has completed
                            // yet.
                            if ((DateTime.Now - _lastGetDate).TotalSeconds > 180)
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Loop");
                                DateTime start;
                                DateTime end;
                                DateTime dispStart;
                                DateTime dispEnd;
                                lock (_lockObj)
                                {
                                    start = _startDate;
                                    end = _endDate;
                                    dispStart = _dispStartDate;
                                    dispEnd = _dispEndDate;
                                }

                                if (_tlQueue.Count > 0)
                                {
                                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Continue...");
                                    continue;
                                }

                                // The refresh uses the last completed area list with the range
                                // last stored by StartTimeLineDataThread. The requested times are
                                // not advanced here.
                                TimelineProcess(_tlAreas, start, end, dispStart, dispEnd);

                                if (_tlQueue.Count > 0)
                                {
                                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Continue...");
                                    continue;
                                }
                                // The timer restarts only when the refresh was not interrupted by
                                // a new request.
                                _lastGetDate = DateTime.Now;
                            }
                            else
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Sleep");
                                // Idle wait before checking the queue again.
                                Thread.Sleep(SLEEP_TIME);
                            }
                        }
                    }
                    else
                    {
                        // While not logged in, queued requests are still consumed so the newest
                        // area list ends up in _tlAreas for the periodic refresh. Nothing is drawn
                        // on this path.
                        if (_tlQueue.Count > 0)
                        {
                            lock (_lockObj)
                            {
                                _tlAreas = _tlQueue.Dequeue();
                            }

                            if (_tlQueue.Count > 0)
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Continue...");
                                continue;
                            }
                        }
                        Thread.Sleep(SLEEP_TIME);
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged; the loop carries on with the next pass.
                    APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "TimeLineDataThreadManager.GetTimeLineDataThread() Error StackTarace = " + ex.StackTrace + ", Message = " + ex.Message);
                }
            }

            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineDataThread() Thread Finish");

        }

        /// <summary>
        /// タイムラインデータ取得処理
        /// </summary>
        /// <param name="tlArea">タイムライン対象エリアリスト</param>
        /// <param name="start">取得開始日時</param>
        /// <param name="end">取得終了日時</param>
        /// <param name="dispStart">描画時表示部先頭位置</param>
        /// <param name="dispEnd">描画時表示部末尾位置</param>
        private void TimelineProcess(Collection<TimeLineAreaInfo> tlArea, DateTime start, DateTime end, DateTime dispStart, DateTime dispEnd)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, String.Format("TimeLineDataThreadManager.TimelineProcess() areaCount={0}, start={1}, end={2}, dispStart={3}, dispEnd={4}", tlArea.Count, start, end, dispStart, dispEnd));

            // Every queue check in this method abandons the run as soon as a newer request is
            // queued. An abandoned run never fires the complete event.
            if (_tlQueue.Count > 0)
            {
                return;
            }

            // Areas whose server query returned go straight into this list for the first drawing
            // pass.
            Collection<TimeLineDataModel> getImmediateList = new Collection<TimeLineDataModel>();

            // Maps the index in tlArea to the area for each area whose server query threw; these
            // are filled in later, hour by hour, from downloaded info files.
            Dictionary<int, TimeLineAreaInfo> getRecordDataCamera = new Dictionary<int, TimeLineAreaInfo>();

            // 取得開始時刻・終了時刻から録画履歴情報を取得 その後タイムラインリストに格納
            for (int i = 0; i < tlArea.Count; i++)
            {
                // 録画履歴情報取得NG時は情報取得ファイルから取得する為Nullを格納する
                TimeLineDataModel tlData = GetTimeLineData(tlArea[i], start, end, true);

                // A null list means GetTimeLineData caught an exception on the server path.
                if (tlData.TimeLineDataList != null)
                {
                    getImmediateList.Add(tlData);
                }
                else
                {
                    // Keyed by position in tlArea, which is the index compared against TopLine
                    // during slice selection.
                    getRecordDataCamera.Add(i, tlArea[i]);
                }

                if (_tlQueue.Count > 0)
                {
                    // Stop querying the remaining areas; the check after the loop then returns.
                    break;
                }
            }

            if (_tlQueue.Count > 0)
            {
                return;
            }

            // 初期値描画
            TimeLineDataInitEvent.Invoke(tlArea.Count);
            // Clamp TopLine so that four rows starting at it stay inside the list. Example: with
            // 10 areas and TopLine 8, 10 <= 12, so TopLine becomes 6; with 4 or fewer areas
            // TopLine is 0.
            if (tlArea.Count > 4)
            {
                if (tlArea.Count <= TopLine + 4)
                {
                    TopLine = tlArea.Count - 4;
                }
            }
            else
            {
                TopLine = 0;
            }


            if (_tlQueue.Count > 0)
            {
                return;
            }


            // Placeholder rows are built one per area. The same growing collection is passed on
            // each call, so with 3 areas the get event fires three times with 1, 2 and then 3
            // rows.
            Collection<TimeLineDataModel> intialDataList = new Collection<TimeLineDataModel>();

            foreach (TimeLineAreaInfo area in tlArea)
            {
                TimeLineDataModel initData = InitTimeLineData(area);
                intialDataList.Add(initData);
                TimeLineDataGetEvent.Invoke(intialDataList);
            }
            if (_tlQueue.Count > 0)
            {
                return;
            }

            // 優先取得時間分のタイムラインを描画
            TimeLineDataGetEvent.Invoke(getImmediateList);
            if (_tlQueue.Count > 0)
            {
                return;
            }

            // 録画履歴情報取得NG時の処理
            if (getRecordDataCamera.Count > 0)
            {
                // Work items are built for each failed area and each hour slice of the requested
                // range.
                Collection<TimLineProgress> prgList = new Collection<TimLineProgress>();

                // 1時間でタイムラインリストを分割して取得
                DateTime tmpStart = start; //  1時間
                // Each slice runs from s to s + 1 hour − 1 second, and the loop continues while a
                // whole hour still ends strictly before end. Example: start 10:00 and end 12:30
                // give 10:00–10:59:59, 11:00–11:59:59 and the remainder 12:00–12:30 for each
                // failed area.
                while (tmpStart.AddHours(1) < end)
                {
                    // One second is subtracted before the hour is added so that neighbouring
                    // slices do not share the boundary second.
                    DateTime tmpEnd = tmpStart.AddSeconds(-1);
                    tmpEnd = tmpEnd.AddHours(1);
                    foreach (KeyValuePair<int, TimeLineAreaInfo> keyVal in getRecordDataCamera)
                    {
                        TimLineProgress prg = new TimLineProgress();
                        // areaNo is the index into tlArea and is compared with TopLine during
                        // selection.
                        prg.areaNo = keyVal.Key;
                        prg.Info = keyVal.Value;
                        prg.Start = tmpStart;
                        prg.End = tmpEnd;
                        prg.Complete = false;
                        prgList.Add(prg);
                    }
                    // The next slice starts one second after this one ends, which is exactly the
                    // next hour boundary.
                    tmpStart = tmpEnd.AddSeconds(1);
                }

                // タームの余りの部分
                foreach (KeyValuePair<int, TimeLineAreaInfo> keyVal in getRecordDataCamera)
                {
                    TimLineProgress prg = new TimLineProgress();
                    prg.areaNo = keyVal.Key;
                    prg.Info = keyVal.Value;
                    prg.Start = tmpStart;
                    // The remainder slice ends at end itself. When start is within an hour of end,
                    // it is the only slice for each area.
                    prg.End = end;
                    prg.Complete = false;
                    prgList.Add(prg);
                }

                // Each pass picks one unfinished slice by priority, fetches and draws it, then
                // marks it complete. The loop ends when no slice is left or a newer request is
                // queued.
                while (true)
                {
                    // First choice is a slice that starts in the visible range [dispStart,
                    // dispEnd) on one of the four visible rows. Second choice is such a slice on
                    // any row. Otherwise the first unfinished slice in list order is taken.
                    TimLineProgress currentPrg = null;

                    // Select main
                    for (int i = 0; i < prgList.Count; i++)
                    {
                        if (prgList[i].Complete == false)
                        {
                            if (prgList[i].Start >= dispStart)
                            {
                                if (prgList[i].Start < dispEnd)
                                {
                                    // Example: TopLine 2 accepts areas 2, 3, 4 and 5.
                                    if ((prgList[i].areaNo >= TopLine) && (prgList[i].areaNo <= (TopLine + 3)))
                                    {
                                        currentPrg = prgList[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Select sub
                    if (currentPrg == null)
                    {
                        for (int i = 0; i < prgList.Count; i++)
                        {
                            if (prgList[i].Complete == false)
                            {
                                if (prgList[i].Start >= dispStart)
                                {
                                    if (prgList[i].Start < dispEnd)
                                    {
                                        currentPrg = prgList[i];
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // Select any
                    if (currentPrg == null)
                    {
                        for (int i = 0; i < prgList.Count; i++)
                        {
                            if (prgList[i].Complete == false)
                            {
                                currentPrg = prgList[i];
                                break;
                            }
                        }
                    }


                    // All slices are complete.
                    if (currentPrg == null)
                    {
                        break;
                    }


                    // 録画履歴情報取得
                    Collection<TimeLineDataModel> prgData = new Collection<TimeLineDataModel>();

                    // getFromDb is false, so only the recorder's downloaded info files for this
                    // area and hour slice are read.
                    TimeLineDataModel tlData = GetTimeLineData(currentPrg.Info, currentPrg.Start, currentPrg.End, false);
                    prgData.Add(tlData);
                    if (_tlQueue.Count > 0)
                    {
                        // Breaking leaves the slice unfinished; the check after the loop then
                        // returns without firing the complete event.
                        break;
                    }

                    TimeLineDataGetEvent.Invoke(prgData);
                    if (_tlQueue.Count > 0)
                    {
                        break;
                    }

                    // A slice is marked complete only after its rows were handed to the UI.
                    currentPrg.Complete = true;
                }
            }

            if (_tlQueue.Count > 0)
            {
                return;
            }

            // Reached only when every step finished without a newer request arriving.
            TimeLineDataCompleteEvent.Invoke();
        }

        /// <summary>
        /// タイムライン初期値取得処理
        /// </summary>
        /// <param name="area">タイムライン対象エリア</param>
        /// <returns>タイムラインモデル</returns>
        private TimeLineDataModel InitTimeLineData(TimeLineAreaInfo area)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.InitTimeLineData() Start");
            // タイムラインモデル
            TimeLineDataModel tlData = new TimeLineDataModel();

            // エリア情報
            tlData.CameraID = area.CameraID;
            tlData.CameraName = area.CameraName;
            tlData.CameraIcon = area.Icon;
            // An empty list, not null, so the row is drawn with no recordings.
            tlData.TimeLineDataList = new Collection<RecordTimeLineDataModel>();
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.InitTimeLineData() End");

            return tlData;
        }

        /// <summary>
        /// タイムライン情報取得処理
        /// </summary>
        /// <param name="area">タイムライン対象エリア</param>
        /// <param name="startDate">取得開始日時</param>
        /// <param name="endDate">取得終了日時</param>
        /// <param name="getFromDb">録画履歴取得先（True:DB, False:情報取得ファイル）</param>
        /// <returns>タイムラインモデル</returns>
        private TimeLineDataModel GetTimeLineData(TimeLineAreaInfo area, DateTime startDate, DateTime endDate, bool getFromDb)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineData() Start");
            // dbError becomes true after any GetRecordTimeLineData call that returns without
            // throwing, and it gates the server-DB status update below. dbret holds the server
            // result code.
            bool dbError = false;
            int dbret = 0;
            TimeLineDataModel tlData = new TimeLineDataModel();

            // エリア情報
            tlData.CameraID = area.CameraID;
            tlData.CameraName = area.CameraName;
            tlData.CameraIcon = area.Icon;

            // カメラ録画履歴情報取得
            if (area.TimeLineFlg == true)
            {
                try
                {
                    // Areas with timeline display on are queried. Exceptions are caught below and
                    // turned into a null list.
                    tlData.TimeLineDataList = GetRecordTimeLineData(area.IPAddress, area.FtpPort, area.Ch, startDate, endDate, area.CameraID, out dbret, getFromDb);

                    //録画情報が0件の鯖では、情報取得ファイルの更新がされず0件情報が前回情報で表示されてしまう。
                    //wonderの録画がない、1件の鯖は情報取得ファイルの更新がされない。ソフト側で頑張って更新する。
                    if (dbret == 0 || dbret == 1)
                    {
                        // Results 0 and 1 count as usable, and the list is cached per camera. The
                        // file path always leaves dbret at 1, so file-based lists also replace the
                        // cache.
                        if (_prevRecordData.ContainsKey(area.CameraID))
                        {
                            _prevRecordData[area.CameraID] = tlData.TimeLineDataList;
                        }
                        else
                        {
                            _prevRecordData.Add(area.CameraID, tlData.TimeLineDataList);
                        }
                    }
                    else if (_prevRecordData.ContainsKey(area.CameraID))
                    {
                        // For other result codes, the last usable list cached for this camera is
                        // shown instead, when one exists. Otherwise the list returned by the call
                        // is kept.
                        tlData.TimeLineDataList = _prevRecordData[area.CameraID];
                    }

                    dbError = true;
                }
                catch (Exception)
                {
                    // Null tells TimelineProcess to fetch this area again from info files. dbError
                    // stays false, so the server-DB status is not changed.
                    tlData.TimeLineDataList = null;
                }
            }
            else
            {
                // Areas with timeline display off get an empty list, which counts as a normal
                // result.
                tlData.TimeLineDataList = new Collection<RecordTimeLineDataModel>();
            }

            if (dbError == true)
            {
                //DB取得OKかつDB鯖エラー時は鯖エラー解除処理を行う
                if (dbret == 0 || dbret == 1)
                {
                    // Recovery is reported only when the state changes from error to OK.
                    if (_serviceDbConnectErr == true)
                    {
                        ServiceDbConnectError(false);

                        _serviceDbConnectErr = false;
                    }
                }
                //DBエラー時はエラー表示
                if (dbret == -1)
                {

                    // A result of −1 raises the DB-connect error once. Later −1 results stay
                    // silent until a 0 or 1 clears the state. Other codes change nothing.
                    if (_serviceDbConnectErr == false)
                    {
                        ServiceDbConnectError(true);
                        _serviceDbConnectErr = true;
                    }
                }
            }
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineData() End");

            return tlData;
        }

        /// <summary>
        /// 録画履歴情報取得処理
        /// </summary>
        /// <param name="ipAddress">recorderのIPアドレス</param>
        /// <param name="ftpPort">Ftpポート番号（デフォルト：21）</param>
        /// <param name="ch">Ch</param>
        /// <param name="startDate">取得開始日時</param>
        /// <param name="endDate">取得終了日時</param>
        /// <param name="dbRet">データベース取得結果</param>
        /// <param name="getFromDb">録画履歴取得先（True:DB, False:情報取得ファイル）</param>
        /// <returns>タイムラインモデル</returns>
        private Collection<RecordTimeLineDataModel> GetRecordTimeLineData(string ipAddress, int ftpPort, int ch, DateTime startDate, DateTime endDate, int cameraID, out int dbRet, bool getFromDb)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecordTimeLineData() Start " + "ipAddress = " + ipAddress + ", ftpPort = " + ftpPort + ", ch = " + ch);

            // Defaults to 1, so the file path, which never sets the value again, counts as a
            // usable result in GetTimeLineData.
            dbRet = 1;
            Collection<RecordTimeLineDataModel> tlData = new Collection<RecordTimeLineDataModel>();

            List<int> chArray = new List<int>();
            // The WCF parameter takes a channel list; only this area's channel is requested.
            chArray.Add(ch);

            TimeLineInfo recinfo = new TimeLineInfo();
            string tmpServerAddress = "";
            // The server address is worked out from the settings on every call rather than taken
            // from _serverAddress.
            if (_systemModel.LocalTLServerEnable == false)
            {
                tmpServerAddress = _systemModel.TLServerIpAddress;
            }
            else
            {
                tmpServerAddress = "localhost";
            }

            try
            {
                if (getFromDb == false)
                {
                    // 情報取得ファイルからの情報取得
                    Collection<TimeLineInfoModel> TimelineInfo = recInfoGetThread(cameraID, ch, startDate, endDate);
                    // recInfoGetThread returns null when the download command or the download
                    // itself fails; the list then stays empty.
                    if (TimelineInfo != null)
                    {
                        foreach (TimeLineInfoModel model in TimelineInfo)
                        {
                            tlData.Add(GetRecEventDataFromDownloadData(model));
                        }
                    }
                }
                else
                {
                    // Wcf接続準備
                    string wcfPort = Convert.ToString(_systemModel.TLServerPort);
                    // The endpoint is the net.tcp service path on the configured server port.
                    EndpointAddress myAddress = new EndpointAddress("net.tcp://" + tmpServerAddress + ":" + wcfPort + "/asdbtlremote/WcfService");

                    // Bindingオブジェクト作成
                    NetTcpBinding myBinding = new NetTcpBinding();
                    // The MultiplyTimeLineSize setting scales the 64 KiB default message limit and
                    // is clamped to 1–300. Example: 10 gives a receive limit and buffer size of
                    // 655360 and a buffer pool of 5242880; a value of 1 or less keeps the binding
                    // defaults.
                    int sizeMulti = ConstantManager.Instance.GetAsInt("MultiplyTimeLineSize");
                    //受信可能サイズの倍率を1～300に制限する
                    if (sizeMulti >= 300)
                    {
                        sizeMulti = 300;
                    }
                    if (sizeMulti <= 1)
                    {
                        sizeMulti = 1;
                    }
                    if (sizeMulti > 1)
                    {
                        myBinding.MaxReceivedMessageSize = 65536 * sizeMulti;
                        myBinding.MaxBufferSize = (int)myBinding.MaxReceivedMessageSize;
                        myBinding.MaxBufferPoolSize = 8 * myBinding.MaxBufferSize;
                    }
                    // The security mode matches the channels in GetTimeLineLifetime and
                    // UserAuthentication.
                    myBinding.Security.Mode = SecurityMode.None;

                    // Proxy取得
                    IWcfAsDb timeLineInfoProxyProxy = ChannelFactory<IWcfAsDb>.CreateChannel(myBinding, myAddress);

                    // パラメータ設定
                    GetTimeLineInfoParameter tlInfoParameter = new GetTimeLineInfoParameter();
                    // The decoded result is built here because the service returns rows in binary
                    // form.
                    GetTimeLineInfoResult tlInfoResult = new GetTimeLineInfoResult();

                    tlInfoParameter.recIpAddress = ipAddress;
                    tlInfoParameter.recPort = ftpPort;
                    tlInfoParameter.recChList = chArray;
                    tlInfoParameter.recStart = startDate;
                    tlInfoParameter.recFin = endDate;

                    // 録画履歴情報取得
                    try
                    {
                        GetTimeLineInfoResult2 result2;
                        // Rows arrive as uint arrays and are decoded by
                        // TimeLineInfoResult.FromBinary.
                        result2 = timeLineInfoProxyProxy.GetTimeLineInfo(tlInfoParameter);

                        tlInfoResult.Result = result2.Result;
                        foreach (uint[] binp in result2.TimeLineInfoColl)
                        {
                            tlInfoResult.TimeLineInfoColl.Add(TimeLineInfoResult.FromBinary(binp));
                        }
                    }
                    catch (Exception ex)
                    {
                        APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "TimeLineDataThreadManager.GetRecordTimeLineData() GetTimeLineInfo取得失敗 " + "ipAddress = " + ipAddress + ", ch = " + ch + ", startDate = " + startDate.ToString() + ", endDate = " + endDate.ToString() + ", ex = " + ex.ToString());

                        // On failure the UI is told which parent equipment and camera failed. The
                        // exception is then rethrown so GetTimeLineData marks the area for a
                        // file-based fetch.
                        int equipmentID = EquipmentManager.GetParentEquipmentId(cameraID);
                        if (TimeLineErrorEvent != null)
                            TimeLineErrorEvent.Invoke(equipmentID, cameraID);

                        throw;
                    }
                    finally
                    {
                        // The channel is closed on success and on failure.
                        CloseChannel(timeLineInfoProxyProxy);
                    }

                    // The server result code is passed back to GetTimeLineData, which uses it for
                    // caching and the DB status.
                    dbRet = tlInfoResult.Result;

                    // 検索結果をCollection格納
                    if (tlInfoResult.Result == 0)
                    {
                        // Rows are added only for result 0. A result of 1 leaves the list empty
                        // but still counts as usable upstream.
                        foreach (TimeLineInfoResult info in tlInfoResult.TimeLineInfoColl)
                        {
                            tlData.Add(GetRecEventData(info));
                        }
                    }


                    // Alarm-log rows are added whatever the history result was, but only when
                    // alarm-log access is not prohibited and the permission query returns
                    // COMMAND_OK.
                    if (ProhibitClass.GetAlarmLog == false)
                    {
                        //アラームログ取得権限が存在する場合、タイムライン情報を取得
                        APLog.PrintEx("ASM300", APLog.LogLevel.DEBUG, "アラームログ取得可の為、タイムライン情報取得");

                        CommandInfo cmdAlarmLogQuery;
                        PermissionController.Instance.QueryCommand(COMMAND_TYPE_ALARMLOG, null, out cmdAlarmLogQuery);

                        Collection<LogInfoModel> alarmLogCollection = null;
                        if (cmdAlarmLogQuery != null && cmdAlarmLogQuery.CommandStatus == CommandStatus.COMMAND_OK)
                        {
                            foreach (FMServerDataManager.FMSERVER_INFO_INTERFACE fmServerInfo in FMServerDataManager.Instance.GetFMServerInfo())
                            {
                                // Each registered FM server is asked for this camera's alarms in
                                // the same time range, and the ref collection is filled for each
                                // in turn.
                                FaceRemoteObjectWrapper.GetFaceAlarmLog(true, startDate, endDate, fmServerInfo.EquipmentID, cameraID, ref alarmLogCollection);
                                if (alarmLogCollection != null)
                                {
                                    foreach (LogInfoModel model in alarmLogCollection)
                                    {
                                        tlData.Add(GetFMAlarmEventData(model));
                                    }
                                }
                            }

                        }
                    }
                    else
                    {
                        APLog.PrintEx("ASM300", APLog.LogLevel.DEBUG, "アラームログ取得禁止の為、タイムライン情報取得無し");
                    }
                }
            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "TimeLineDataThreadManager.GetRecordTimeLineData() Error StackTarace = " + ex.StackTrace + ", Message = " + ex.Message);
                // Rethrown after logging so that GetTimeLineData turns the failure into a null
                // list.
                throw;
            }

            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecordTimeLineData() End " + "ipAddress = " + ipAddress + ", ftpPort = " + ftpPort + ", ch = " + ch);

            return tlData;
        }


        #region 鯖情報取得

        /// <summary>
        /// 鯖時刻取得処理
        /// </summary>
        /// <returns>鯖時刻</returns>
        private DateTime GetTimeLineLifetime(ref int result)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineLifetime()");

            // Returns the server's lifetime timestamp, which the health check compares across
            // calls to see whether the server clock moves. result receives the call's result code.
            // Exceptions are logged and rethrown, and the channel is closed either way.
            GetLifeTimeInfoResult LTInfoResult = new GetLifeTimeInfoResult();
            IWcfAsDb timeLineInfoProxyProxy = null;

            // Wcf接続準備
            try
            {
                string wcfPort = Convert.ToString(_systemModel.TLServerPort);
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "_serverAddress=" + _serverAddress + ", wcfPort=" + wcfPort);
                // Uses _serverAddress, which the constructor or InitTimeLineHelthCheck set.
                EndpointAddress myAddress = new EndpointAddress("net.tcp://" + _serverAddress + ":" + wcfPort + "/asdbtlremote/WcfService");

                // Bindingオブジェクト作成
                NetTcpBinding myBinding = new NetTcpBinding();
                myBinding.Security.Mode = SecurityMode.None;

                // Proxy取得
                timeLineInfoProxyProxy = ChannelFactory<IWcfAsDb>.CreateChannel(myBinding, myAddress);

                LTInfoResult = timeLineInfoProxyProxy.GetLifeTimeInfo();
                result = LTInfoResult.Result;
            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineLifetime() Error StackTarace = " + ex.StackTrace + ", Message = " + ex.Message);
                throw;
            }
            finally
            {
                CloseChannel(timeLineInfoProxyProxy);
            }

            return LTInfoResult.LifeTime;
        }

        #endregion

        #region データ格納処理

        /// <summary>
        /// 録画履歴情報をRecordTimeLineDataModelに変換した情報を取得する
        /// </summary>
        /// <param name="tlInfo">録画履歴情報クラス</param>
        /// <returns>録画履歴情報クラスをRecordTimeLineDataModelに変換した情報</returns>
        private RecordTimeLineDataModel GetRecEventData(TimeLineInfoResult tlInfo)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData()");

            // モデルクラスに格納
            RecordTimeLineDataModel recEvent = new RecordTimeLineDataModel();
            // The priority is 0, or 1 for summer-time rows.
            int priority = 0;

            //DBから取れる時刻は、実時刻からタイムゾーンを引いた時刻なので足し込む
            recEvent.StartDate = tlInfo.Start.AddMinutes(tlInfo.Tzn * -1);
            // Start and end are shifted by minus Tzn minutes, by one more hour back in summer
            // time, and the end gets 2 extra seconds. Example: Tzn −540 with 01:00–01:10 gives
            // 10:00–10:10:02, and with Dst set 09:00–09:10:02.
            if (tlInfo.Dst == true) recEvent.StartDate = recEvent.StartDate.AddHours(-1);  // Add for Summer time function
            recEvent.EndDate = tlInfo.Fin.AddMinutes(tlInfo.Tzn * -1).AddSeconds(2);
            if (tlInfo.Dst == true) recEvent.EndDate = recEvent.EndDate.AddHours(-1);    // Add for Summer time function

            // TimeZone keeps the same minute value that was used for the shift above.
            recEvent.TimeZone = tlInfo.Tzn;
            if (tlInfo.Dst == true)
            {
                priority++;
                recEvent.SummerTime = true;
            }
            else
            {
                recEvent.SummerTime = false;
            }

            // The enum is stored as an int. The file path fills the same field through
            // ConvertEventType.
            recEvent.EventType = (int)tlInfo.Event;

            // Each event group has a built-in RGB default, and an optional hex setting replaces
            // it.
            string colStr = "000000";
            byte r = 0x00, g = 0x00, b = 0x00;

            switch (tlInfo.Event)
            {
                case EventType.Manual:
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Manual").Replace("0x", "");
                    r = 0x54; g = 0xb4; b = 0x2e;
                    break;
                case EventType.Schedule:
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Schedule").Replace("0x", "");
                    r = 0xee; g = 0xb5; b = 0xb4;
                    break;
                // Cam and Att share the camera-event colour setting.
                case EventType.Cam:
                case EventType.Att:
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Event_Cam").Replace("0x", "");
                    r = 0xf1; g = 0x3b; b = 0x37;
                    break;
                default:
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Event_Etc").Replace("0x", "");
                    r = 0x5b; g = 0x7a; b = 0xb9;
                    break;
            }

            //設定値が6桁であることをチェック。
            if (colStr.Length == 6)
            {
                // After any 0x prefix is removed, the setting must be exactly six hex digits. If
                // any of the three pairs fails to parse, the built-in colour is kept. Example:
                // 0xFF8000 becomes FF8000, giving bytes 255, 128 and 0, while a four-digit value
                // keeps the default.
                byte r_eve;
                byte g_eve;
                byte b_eve;
                bool isColor = true;
                if (!Byte.TryParse(colStr.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color R is Invalid " + colStr.Substring(0, 2));
                }
                if (!Byte.TryParse(colStr.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color G is Invalid " + colStr.Substring(2, 2));
                }
                if (!Byte.TryParse(colStr.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color B is Invalid " + colStr.Substring(4, 2));
                }

                if (isColor == true)
                {
                    // 全部OKの時のみ値設定
                    r = r_eve;
                    g = g_eve;
                    b = b_eve;
                }
            }
            else
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color is Invalid " + colStr);
            }
            // Color.FromRgb builds an opaque colour from the three bytes.
            recEvent.TimeLineColor = Color.FromRgb(r, g, b);
            recEvent.Priority = priority;

            return recEvent;
        }

        /// <summary>
        /// ダウンロードした情報ファイルから取得した録画履歴情報をRecordTimeLineDataModelに変換した情報を取得する
        /// </summary>
        /// <param name="tlInfo">ダウンロードした情報ファイルから取得した録画履歴情報</param>
        /// <returns>録画履歴情報クラスをRecordTimeLineDataModelに変換した情報</returns>
        private RecordTimeLineDataModel GetRecEventDataFromDownloadData(TimeLineInfoModel tlInfo)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventDataFromDownloadData()");

            // モデルクラスに格納
            RecordTimeLineDataModel recEvent = new RecordTimeLineDataModel();
            int priority = 0;

            // The file's timezone field is a signed hhmm value, and an empty or blank field means
            // 0.
            int wTZ = string.IsNullOrWhiteSpace(tlInfo.Tzn) ? 0 : int.Parse(tlInfo.Tzn);  // 旧形式の情報ファイルはタイムゾーンなし（空白）
            // Converts hhmm to minutes. Example: +0900 is parsed as 900, giving 9 × 60 + 0 = 540;
            // −0530 gives −5 × 60 + (−30) = −330, because integer division truncates toward zero.
            int iTZ = wTZ / 100 * 60 + (wTZ - wTZ / 100 * 100);

            // Only the letter S marks summer time.
            bool subSumerTime = tlInfo.Dst == "S" ? true : false;

            // The shift matches GetRecEventData: subtract the minutes, go back one more hour in
            // summer time, and add 2 seconds to the end.
            recEvent.StartDate = tlInfo.Start.AddMinutes(iTZ * -1);
            if (subSumerTime == true)
                recEvent.StartDate = recEvent.StartDate.AddHours(-1);  // Add for Summer time function

            recEvent.EndDate = tlInfo.Fin.AddMinutes(iTZ * -1).AddSeconds(2);
            if (subSumerTime == true)
                recEvent.EndDate = recEvent.EndDate.AddHours(-1);    // Add for Summer time function

            // Stored in minutes, the converted value rather than the raw hhmm text.
            recEvent.TimeZone = iTZ;
            if (subSumerTime == true)
            {
                priority++;
                recEvent.SummerTime = true;
            }
            else
            {
                recEvent.SummerTime = false;
            }

            // Unknown event codes become −1, which falls to the default colour below.
            recEvent.EventType = ConvertEventType(tlInfo.Event);

            string colStr = "000000";
            byte r = 0x00, g = 0x00, b = 0x00;
            // The case values are ConvertEventType codes. The sixteen switch codes (0x10) share
            // the camera-event colour.
            switch (recEvent.EventType)
            {
                case 0x02: //"CAM"
                case 0x10: //"SW"
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Event_Cam").Replace("0x", "");
                    r = 0xf1; g = 0x3b; b = 0x37;
                    break;
                case 0x00: //"MAN"
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Manual").Replace("0x", "");
                    r = 0x54; g = 0xb4; b = 0x2e;
                    break;
                case 0x01: //"SCH"
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Schedule").Replace("0x", "");
                    r = 0xee; g = 0xb5; b = 0xb4;
                    break;
                case -1: //NONE
                default:
                    colStr = ConstantManager.Instance.GetAsString("TimeLineColor_Event_Etc").Replace("0x", "");
                    r = 0x5b; g = 0x7a; b = 0xb9;
                    break;
            }

            //設定値が6桁であることをチェック。
            if (colStr.Length == 6)
            {
                byte r_eve;
                byte g_eve;
                byte b_eve;
                bool isColor = true;
                //マニュアルによる色コードが無効値の場合はデフォルトの色で表示する。
                if (!Byte.TryParse(colStr.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color R is Invalid " + colStr.Substring(0, 2));
                }
                if (!Byte.TryParse(colStr.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color G is Invalid " + colStr.Substring(2, 2));
                }
                if (!Byte.TryParse(colStr.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color B is Invalid " + colStr.Substring(4, 2));
                }

                if (isColor == true)
                {
                    // 全部OKの時のみ値設定
                    r = r_eve;
                    g = g_eve;
                    b = b_eve;
                }
            }
            else
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetRecEventData() Color is Invalid " + colStr);
            }

            recEvent.TimeLineColor = Color.FromRgb(r, g, b);
            recEvent.Priority = priority;

            return recEvent;
        }

        /// <summary>
        /// Download情報のイベント種類に対するイベントタイプ値を返す
        /// </summary>
        /// <param name="tmpStr">新規追加イベント（リモートなし以外のイベント追加時は、チャンネル対応が別途必要となる）</param>
        /// <returns cref="EventType">イベントタイプ値</returns>
        private int ConvertEventType(string tmpStr)
        {
            // Maps the three-letter event field of an info-file line to a numeric type. SW1–SW9
            // and S10–S16 all become 0x10, and anything else becomes −1.
            int evType = 0x00;

            switch (tmpStr)
            {
                case "MAN":      //手動録画
                    evType = 0x00;
                    break;
                case "SCH":      //スケジュール録画
                    evType = 0x01;
                    break;
                case "CAM":      //カメラ動作
                    evType = 0x02;
                    break;
                case "COM":      //通報
                    evType = 0x03;
                    break;
                case "TRM":      //警戒
                    evType = 0x04;
                    break;
                case "EMR":      //緊急発報
                    evType = 0x05;
                    break;
                case "PRE":      //記録前
                    evType = 0x06;
                    break;
                case "LOS":      //システム用
                    evType = 0x07;
                    break;
                case "SD":       //SDローカル録画
                    evType = 0x08;
                    break;
                case "VMD":      //VMD
                    evType = 0x09;
                    break;
                case "EVL":      //イベント履歴
                    evType = 0x0a;
                    break;
                case "CMT":      //コメント
                    evType = 0x0b;
                    break;
                case "CRM":      //チャンネルリモート
                    evType = 0x0c;
                    break;
                case "CST":      //チャンネルストップ
                    evType = 0x0d;
                    break;
                case "CDR":      //チャンネルリムーブ
                    evType = 0x0e;
                    break;
                case "CTR":      //チャンネル手動
                    evType = 0x0f;
                    break;
                case "SW1":
                case "SW2":
                case "SW3":
                case "SW4":
                case "SW5":
                case "SW6":
                case "SW7":
                case "SW8":
                case "SW9":
                case "S10":
                case "S11":
                case "S12":
                case "S13":
                case "S14":
                case "S15":
                case "S16":
                    evType = 0x10;
                    break;
                default:
                    evType = -1;
                    break;
            }

            return evType;
        }

        /// <summary>
        /// FM意図アラームログ情報をRecordTimeLineDataModelに変換した情報を取得する
        /// </summary>
        /// <param name="alarmLogInfoModel">FM意図アラームログ情報クラス</param>
        /// <returns>録画履歴情報クラスをRecordTimeLineDataModelに変換した情報</returns>
        private RecordTimeLineDataModel GetFMAlarmEventData(LogInfoModel alarmLogInfoModel)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetFMAlarmEventData()");

            // モデルクラスに格納
            RecordTimeLineDataModel recEvent = new RecordTimeLineDataModel();
            int priority = PRIORITY_FM_ALARM;

            recEvent.StartDate = alarmLogInfoModel.OutbreakTime;
            // An alarm has no end time of its own, so its bar lasts FaceMatchingAlarmLength
            // seconds from OutbreakTime. Times are used as given, with no timezone shift.
            recEvent.EndDate = alarmLogInfoModel.OutbreakTime.AddSeconds(ConstantManager.Instance.GetAsInt("FaceMatchingAlarmLength"));
            recEvent.TimeZone = alarmLogInfoModel.TimeZone;
            recEvent.SummerTime = alarmLogInfoModel.SummerTimeFlag;
            if (alarmLogInfoModel.SummerTimeFlag == true)
            {
                priority++;
            }

            //意図アラームカテゴリ番号取得
            string[] temp = alarmLogInfoModel.LogContents.Split(new char[] { ',' });
            // LogContents is comma-separated, and its second field is the category number. Fewer
            // than two fields or a non-numeric value throws, which GetRecordTimeLineData logs and
            // rethrows.
            int fmCategoryNo = int.Parse(temp[1]);

            //意図アラーム　イベントタイプ
            recEvent.EventType = (int)EventType.FaceMaching;
            // The event type is the FaceMaching base plus the category number; the switch below
            // compares it with the FaceMachingCategory values.
            recEvent.EventType = recEvent.EventType + fmCategoryNo;

            //カラーコード取得
            string colStr = "000000";
            byte r = 0x00, g = 0x00, b = 0x00;
            //指定のイベントタイプが無い場合はデフォルトの色で表示する。
            if (FMServerDataManager.Instance.GetCategoryList().ContainsKey(fmCategoryNo))
            {
                // Only categories known to FMServerDataManager read a colour setting. Every branch
                // has the same built-in default.
                switch (recEvent.EventType)
                {
                    case (int)EventType.FaceMachingCategory1: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category01").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory2: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category02").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory3: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category03").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory4: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category04").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory5: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category05").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory6: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category06").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory7: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category07").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory8: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category08").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory9: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category09").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    case (int)EventType.FaceMachingCategory10: //意図アラーム
                        colStr = ConstantManager.Instance.GetAsString("TimeLineColor_FaceMatching_Category10").Replace("0x", "");
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                    default:
                        r = 0xf4; g = 0xee; b = 0x00;
                        break;
                }
            }
            else
            {
                // The empty string fails the six-character check, so unknown categories always use
                // the default colour.
                colStr = "";
                r = 0xf4; g = 0xee; b = 0x00;
            }

            //設定値が6桁であることをチェック。
            if (colStr.Length == 6)
            {
                byte r_eve;
                byte g_eve;
                byte b_eve;
                bool isColor = true;
                //マニュアルによる色コードが無効値の場合はデフォルトの色で表示する。
                if (!Byte.TryParse(colStr.Substring(0, 2), System.Globalization.NumberStyles.HexNumber, null, out r_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetFMAlarmEventData() Color R is Invalid " + colStr.Substring(0, 2));
                }
                if (!Byte.TryParse(colStr.Substring(2, 2), System.Globalization.NumberStyles.HexNumber, null, out g_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetFMAlarmEventData() Color G is Invalid " + colStr.Substring(2, 2));
                }
                if (!Byte.TryParse(colStr.Substring(4, 2), System.Globalization.NumberStyles.HexNumber, null, out b_eve))
                {
                    isColor = false;
                    APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetFMAlarmEventData() Color B is Invalid " + colStr.Substring(4, 2));
                }

                if (isColor == true)
                {
                    // 全部OKの時のみ値設定
                    r = r_eve;
                    g = g_eve;
                    b = b_eve;
                }
            }
            else
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetFMAlarmEventData() Color is Invalid " + colStr);
            }

            recEvent.TimeLineColor = Color.FromRgb(r, g, b);
            recEvent.Priority = priority;

            return recEvent;
        }

        #endregion

        #region タイムラインヘルスチェック

        /// <summary>
        /// タイムラインヘルスチェック処理
        /// </summary>
        private void TimeLineHelthCheckThread()
        {
            // Runs until _hcfinish is set. Each pass either retries the login or, once logged in,
            // pings and checks the server clock at their own intervals.
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.TimeLineHelthCheckThread()");

            // dt keeps the last server time that was fetched. When the lifetime call throws, dt
            // keeps its previous value, and that counts as an unchanged clock below.
            DateTime dt = new DateTime();
            int authResult = -1;

            // The intervals count loop passes of about one second each. The login retry uses the
            // same interval setting as the clock check.
            int hcTime = ConstantManager.Instance.GetAsInt("TimeLine_HealthCheckTime");
            int sErrTime = ConstantManager.Instance.GetAsInt("TimeLine_ServiceCheckTime");
            int retryCnt = ConstantManager.Instance.GetAsInt("TimeLine_RetryCount");
            int authCheckTime = ConstantManager.Instance.GetAsInt("TimeLine_HealthCheckTime");

            _hcngCnt = 0;
            _srvngCnt = 0;
            _hcIntervalCnt = 0;
            _srvIntervalCnt = 0;
            _authIntervalCnt = 0;

            // Resource lookups on this thread, such as the local-server label, use the culture
            // given to the constructor.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(_Culture);

            SQLiteDBConnectString cs = new SQLiteDBConnectString("TimeLineNet");

            while (_hcfinish == false)
            {
                try
                {
                    // Checks run only while the timeline panel is enabled; otherwise the loop just
                    // sleeps.
                    if (_systemModel.TimelinePannelDisp)
                    {
                        // Snapshot of the result before this pass, so a login failure is reported
                        // only when the state changes from OK to failed.
                        authResult = _authResult;

                        if (_blTimeLineAuthOK == false)
                        {
                            // Example: with an interval of 10, the first retry happens on the
                            // eleventh pass and later ones every ten passes, because the reset to
                            // 0 is followed by the increment.
                            if (authCheckTime <= _authIntervalCnt)
                            {
                                if (_systemModel.LocalTLServerEnable == false)
                                {
                                    // Uses the same TimeLineNet credentials as the constructor.
                                    _authResult = UserAuthentication(cs.UserID, cs.Password);
                                }
                                else
                                {
                                    _authResult = 0;
                                }

                                if (_authResult == 0)
                                {
                                    // The fetch thread resumes drawing on its next pass, and this
                                    // loop switches to ping and clock checks.
                                    _blTimeLineAuthOK = true;
                                }
                                else
                                {
                                    // The popup and the log entry are raised only when the
                                    // previous result was 0, so repeated failures are reported
                                    // once.
                                    if (authResult == 0)
                                    {
                                        ErrorEventManager.Instance.FireNetworkErrorEvent(new NetworkErrorEventArgs(0, 0, "NW_LOG_TIMELINE_AUTH_ERROR", NetworkErrorStatus.TIMELINE_AUTH_ERROR, AsDateTime.FromNow(), false));

                                        ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_TIMELINE_AUTH_ERROR", 0, 0);
                                    }
                                }

                                _authIntervalCnt = 0;
                            }
                            _authIntervalCnt++;
                        }
                        else
                        {
                            // Logged in: ping every sErrTime passes and check the server clock
                            // every hcTime passes.
                            if (sErrTime <= _srvIntervalCnt)
                            {
                                // checkNetWork returns true without pinging when the server is
                                // local.
                                if (checkNetWork() == false)
                                {
                                    // ping NG
                                    if (!_nwErrStatus)
                                    {
                                        // Loss is declared only when _srvngCnt already reached
                                        // retryCnt on an earlier pass. Example: with retryCnt 3,
                                        // loss is reported on the fourth consecutive failure.
                                        // Declaring it also clears _blTimeLineAuthOK, which pauses
                                        // fetching and sends this loop back to login retries.
                                        if (_srvngCnt >= retryCnt)
                                        {
                                            // ping NG 規定回数
                                            //通信断通知
                                            NetworkError(true);
                                            _nwErrStatus = true;
                                            _blTimeLineAuthOK = false;
                                        }
                                    }
                                    if (_srvngCnt < retryCnt)
                                    {
                                        // ping NG カウント
                                        _srvngCnt = _srvngCnt + 1;
                                    }

                                }
                                else
                                {
                                    // Recovery is reported by the first successful ping after the
                                    // login succeeds again.
                                    if (_nwErrStatus)
                                    {
                                        //鯖復旧
                                        NetworkError(false);
                                        _nwErrStatus = false;
                                    }
                                    _srvngCnt = 0;
                                }

                                _srvIntervalCnt = 0;
                            }

                            if (hcTime <= _hcIntervalCnt)
                            {
                                // While communication is marked lost the clock check is skipped,
                                // but its interval counter is still reset.
                                if (!_nwErrStatus) //ping NG時は時刻異常判定しない
                                {
                                    int result = -1;
                                    try
                                    {
                                        // Result codes other than 0 or 1, or an exception, clear
                                        // _blTimeLineAuthOK, so fetching pauses and the login is
                                        // retried.
                                        dt = GetTimeLineLifetime(ref result);
                                        if (result != 0 && result != 1)
                                        {
                                            //DBエラー
                                            _blTimeLineAuthOK = false;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        //ping OKの時は時刻異常判定する
                                        _blTimeLineAuthOK = false;
                                    }

                                    // An unchanged server time counts as a failed clock check. It
                                    // follows the same threshold as the ping: with retryCnt 3, the
                                    // error is reported on the fourth consecutive unchanged
                                    // reading.
                                    if (dt == _tldt)
                                    {
                                        // 鯖時刻更新NG
                                        if (_hcngCnt >= retryCnt)
                                        {
                                            if (!_hcErrStatus)
                                            {
                                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "dt=" + dt.ToString() + "retryCnt=" + retryCnt.ToString());
                                                //時刻更新異常
                                                HelthCheckError(true);
                                                _hcErrStatus = true;
                                            }
                                        }
                                        if (_hcngCnt < retryCnt)
                                        {
                                            // 鯖時刻更新NG カウント
                                            _hcngCnt = _hcngCnt + 1;
                                        }
                                    }
                                    else
                                    {
                                        if (_hcErrStatus)
                                        {
                                            //時刻更新復旧
                                            HelthCheckError(false);
                                            _hcErrStatus = false;
                                        }
                                        // A new time clears the NG count and becomes the reference
                                        // for the next check.
                                        _tldt = dt;
                                        _hcngCnt = 0;
                                    }
                                }
                                _hcIntervalCnt = 0;
                            }

                            // Both counters advance on every logged-in pass, including the pass
                            // that reset them. An interval of N therefore repeats every N passes
                            // after the first check.
                            _srvIntervalCnt++;
                            _hcIntervalCnt++;
                        }
                    }

                    Thread.Sleep(SLEEP_TIME);
                }

                catch (Exception ex)
                {
                    // An exception also skips that pass's sleep, so the next pass starts at once.
                    APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "TimeLineDataThreadManager.TimeLineHelthCheckThread() Error StackTarace = " + ex.StackTrace + ", Message = " + ex.Message);
                }
            }

            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.TimeLineHelthCheckThread() Thread Finish");

        }


        /// <summary>
        /// 鯖とのネットワークエラーイベント発行
        /// </summary>
        private void NetworkError(bool type)
        {
            // Skipped once stopping has begun. The log entry and the popup both show the
            // configured server address, or a localized local-server label.
            if (_hcfinish == false)
            {
                AsDateTime nowTime = AsDateTime.FromNow();
                string serverName = "";
                if (_systemModel.LocalTLServerEnable == false)
                {
                    serverName = _serverAddress;
                }
                else
                {
                    serverName = _ResMgr.GetString("EQUIOMENTS_MSG_LOCAL");
                }

                if (type)
                {
                    NetworkErrorLog(nowTime, "NW_LOG_TIMELINE_COM_ERROR", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_TIMELINE_COM_ERROR", serverName, NetworkErrorStatus.TIMELINE_SERVICE_ERROR);
                }
                else
                {
                    NetworkErrorLog(nowTime, "NW_LOG_TIMELINE_COM_RECOVER", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_TIMELINE_COM_RECOVER", serverName, NetworkErrorStatus.TIMELINE_SERVICE_OK);
                }
            }
        }

        /// <summary>
        /// Reports the server clock stopping (true) or moving again (false) as a log entry and a
        /// popup. It uses the same guard and server-name rule as NetworkError.
        /// </summary>
        private void HelthCheckError(bool type)
        {
            // ヘルスチェック時刻更新NG/OK
            if (_hcfinish == false)
            {
                AsDateTime nowTime = AsDateTime.FromNow();
                string serverName = "";
                if (_systemModel.LocalTLServerEnable == false)
                {
                    serverName = _serverAddress;
                }
                else
                {
                    serverName = _ResMgr.GetString("EQUIOMENTS_MSG_LOCAL");
                }

                if (type)
                {
                    NetworkErrorLog(nowTime, "NW_LOG_HEALTH_TIMELINE_NG", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_HEALTH_TIMELINE_NG", serverName, NetworkErrorStatus.TIMELINE_SERVICE_IS_PROGRESSING);
                }
                else
                {
                    NetworkErrorLog(nowTime, "NW_LOG_HEALTH_TIMELINE_OK", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_HEALTH_TIMELINE_OK", serverName, NetworkErrorStatus.TIMELINE_SERVICE_IS_RECOVERED);
                }
            }
        }

        /// <summary>
        /// 鯖側データベース接続エラー通知
        /// </summary>
        private void ServiceDbConnectError(bool type)
        {
            // Guarded by _finish rather than _hcfinish, because GetTimeLineData calls it on the
            // fetch thread.
            if (_finish == false)
            {
                AsDateTime nowTime = AsDateTime.FromNow();
                string serverName = "";
                if (_systemModel.LocalTLServerEnable == false)
                {
                    serverName = _serverAddress;
                }
                else
                {
                    serverName = _ResMgr.GetString("EQUIOMENTS_MSG_LOCAL");
                }

                if (type)
                {
                    NetworkErrorLog(nowTime, "NW_LOG_SERVICE_DB_CONNECT_NG", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_SERVICE_DB_CONNECT_NG", serverName, NetworkErrorStatus.TIMELINE_SERVICE_IS_PROGRESSING);
                }
                else
                {
                    NetworkErrorLog(nowTime, "NW_LOG_SERVICE_DB_CONNECT_OK", serverName);
                    NetworkErrorPopup(nowTime, "NW_LOG_SERVICE_DB_CONNECT_OK", serverName, NetworkErrorStatus.TIMELINE_SERVICE_IS_RECOVERED);
                }
            }
        }

        /// <summary>
        /// タイムライン鯖起因のネットワークエラーログ記録リクエスト
        /// </summary>
        /// <param name="time">発生時刻</param>
        /// <param name="msg">ログメッセージ</param>
        private void NetworkErrorLog(AsDateTime time, string msg, string name)
        {
            //「外部要因ネットワークエラー」ログを記録する。
            ASDBRemoteObjectWrapper.AddNetworkErrorLogExp(time.Gmt, msg, 0, 0, time.Summertime, time.TimeZone, name);
        }

        /// <summary>
        /// タイムライン鯖起因のネットワークエラーイベント発行
        /// </summary>
        /// <param name="time">発生時刻</param>
        /// <param name="msg">ログメッセージ</param>
        private void NetworkErrorPopup(AsDateTime time, string msg, string name, NetworkErrorStatus status)
        {
            // Equipment and camera IDs are 0 in these events; the server name travels in the last
            // argument.
            ErrorEventManager.Instance.FireNetworkErrorEvent(new NetworkErrorEventArgs(0, 0, msg, status, time, false, name));
        }

        /// <summary>
        /// TimeLine鯖のユーザ認証処理
        /// </summary>
        private int UserAuthentication(string UserId, string password)
        {
            APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineLifetime()");

            // Returns the server's result code, which callers treat as success only when it is 0.
            // It returns −1 when creating the channel or the call throws, and the channel is
            // closed in every case.
            int ret = 0;
            IWcfAsDb timeLineInfoProxyProxy = null;

            try
            {
                // Wcf接続準備
                string wcfPort = Convert.ToString(_systemModel.TLServerPort);
                // _serverAddress must already be set; the constructor and the health-check loop
                // call this only after it is assigned.
                EndpointAddress myAddress = new EndpointAddress("net.tcp://" + _serverAddress + ":" + wcfPort + "/asdbtlremote/WcfService");

                // Bindingオブジェクト作成
                NetTcpBinding myBinding = new NetTcpBinding();
                myBinding.Security.Mode = SecurityMode.None;

                // Proxy取得
                timeLineInfoProxyProxy = ChannelFactory<IWcfAsDb>.CreateChannel(myBinding, myAddress);

                // ユーザ認証処理

                UserAuthenticationResult authResult = new UserAuthenticationResult();
                UserAuthenticationParameter authParameter = new UserAuthenticationParameter();

                authParameter.userId = UserId;
                authParameter.password = password;

                ret = timeLineInfoProxyProxy.UserAuthentication(authParameter).Result;

            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "TimeLineDataThreadManager.GetTimeLineLifetime() Error StackTarace = " + ex.StackTrace + ", Message = " + ex.Message);
                ret = -1;
            }
            finally
            {
                CloseChannel(timeLineInfoProxyProxy);
            }

            return ret;
        }

        /// <summary>
        /// チャネルを閉じる（閉じられない場合は破棄する）
        /// </summary>
        private static void CloseChannel(IWcfAsDb channel)
        {
            // A graceful Close can itself throw on a faulted channel, and Abort then releases the
            // channel without waiting. Null is passed when channel creation failed and is ignored.
            if (channel != null)
            {
                try
                {
                    ((ICommunicationObject)channel).Close();
                }
                catch (Exception)
                {
                    ((ICommunicationObject)channel).Abort();
                }
            }
        }

        /// <summary>
        /// Pingコマンドでネットワーク接続が出来るか確認する
        /// </summary>
        private bool checkNetWork()
        {
            bool ret = false;
            string ipAddress = "";

            //ローカル鯖の時はチェックしない。
            if (_systemModel.LocalTLServerEnable == false)
            {
                ipAddress = _systemModel.TLServerIpAddress;

                // An empty configured address returns false, which counts as a failed ping.
                if (ipAddress != "")
                {
                    //Ping送信
                    using (Ping objPing = new Ping())
                    {
                        // Uses a 100 ms timeout, and any status other than Success counts as a
                        // failure. Exceptions from Send reach the health-check loop's catch.
                        if (objPing.Send(ipAddress, 100).Status == IPStatus.Success)
                        {
                            // 疎通OK
                            ret = true;
                        }
                    }
                }
            }
            else
            {
                // A local server always counts as reachable.
                ret = true;
            }

            return ret;
        }

        #endregion


        /// <summary>
        /// 機器情報を取得する（タイムライン対象外の機器の場合はnull）
        /// </summary>
        /// <param name="equipmentId">機器ID</param>
        /// <returns>機器情報モデル</returns>
        private EquipmentModel GetEquipmentModel(int equipmentId)
        {
            EquipmentModel model = null;
            int ret = ASDBRemoteObjectWrapper.GetEquipmentInfo(equipmentId, ref model);
            // Returns null for equipment types 4 and 5, for type 0 with one particular icon type,
            // and for one particular catalog name when the video-analysis option is not licensed.
            // When the lookup returns non-zero, the model is returned as the wrapper left it.
            if (ret == 0)
            {
                string tmpStr = EquipmentManager.Instance.GetInfo(model.EquipmentId, "IconType", null);
                if (model.EquipmentType == 4 || model.EquipmentType == 5 ||
                    (model.EquipmentType == 0 && tmpStr == "HD300"))
                {
                    return null;
                }

                if (model.CatalogName == "VI")
                {
                    if (ConstantManager.OptionList.Contains(LicenceKeyManage.OptionFunction.VIDEO_ANALYSIS) == false)
                        return null;
                }

            }

            return model;
        }


        /// <summary>
        /// サマータイムかどうか判定
        /// </summary>
        /// <param name="dt">開始・終了時刻</param>
        /// <param name="model">カメラ情報</param>
        /// <returns>true:サマータイム内, false:サマータイム外</returns>
        private bool summerTimeCheck(DateTime dt, EquipmentModel model, TimeSpan offset)
        {
            // Checks dt against up to ten summer-time periods, and a period counts only when it
            // has both an on time and an off time. Both bounds are shifted back by offset, the off
            // bound by one more hour, and both ends are inclusive. Example: with a 60-minute
            // offset, on 05:00 and off 12:00 give the range 04:00–10:00.
            DateTime targetTime;
            TimeSpan sHours = new TimeSpan(1, 0, 0);
            try
            {

                // サマータイムによる調整が行われないカメラの場合は処理を抜ける
                if (model.TimeZoneType == 0)
                {
                    // Models with TimeZoneType 0 never count as summer time.
                    return false;
                }

                // Summer On/Off 1
                // DBの時刻からTermianl(DB上に保存されている時刻)とRecorderの時差を補正して比較する
                if (model.SummerOnDateTime1.HasValue)
                {
                    if (model.SummerOffDateTime1.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime1.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime1.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime2.HasValue)
                {
                    if (model.SummerOffDateTime2.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime2.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime2.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime3.HasValue)
                {
                    if (model.SummerOffDateTime3.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime3.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime3.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime4.HasValue)
                {
                    if (model.SummerOffDateTime4.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime4.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime4.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime5.HasValue)
                {
                    if (model.SummerOffDateTime5.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime5.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime5.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }

                }

                if (model.SummerOnDateTime6.HasValue)
                {
                    if (model.SummerOffDateTime6.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime6.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime6.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime7.HasValue)
                {
                    if (model.SummerOffDateTime7.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime7.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime7.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime8.HasValue)
                {
                    if (model.SummerOffDateTime8.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime8.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime8.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime9.HasValue)
                {
                    if (model.SummerOffDateTime9.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime9.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime9.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }
                }

                if (model.SummerOnDateTime10.HasValue)
                {
                    if (model.SummerOffDateTime10.HasValue)
                    {
                        DateTime adjustTime = model.SummerOnDateTime10.Value - offset;   //ptr2451 サマータイム切り替わり時刻のTerminal調整時刻への補正処理が抜けていたため追加

                        targetTime = model.SummerOffDateTime10.Value.Subtract(offset).Subtract(sHours);

                        if (adjustTime <= dt && dt <= targetTime)
                        {
                            return true;
                        }
                    }

                }

            }
            catch (Exception ex)
            {

                APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "summerTimeCheck() ex.Message=" + ex.Message.ToString() + " ex.StackTrace=" + ex.StackTrace.ToString()
                    + " ex.Source=" + ex.Source.ToString());
                // Errors, such as a null model, are logged and rethrown to recInfoGetThread, which
                // logs them again and returns null.
                throw;
            }

            return false;
        }

        /// <summary>
        /// ダウンロードした録画履歴情報をタイムライン情報取得クラスに変換
        /// </summary>
        /// <param name="lineData">ダウンロードした録画履歴情報</param>
        /// <param name="recorder">変換元の録画機の情報</param>
        /// <param name="tlim">変換後のタイムライン情報</param>
        /// <returns>変換結果</returns>
        private bool convertTimeLineDataFromN3n(string lineData, string recorder, ref TimeLineInfoModel tlim)
        {
            bool bRet = false;

            // The expected line length depends on the recorder's display catalog name: 84
            // characters when it contains either of two markers, else 82. A line of any other
            // length returns false, and the reader stops at that line.
            int strLen = (recorder.Contains("NX") || recorder.Contains("NU")) ? 84 : 82;

            if (lineData.Length != strLen)
            {
                return bRet;
            }

            try
            {
                // Fixed columns: date yyyyMMdd at 17–24, time HHmmss at 26–31, summer flag at 33,
                // timezone at 34–38, duration mmss at 40–43 and event code at 45–47. Later fields
                // move by one or two columns in the 84-character layout.
                int year = int.Parse(lineData.Substring(17, 4));
                int month = int.Parse(lineData.Substring(21, 2));
                int day = int.Parse(lineData.Substring(23, 2));
                int hour = int.Parse(lineData.Substring(26, 2));
                int minute = int.Parse(lineData.Substring(28, 2));
                int second = int.Parse(lineData.Substring(30, 2));

                DateTime dt = new DateTime(year, month, day, hour, minute, second);

                tlim.Start = dt;
                int min = int.Parse(lineData.Substring(40, 2));
                int sec = int.Parse(lineData.Substring(42, 2));
                // Fin is Start plus an mm:ss duration. Example: 0230 gives 2 minutes 30 seconds,
                // so 10:00:00 ends at 10:02:30; minutes above 59 are accepted by TimeSpan.
                TimeSpan tmpTs = new TimeSpan(0, min, sec);
                tlim.Fin = tlim.Start + tmpTs;

                tlim.Tzn = lineData.Substring(34, 5);
                tlim.Interval = 0;
                tlim.Dst = lineData.Substring(33, 1);
                tlim.Event = lineData.Substring(45, 3);

                int startPos = (strLen == 84) ? 67 : 65;

                tlim.Format = lineData.Substring(startPos, 3);
                tlim.Quality = 0;
                tlim.Rate = "";

                startPos = (strLen == 84) ? 58 : 57;

                if (lineData.Substring(startPos, 1) == "T")
                {
                    tlim.Ftext = 1;
                }
                else
                {
                    tlim.Ftext = 0;
                }

                startPos = (strLen == 84) ? 3 : 2;

                // Here startPos is used as a length rather than a position: the alarm field is 3
                // characters from column 52 in the longer layout and 2 in the shorter one.
                tlim.Alm = lineData.Substring(52, startPos);

                startPos = (strLen == 84) ? 56 : 55;
                tlim.Av = lineData.Substring(startPos, 1);

                bRet = true;
            }
            catch (Exception ex)
            {
                // Parse errors, including an impossible date, are logged and the method returns
                // false.
                APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "convertTimeLineDataFromN3n() ex.Message=" + ex.Message.ToString() + " ex.StackTrace=" + ex.StackTrace.ToString()
                    + " ex.Source=" + ex.Source.ToString());
            }



            return bRet;
        }

        /// <summary>
        /// ダウンロードした録画履歴情報をタイムライン情報取得クラスに変換
        /// </summary>
        /// <param name="lineData">ダウンロードした録画履歴情報</param>
        /// <param name="tlim">変換後のタイムライン情報</param>
        /// <returns>変換結果</returns>
        private bool convertTimeLineDataFromH3n(string lineData, ref TimeLineInfoModel tlim)
        {
            bool bRet = false;

            // This format is fixed at 54 characters and has no duration or timezone.
            if (lineData.Length != 54)
            {
                return bRet;
            }

            try
            {
                int year = int.Parse(lineData.Substring(17, 4));
                int month = int.Parse(lineData.Substring(21, 2));
                int day = int.Parse(lineData.Substring(23, 2));
                int hour = int.Parse(lineData.Substring(26, 2));
                int minute = int.Parse(lineData.Substring(28, 2));
                int second = int.Parse(lineData.Substring(30, 2));

                DateTime dt = new DateTime(year, month, day, hour, minute, second);

                tlim.Start = dt;

                // Fin equals Start, so after GetRecEventDataFromDownloadData adds 2 seconds each
                // row becomes a two-second mark.
                tlim.Fin = tlim.Start;

                // A blank timezone is read as 0 minutes by GetRecEventDataFromDownloadData.
                tlim.Tzn = "     ";
                tlim.Interval = 0;
                tlim.Dst = lineData.Substring(33, 1);
                tlim.Event = lineData.Substring(35, 3);

                tlim.Format = "   "; //録画portフォーマットなし。

                tlim.Quality = 0;
                tlim.Rate = "0000";

                if (lineData.Substring(47, 1) == "T")
                {
                    tlim.Ftext = 1;
                }
                else
                {
                    tlim.Ftext = 0;
                }

                tlim.Alm = lineData.Substring(42, 2);

                tlim.Av = lineData.Substring(45, 1);

                bRet = true;
            }
            catch (Exception ex)
            {
                APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "convertTimeLineDataFromH3n() ex.Message=" + ex.Message.ToString() + " ex.StackTrace=" + ex.StackTrace.ToString()
                    + " ex.Source=" + ex.Source.ToString());
            }

            return bRet;
        }

        /// <summary>
        /// ダウンロードした情報ファイルからタイムライン情報
        /// </summary>
        /// <param name="cameraID">カメラID</param>
        /// <param name="ch">Ch</param>
        /// <param name="start">開始時刻</param>
        /// <param name="end">終了時刻</param>
        /// <returns></returns>
        private Collection<TimeLineInfoModel> recInfoGetThread(int cameraID, int ch, DateTime start, DateTime end)
        {
            try
            {

                // Info files are fetched through the camera's parent recorder, and that recorder's
                // model supplies the timezone and summer-time periods.
                int equipmentId = EquipmentManager.GetParentEquipmentId(cameraID);

                //タイムゾーン・サマータイム
                EquipmentModel model = GetEquipmentModel(equipmentId);

                IFtpDownload downloadObj = null;

                //1が.ascです
                int extNumber = 1;
                Collection<TimeLineInfoModel> TimelineInfo = new Collection<TimeLineInfoModel>();

                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "★★★" + model.CatalogName + "データ収集開始:" + DateTime.Now.ToString());

                // Without a COMMAND_OK download command the method returns null, which
                // GetRecordTimeLineData treats as no rows.
                CommandInfo cmdInfo = EquipmentManager.Instance.QueryCommand(equipmentId, COMMAND_TYPE_DOWNLOAD, null);
                if (cmdInfo.CommandStatus == CommandStatus.COMMAND_OK)
                {
                    downloadObj = (IFtpDownload)cmdInfo.Command;
                }
                else
                {
                    return null;
                }

                // The range is converted by subtracting the recorder's timezone minutes. Example:
                // TimeZone 540 turns 10:00–11:00 into 01:00–02:00.
                start = start.AddMinutes(-model.TimeZone);
                end = end.AddMinutes(-model.TimeZone);

                int SA = model.TimeZone;
                System.TimeSpan timeOffeset = new TimeSpan(0, SA, 0);

                // Summer time is judged separately for each end of the range, so the two ends can
                // fall in different modes.
                bool SummerTimeFlg = summerTimeCheck(start, model, timeOffeset);
                //AsDateTime(DateTime, int, bool)
                //第２引数TimeZone：基本時間と地域の時間のオフセットを分単位で表したもの
                //第３引数Summertime：Gmtが夏時間の場合はtrue、そうでない場合はfalse
                AsDateTime workSt = new AsDateTime(start, SA, SummerTimeFlg);
                SummerTimeFlg = summerTimeCheck(end, model, timeOffeset);
                AsDateTime workEd = new AsDateTime(end, SA, SummerTimeFlg);

                //サマータイム切り替わりで取得範囲がずれた場合は補正する
                if (workEd.LocalTime - workSt.LocalTime != end - start)
                {

                    // When the two ends' local times span a different length than the requested
                    // range, the request becomes the whole GMT hour that contains the start, using
                    // the start's timezone and summer flag. Example: a start at 01:20 GMT becomes
                    // 01:00–02:00.
                    try
                    {
                        DateTime hourStart = new DateTime(workSt.Gmt.Year, workSt.Gmt.Month, workSt.Gmt.Day, workSt.Gmt.Hour, 0, 0);
                        DateTime hourEnd = new DateTime(workSt.Gmt.Year, workSt.Gmt.Month, workSt.Gmt.Day, workSt.Gmt.Hour, 0, 0);
                        hourEnd = hourEnd.AddHours(1);
                        workSt = new AsDateTime(hourStart, workSt.TimeZone, workSt.Summertime);
                        workEd = new AsDateTime(hourEnd, workSt.TimeZone, workSt.Summertime);
                    }
                    catch (Exception ex)
                    {
                        APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "recInfoGetThread() サマータイム時取得範囲補正処理  " +
                            "範囲開始=" + start.ToString() + " 範囲終了=" + end.ToString()
                            + " ST開始=" + workSt.Gmt.ToString() + " ST終了=" + workEd.Gmt.ToString()
                            + " ex.Message=" + ex.Message.ToString() + " ex.StackTrace=" + ex.StackTrace.ToString()
                            + " ex.Source=" + ex.Source.ToString());
                    }
                }

                if (downloadObj != null)
                {
                    int Result = 0;
                    Collection<string> fileList = new Collection<string>();

                    fileList.Clear();
                    int[] iChList = new int[] { ch };
                    // Asks the recorder for info-file names that cover this channel and the
                    // adjusted range.
                    fileList = downloadObj.GetDownloadInfoFileNames(iChList, workSt, workEd, extNumber, 0, out Result);

                    // A download result of 1 is treated as failure and yields null; other results
                    // go on to read whatever files exist.
                    if (downloadObj.SvStartDownloadFiles(fileList, _filePath, false, false, false, out Result) == 1)
                    {
                        return null;
                    }

                    for (int fileCount = 0; fileCount < fileList.Count; fileCount++)
                    {
                        string recChFile = @_filePath + "/" + fileList[fileCount];
                        if (System.IO.File.Exists(recChFile))
                        {
                            // The extension selects the parser. Any other extension leaves
                            // readResult false, so reading stops at the file's first line.
                            string ext = recChFile.Substring(recChFile.LastIndexOf("."));
                            System.IO.StreamReader reader = null;
                            try
                            {
                                bool readResult = false;
                                // The channel number is the field between the third-to-last and
                                // second-to-last underscores in the path. Example: a name ending
                                // _12_x_y.n3n gives channel 12.
                                int wStart = recChFile.LastIndexOf("_");
                                int wEnd = recChFile.LastIndexOf("_", wStart - 1);
                                int cStart = recChFile.LastIndexOf("_", wEnd - 1);
                                cStart++;
                                int ch2 = int.Parse(recChFile.Substring(cStart, wEnd - cStart));
                                // Each line of the file, decoded as Shift_JIS text, is one record.
                                reader = new System.IO.StreamReader(recChFile, System.Text.Encoding.GetEncoding("Shift_JIS"));
                                string lineData;
                                while ((lineData = reader.ReadLine()) != null)
                                {
                                    TimeLineInfoModel tlim = new TimeLineInfoModel();
                                    tlim.IpAddress = model.IPAddress;
                                    tlim.Port = model.FtpPortNo;
                                    tlim.Ch = ch2;
                                    tlim.EquipmentId = model.EquipmentId;
                                    tlim.CameraId = cameraID;

                                    if (ext == ".n3n")
                                    {
                                        readResult = convertTimeLineDataFromN3n(lineData, model.DispCatalogName, ref tlim);
                                    }
                                    else if (ext == ".h3n")
                                    {
                                        readResult = convertTimeLineDataFromH3n(lineData, ref tlim);
                                    }

                                    if (readResult == true)
                                    {
                                        TimelineInfo.Add(tlim);
                                    }
                                    else
                                    {
                                        // The first line that fails to parse ends reading of that
                                        // file, and rows already parsed are kept.
                                        APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, "★★★" + model.CatalogName + "データ収集完了(FileDataError):" + DateTime.Now.ToString());
                                        break;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                APLog.Print("Equipments.Commom", APLog.LogLevel.DEBUG, e.ToString());
                            }
                            finally
                            {
                                // Every file is closed and deleted after reading, whether parsing
                                // succeeded or not.
                                if (reader != null) { reader.Close(); }
                                //処理が終わったら、情報取得ファイルはすべて削除。。。
                                if (System.IO.File.Exists(recChFile))
                                {
                                    System.IO.File.Delete(recChFile);
                                }
                            }

                        }
                    }
                }
                return TimelineInfo;
            }
            catch (Exception ex)
            {
                // Any other error, such as a missing model, is logged and the method returns null.
                APLog.Print("Equipments.Commom", APLog.LogLevel.ERROR, "recInfoGetThread() ex.Message=" + ex.Message.ToString() + " ex.StackTrace=" + ex.StackTrace.ToString()
                    + " ex.Source=" + ex.Source.ToString());
            }
            return null;

        }

    }
}
