/*
 * Runs one background worker per equipment that polls the equipment's "FailOver" command at a
 * fixed interval and records each outcome on that command as a health-check status plus
 * certificate expiry data. Start creates the worker once. Stop raises the shared _endFlag, which
 * the worker checks before each poll and every 500 ms while it waits. Stop then either joins the
 * worker or, when QuickEnd is a non-zero integer, leaves it to finish alone. Failed polls are
 * counted across iterations, so an NG status is written only once the configured allowance of
 * consecutive failures is used up.
 */
using System;
using System.Threading;

using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Exceptions;
using System.Diagnostics;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// フェールオーバー用スレッド
    /// </summary>
    public class FailOverThread
    {
        /// <summary>ヘルスチェックNG許容回数</summary>
        private const int HEALTH_NG_RETRY = 6;
        /// <summary>スレッドの制御間隔</summary>
        private const int TIME_INTERVAL = 15000;
        /// <summary>スレッドのスリープ秒数</summary>
        private const int SLEEP_INTERVAL = 500;

        /// <summary>フェールオーバー対象機器・IF用 基本機器</summary>
        private IndependEquipment _equipment;
        /// <summary>フェールオーバー用スレッド</summary>
        private Thread _thread = null;
        /// <summary>スレッド実行中フラグ</summary>
        private bool _endFlag = false;

        /// <summary>コンストラクタ</summary>
        public FailOverThread(IndependEquipment equipment)
        {
            _equipment = equipment;
        }

        #region 開始処理

        /// <summary>
        /// 開始処理
        /// </summary>
        public void Start()
        {
            // The null check makes a second Start a no-op while a worker exists, so at most one
            // worker per instance runs until Stop clears _thread.
            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(ThreadWorker));
                _thread.Name = string.Format("FailOver#{0}", _equipment.EquipmentId);
                // A background thread does not keep the process alive at shutdown, and the lowest
                // priority lets other threads run first when the CPU is busy.
                _thread.IsBackground = true;
                _thread.Priority = ThreadPriority.Lowest;
                _thread.Start();
            }
        }

        #endregion

        #region 終了処理

        /// <summary>
        /// 終了処理
        /// </summary>
        public void Stop()
        {
            // Set before any wait so the worker leaves its loop at its next flag check, normally
            // within one 500 ms sleep chunk unless a poll is in progress.
            _endFlag = true;
            if (_thread != null)
            {
                int waitFlag = 0;   // 0:終了待ちあり 1:終了待ちなし(強制終了)
                // A missing or non-integer QuickEnd keeps the default of waiting; any integer
                // other than 0 skips the join.
                if (CheckXMLIntDataExist("QuickEnd"))
                {
                    waitFlag = ConstantManager.Instance.GetAsInt("QuickEnd");
                }
                if (waitFlag == 0)
                {
                    // Joining first makes sure the worker has finished with _equipment before it
                    // is cleared; clearing it while the worker still runs would break the worker's
                    // next _equipment access.
                    _thread.Join();
                    _equipment = null;  // 終了待ちなしの場合はスレッドが参照するため保持する
                }

                // _thread is cleared in both branches, so after a quick stop the worker keeps
                // running unreferenced until it sees _endFlag.
                _thread = null;
            }
        }
        #endregion

        /// <summary>
        /// XMLファイル からkeyに対応する値を取得し、Int型に変換可能か調べる
        /// </summary>
        /// <param name="xmlKeyName"> XMLファイルのkey名</param>
        private bool CheckXMLIntDataExist(string xmlKeyName)
        {
            // Returns true only when the key exists and its text parses as an int. For example,
            // "1" gives true, while "yes" or a missing key gives false. This lets Stop call
            // GetAsInt without a conversion failure.
            bool result = ConstantManager.Instance.CheckKey(xmlKeyName);  // key名があるか調べる
            if (result)
            {
                string stringValue = ConstantManager.Instance.GetAsString(xmlKeyName);
                int resultValue = 0;
                if (int.TryParse(stringValue, out resultValue))  // int型に変換可能か調べる
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        #region スレッドワーカー処理

        /// <summary>
        /// スレッド処理
        /// </summary>
        private void ThreadWorker()
        {
            APLog.Print("FailOver", APLog.LogLevel.Middle, "FailOverThread.Thread()");
            // Counts consecutive failed polls while the status is OK or NONE; any successful poll
            // resets it to 0.
            int HealthNgCnt = 0;
            //情報取得の間隔を決める

            int timeInterval = int.Parse(_equipment.GetInfo("FailOverTimeInterval", null));
            // The interval is in milliseconds and is compared with Stopwatch.ElapsedMilliseconds
            // below.
            if (timeInterval <= 0)
            {
                timeInterval = TIME_INTERVAL;
            }

            int failOverMaxRetry = int.Parse(_equipment.GetInfo("FailOverMaxRetry", null));
            // A value of -1, or any value of 0 or above, is kept as is; anything below -1 falls
            // back to 6. With 6, failures one to six only raise the counter to 6 and the seventh
            // writes the NG status; with -1 or 0 the status is written on the first failure.
            if (failOverMaxRetry != -1)
            {
                if (failOverMaxRetry < 0)
                {
                    failOverMaxRetry = HEALTH_NG_RETRY;
                }
            }
            try
            {
                Stopwatch sw = new Stopwatch();
                while (true)
                {
                    // スレッド終了フラグ
                    if (_endFlag)
                    {
                        break;
                    }

                    // The stopwatch times only the query and its processing, so the wait below can
                    // subtract that time and keep polls about timeInterval apart.
                    sw.Start();
                    // バックグラウンドCGI振り分け処理(アクティブ機器取得処理)
                    CommandInfo cmdInfo = EquipmentManager.Instance.QueryCommand(
                        _equipment.EquipmentId, "FailOver", null);
                    // When the command is not Active, the poll does nothing and goes straight to
                    // the wait.
                    if (cmdInfo.CommandStatus == CommandStatus.Active)
                    {
                        IFailOver cmd = (IFailOver)cmdInfo.Command;
                        FailOverInfoData failOverData = cmd.GetInfo();
                        // Unknown404Error counts as a successful poll, alongside Success.
                        if ((failOverData.Result == CatalogInfoCallCgiResult.Success) ||
                            (failOverData.Result == CatalogInfoCallCgiResult.Unknown404Error))
                        {
                            //フェールオーバー情報の需要
                            cmd.SetFailOverInfo(failOverData);

                            //成功処理
                            cmd.SetHealthCheckStatus(HealthCheckStatus.OK);

                            //証明書有効期限の登録
                            cmd.SetUntilCertificateExpirationDate(failOverData.UntilCertificateExpirationDate);

                            // 成功したらカウンタをクリアする
                            HealthNgCnt = 0;
                        }
                        else
                        {
                            //ステータスがOKまたは未確定なら
                            HealthCheckStatus status = cmd.GetHealthCheckStatus();
                            // Once an NG status has been written it stays until a successful poll,
                            // because later failures neither change it nor raise the counter.
                            if (status == HealthCheckStatus.OK || status == HealthCheckStatus.NONE)
                            {
                                //かつ、NG許容回数に達していれば
                                if ((failOverMaxRetry == -1) || ((failOverMaxRetry != -1) && (HealthNgCnt >= failOverMaxRetry)))
                                {
                                    //エラー保存
                                    HealthCheckStatus tmpStatus;
                                    // PingNgError and the three certificate errors get their own
                                    // status; every other failure result becomes NG_RESPONSE.
                                    if (failOverData.Result == CatalogInfoCallCgiResult.PingNgError)
                                    {
                                        tmpStatus = HealthCheckStatus.NG_PING;
                                    }
                                    else if (failOverData.Result == CatalogInfoCallCgiResult.NoCertificateError)
                                    {
                                        tmpStatus = HealthCheckStatus.NoCertificateError;
                                    }
                                    else if (failOverData.Result == CatalogInfoCallCgiResult.TooNewOrOldCertificateError)
                                    {
                                        tmpStatus = HealthCheckStatus.TooNewOrOldCertificateError;
                                    }
                                    else if (failOverData.Result == CatalogInfoCallCgiResult.WeakKeyCertificateError)
                                    {
                                        tmpStatus = HealthCheckStatus.WeakKeyCertificateError;
                                    }
                                    else
                                    {
                                        tmpStatus = HealthCheckStatus.NG_RESPONSE;
                                    }
                                    cmd.SetHealthCheckStatus(tmpStatus);
                                    //証明書有効期限の登録
                                    cmd.SetUntilCertificateExpirationDate(failOverData.UntilCertificateExpirationDate);
                                }
                                else
                                {
                                    //NG回数++
                                    HealthNgCnt++;
                                }
                            }
                        }
                    }

                    sw.Stop();
                    // Example: a 15000 ms interval and a 2300 ms poll give 12700. The loop sleeps
                    // 25 chunks of 500 down to 200, then Sleep(200) runs. A poll longer than the
                    // interval gives a negative value here.
                    int sleepTime = (int)(timeInterval - sw.ElapsedMilliseconds);
                    // Sleeping in 500 ms chunks lets a stop be noticed without waiting out the
                    // whole interval; the loop ends once 500 or less remains.
                    while (sleepTime > SLEEP_INTERVAL)
                    {
                        if (_endFlag)
                        {
                            break;
                        }
                        sleepTime -= SLEEP_INTERVAL;
                        Thread.Sleep(SLEEP_INTERVAL);
                    }
                    // The final sleep is skipped after a stop, so the outer loop breaks right
                    // away.
                    if (!_endFlag)
                    {
                        // A poll that overran the interval still waits 1 ms rather than passing a
                        // negative time to Sleep.
                        if (sleepTime <= 0)
                        {
                            sleepTime = 1;
                        }
                        Thread.Sleep(sleepTime);
                    }
                    // Reset to zero so the next Start measures only the next poll.
                    sw.Reset();
                }

                APLog.Print("FailOver", APLog.LogLevel.Middle,
                    "フェールオーバースレッド" + Thread.CurrentThread.Name + "を終了します");
            }
            catch (ThreadAbortException Tae)
            {
                // An abort ends the worker and is only logged here.
                APLog.Print("FailOver", APLog.LogLevel.Middle,
                    "FailOverThread.ThreadWorker() ★ThreadAbortException ex=" + Tae.Message);
            }
            catch (Exception e)
            {
                APLog.Print("FailOver", APLog.LogLevel.Middle,
                    "FailOverThread.ThreadWorker() ★Exception ex=" + e.Message);
                // Any other exception ends the worker, because the catch sits outside the loop; it
                // is logged and handed to ExceptionManager.
                ExceptionManager.Instance.ThrowException(e);
            }
        }
        #endregion

        #region プロパティ群

        /// <summary>
        /// フェールオーバー対象機器・IF用 基本機器プロパティ
        /// </summary>
        public IndependEquipment Equipment
        {
            // Returns null once Stop has joined the worker.
            get { return _equipment; }
        }
        #endregion
    }
}
