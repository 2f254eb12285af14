/*
 * Process-wide singleton that splits devices across up to MAX_HEALTHCHECK HealthCheck workers and
 * starts and stops them together. PrepareHealthCheck must run first to build the workers.
 * StartHealthCheck sets the shared run flag and starts each worker's thread. StopHealthCheck
 * clears the flag before stopping each worker, because the worker loops exit by polling
 * ThreadFlag. Workers report status changes back through FireNetworkErrorEvent, which translates
 * the status for ErrorEventManager, and they read NetworkErrorLogFlag to decide whether to write
 * log rows.
 */
using System;
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ヘルスチェックマネージャクラス（シングルトン）
    /// </summary>
    public class HealthCheckManager
    {
        /// <summary>ヘルスチェック実行フラグ</summary>
        private bool _flag;
        /// <summary>メインスレッド同期用オブジェクト</summary>
        private static object _syncRoot = new object();
        /// <summary>自身のインスタンスを参照するインスタンス変数</summary>
        private static HealthCheckManager _healthCheckManager = null;
        /// <summary>ヘルスチェックリスト</summary>
        private HealthCheck[] _healthCheckList = null;
        /// <summary>ネットワーク異常ログ出力フラグ</summary>
        private bool _networklogOnOff = true;
        /// <summary>ヘルスチェック最大数</summary>
        private const int MAX_HEALTHCHECK = 10;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private HealthCheckManager()
        {
            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.HealthCheckManager()");
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~HealthCheckManager()
        {
            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.~HealthCheckManager()");
            // Finalization also stops the workers through StopHealthCheck.
            StopHealthCheck();
        }

        /// <summary>
        /// 自身のインスタンスのアクセサ
        /// </summary>
        /// <value>自身のインスタンス</value>
        public static HealthCheckManager Instance
        {
            get
            {
                // Double-checked creation: the lock is taken only while no instance exists. The
                // second null check stops two threads that both passed the first check from
                // creating two instances.
                if (_healthCheckManager == null)
                {
                    lock (_syncRoot)
                    {
                        if (_healthCheckManager == null)
                        {
                            _healthCheckManager = new HealthCheckManager();
                        }
                    }
                }

                return _healthCheckManager;
            }
        }

        /// <summary>
        /// ヘルスチェックの準備を行います。
        /// </summary>
        public void PrepareHealthCheck(Collection<IEquipment> equipments)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.PrepareHealthCheck()");

            //初期化ヘルスチェック配列を用るインデックス番号
            int _healthCheckIndex = 0;

            // Each call builds a fresh array. Slots that receive no device stay null and are
            // skipped by StartHealthCheck and StopHealthCheck.
            _healthCheckList = new HealthCheck[MAX_HEALTHCHECK];

            for (int i = 0; i < equipments.Count; i++)
            {
                // Only devices whose HealthCheck command query returns OK are checked. They are
                // dealt out in turn, the k-th such device going to slot k mod 10, so 23 devices
                // give slots 0 to 2 three each and slots 3 to 9 two each.
                if (equipments[i].QueryCommand("HealthCheck", null).CommandStatus == CommandStatus.OK)
                {
                if (_healthCheckList[_healthCheckIndex] == null)
                {
                    _healthCheckList[_healthCheckIndex] = new HealthCheck();
                }
                    ((IndependEquipment)equipments[i]).HealthCheckResult = HealthCheckStatus.NONE;
                    // The status was reset to NONE just before this, so the first successful check
                    // of each device is stored without raising an event.
                    _healthCheckList[_healthCheckIndex].AddEquipment((IndependEquipment)equipments[i]);

                    //最大値だった場合
                    if (_healthCheckIndex == (MAX_HEALTHCHECK - 1))
                    {
                        _healthCheckIndex = 0;
                    }
                    else
                    {
                        _healthCheckIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// ヘルスチェックを開始します。
        /// </summary>
        public void StartHealthCheck()
        {
            int _tick = Environment.TickCount;

            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.StartHealthCheck() Start");

            if (_healthCheckList != null)
            {
                // The flag must be true before the threads start, because each worker exits on its
                // first pass if it reads false.
                _flag = true;

                for (int i = 0; i < _healthCheckList.Length; i++)
                {
                    if (_healthCheckList[i] != null)
                    {
                        // The slot index becomes the worker thread's name, which appears in its
                        // log lines.
                        _healthCheckList[i].StartHealthCheck(i);
                    }
                }
            }

            _tick = Environment.TickCount - _tick;
            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.StartHealthCheck() End ★Time=" + _tick);
        }

        /// <summary>
        /// ヘルスチェックを開始します。
        /// </summary>
        /// <param name="flag">ネットワーク障害ログ出力フラグ</param>
        public void StartHealthCheck(bool flag)
        {
            // The log flag is set before the threads start so that their first reports already see
            // it.
            _networklogOnOff = flag;
            StartHealthCheck();
        }

        /// <summary>
        /// ヘルスチェックを終了します。
        /// </summary>
        public void StopHealthCheck()
        {
            int _tick = Environment.TickCount;

            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.StopHealthCheck() Start");

            if (_healthCheckList != null)
            {
                // Clearing the flag first lets every worker leave its loop. The StopHealthCheck
                // calls below then wait on each thread in turn, one after another.
                _flag = false;

                int _length = _healthCheckList.Length;
                for (int i = 0; i < _length; i++)
                {
                    if (_healthCheckList[i] != null)
                    {
                        _healthCheckList[i].StopHealthCheck();
                        _healthCheckList[i] = null;
                    }
                }
                // With the array gone, StartHealthCheck does nothing until PrepareHealthCheck runs
                // again.
                _healthCheckList = null;
            }

            _tick = Environment.TickCount - _tick;

            APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheckManager.StopHealthCheck() End ★Time=" + _tick);
        }
        
        /// <summary>
        /// ネットワーク障害通知イベントを発生させます
        /// </summary>
        public void FireNetworkErrorEvent(int equipmentId, int cameraId, HealthCheckStatus status, string messageId, AsDateTime asTime, params object[] messageArgs)
        {
            // With a null message id, time or argument array, no event is raised and only a
            // warning is logged.
            if (messageId == null || asTime == null || messageArgs == null)
            {
                //nullの場合は強制的にON(基本的にありえない)
                APLog.Print("HealthCheckManager", APLog.LogLevel.WARN, "FireNetworkErrorEvent　nullの為trueを返す");
                return;
            }

            NetworkErrorStatus _networkErrorStatus;
            // Only SUCCESS maps to SUCC, and only the certificate errors, HTTPS refusal and
            // NET_ERR map to FAIL. NONE, POS_UPDATE_ERROR, the expiry notice and any other status
            // map to NONE.
            switch (status)
            {
                case HealthCheckStatus.SUCCESS:
                    _networkErrorStatus = NetworkErrorStatus.SUCC;
                    break;
                case HealthCheckStatus.NONE:
                case HealthCheckStatus.POS_UPDATE_ERROR:
                    _networkErrorStatus = NetworkErrorStatus.NONE;
                    break;
                case HealthCheckStatus.CERTIFICATE_ERR:
                case HealthCheckStatus.CERTIFICATE_ERR_EXPIRED_DATE:
                case HealthCheckStatus.CERTIFICATE_ERR_NAME_MISMATCH:
                case HealthCheckStatus.NET_ERR:
                case HealthCheckStatus.HTTPS_CONNECTION_REFUSED:
                    _networkErrorStatus = NetworkErrorStatus.FAIL;
                    break;
                case HealthCheckStatus.CERTIFICATE_ERR_UNTIL_EXPIRATION_DATE:
                    //Webサイトの有効期限切れ通知はここでは通知しないようにする
                    _networkErrorStatus = NetworkErrorStatus.NONE;
                    break;
                default:
                    _networkErrorStatus = NetworkErrorStatus.NONE;
                    break;
            }
            ErrorEventArgs netargs = new NetworkErrorEventArgs(equipmentId, cameraId, messageId, _networkErrorStatus, asTime);
            // The message arguments travel on the event args, so the expiry value sent by
            // HealthCheck reaches the handler.
            netargs.MessageArgs = messageArgs;

            ErrorEventManager.Instance.FireNetworkErrorEvent(netargs);        
        }

        /// <summary>
        /// ネットワーク障害ログ出力フラグアクセサ
        /// </summary>
        /// <value>ネットワーク障害ログ出力フラグ</value>
        public bool NetworkErrorLogFlag
        {
            // Read by each worker before it writes a network error log row; set only through
            // StartHealthCheck(bool).
            get { return _networklogOnOff; }
        }

        /// <summary>
        /// ヘルスチェック実行フラグアクセサ
        /// </summary>
        /// <value>ヘルスチェック実行フラグ</value>
        public bool ThreadFlag
        {
            // Shared stop signal polled by every worker thread, true between StartHealthCheck and
            // StopHealthCheck.
            get { return _flag; }
        }
    }
}
