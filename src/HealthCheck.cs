/*
 * Runs one background worker thread that checks a fixed list of devices one at a time, in turn,
 * and reports when a device's check result changes. Devices are added with AddEquipment before
 * StartHealthCheck creates the thread. StopHealthCheck relies on HealthCheckManager.ThreadFlag
 * already being false, because that flag is what lets the loop in HealthCheckThread exit. Each
 * pass fetches the device's IHealthCheck command and retries the check up to its attempt count. It
 * then stores the new status on the device, and on a change logs it and raises an event through
 * ExecuteNetworkErrorLogAndEvent, which uses ChangeMessageId to pick the message. Passes are
 * spaced about TIME_INTERVAL ms apart unless a check itself takes longer.
 */
using System;
using System.Threading;
using System.Diagnostics;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.Equipments;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ヘルスチェッククラス
    /// </summary>
    internal class HealthCheck
    {
        /// <summary>同期用のロックインスタンス</summary>
        private object _healthCheckLock = new object();
        /// <summary>ヘルスチェックスレッド</summary>
        private Thread _thread = null;
        /// <summary>ヘルスチェックリスト</summary>
        private Collection<IndependEquipment> _equipmentList = new Collection<IndependEquipment>();

        /// <summary>ヘルスチェック実行間隔ms</summary>
        private const int TIME_INTERVAL = 10000;
        /// <summary>スリープ間隔ms</summary>
        private const int SLEEP_INTERVAL = 500;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public HealthCheck()
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.HealthCheck()");
        }

        /// <summary>
        /// 対象機器を追加します。
        /// </summary>
        /// <param name="equipment">IndependEquipment</param>
        public void AddEquipment(IndependEquipment equipment)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.AddEquipment()");

            // Adds are ignored once StartHealthCheck has created the thread, and when the device
            // is already listed.
            if (_thread == null && !_equipmentList.Contains(equipment))
            {
                _equipmentList.Add(equipment);
            }
        }

        /// <summary>
        /// ヘルスチェックを開始します。
        /// </summary>
        /// <param name="number">スレッド番号</param>
        public void StartHealthCheck(int number)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.StartHealthCheck()");

            // Only the first call creates a thread; later calls do nothing while _thread is set.
            // The thread's name is the slot number passed in and appears in the worker's log
            // lines. As a background thread it does not keep the process alive.
            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(HealthCheckThread));
                _thread.Name = number.ToString();
                _thread.IsBackground = true;
                _thread.Priority = ThreadPriority.Lowest;
                _thread.Start();
            }
        }

        /// <summary>
        /// ヘルスチェックを終了します。
        /// </summary>
        public void StopHealthCheck()
        {
            if (_thread != null)
            {
                int _quickEnd = 0;
                string _xmlKeyName = "QuickEnd";

                // QuickEnd is used only when the key exists and its value parses as an integer; a
                // nonzero value skips the Join, so the caller does not wait for the worker.
                if (CheckXMLIntDataExist(_xmlKeyName))
                {
                    _quickEnd = ConstantManager.Instance.GetAsInt(_xmlKeyName);
                }
                
                if (_quickEnd == 0)
                {
                    // Join blocks until HealthCheckThread returns. With ThreadFlag already false
                    // the worker leaves at its next flag check, which can come only after a
                    // running check and a 3000 ms retry sleep.
                    _thread.Join();
                }

                APLog.Print("HealthCheck", APLog.LogLevel.TERMINATED, "HealthCheck.StopHealthCheck() " +
                    "ヘルスチェックスレッド" + _thread.Name + "の終了を確認しました");

                _equipmentList.Clear();
                _equipmentList = null;
                _thread = null;
            }
        }

        /// <summary>
        /// XMLの内容がInt型かどうかを判定します。
        /// </summary>
        private bool CheckXMLIntDataExist(string xmlKeyName)
        {
            // Returns true only when the key exists and its string value parses as Int32. For
            // example "0" gives true, while a missing key or "abc" gives false.
            bool ans = ConstantManager.Instance.CheckKey(xmlKeyName);
            if (ans)
            {
                string str = ConstantManager.Instance.GetAsString(xmlKeyName);
                int num = 0;
                if (Int32.TryParse(str, out num))
                {
                    ans = true;
                }
                else
                {
                    ans = false;
                }
            }
            else
            {
                ans = false;
            }

            return ans;
        }
        
        /// <summary>
        /// ヘルスチェックを開始するスレッドを定義します。
        /// </summary>
        public void HealthCheckThread()
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.HealthCheckThread()");
            try
            {
                //現在チェックしている機器のインデックス番号
                int _checkIndex = 0;
                //タイムカウント
                Stopwatch _stopWatch = new Stopwatch();
                //初回フラグ（Webサイトの有効期限切れ1回目のセット用）
                bool _firstFlag = true;

                // Each pass checks one device; the loop ends only when ThreadFlag reads false or
                // an exception escapes.
                while (true)
                {
                    if (HealthCheckManager.Instance.ThreadFlag == false)
                        break;

                    _stopWatch.Start();

                    IndependEquipment _equipment = _equipmentList[_checkIndex];
                    // The status before this check is kept so that the code below can decide
                    // whether a change must be reported.
                    HealthCheckStatus _beforeResult = _equipment.HealthCheckResult;
                    APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "ヘルスチェックスレッド" +
                        Thread.CurrentThread.Name + " ★ID=" + _equipment.EquipmentId);

                    //ヘルスチェック対象CGI取得、本体クラスへのキャスト
                    IHealthCheck _healthCheck =
                        (IHealthCheck)_equipment.QueryCommand("HealthCheck", null).Command;
                    //ヘルスチェック結果
                    HealthCheckStatus _afterResult = HealthCheckStatus.NONE;
                    //追加項目
                    Dictionary<string, object> extendKeyValues = null;

                    // HealthCheckReTry is the number of attempts, not extra retries. With 3 the
                    // check runs at most three times; with 0 it never runs, leaving _afterResult
                    // at NONE and extendKeyValues null.
                    for(int retryCounter = 0; retryCounter < _healthCheck.HealthCheckReTry; retryCounter++)
                    {
                        // A failed attempt sleeps 3000 ms while still holding the lock. A break
                        // inside this block leaves only the retry loop, not the outer loop.
                        lock (_healthCheckLock)
                        {
                            if (HealthCheckManager.Instance.ThreadFlag == false)
                                break;

                            //パラメータのディクショナリのインスタンスを生成する
                            extendKeyValues = new Dictionary<string, object>();
                            //ヘルスチェック実行
                            _afterResult = _healthCheck.ExecuteHealthCheck(
                                                ConstantManager.Instance.GetAsInt("IsHealthCheck"), 
                                                extendKeyValues
                                            );

                            // SUCCESS ends the retries at once. Any other status, such as NET_ERR
                            // or a certificate error, is retried, and the last attempt's status is
                            // kept.
                            if (_afterResult == HealthCheckStatus.SUCCESS)
                            {
                                break;
                            }

                            if (HealthCheckManager.Instance.ThreadFlag == false)
                                break;

                            Thread.Sleep(3000);
                        }
                    }
                    // Checked again so that a stop during the retries stores and reports nothing
                    // for the unfinished result.
                    if (HealthCheckManager.Instance.ThreadFlag == false)
                        break;

                    // A device's first success after PrepareHealthCheck reset it to NONE is stored
                    // without a report. Every other change, including NONE to a failure, is stored
                    // and reported. For example, NONE then NET_ERR reports, while SUCCESS then
                    // SUCCESS does nothing.
                    if(_beforeResult == HealthCheckStatus.NONE && _afterResult == HealthCheckStatus.SUCCESS)
                    {
                        _equipment.HealthCheckResult = _afterResult;
                    }
                    else if (_beforeResult != _afterResult) //前回のヘルスチェック結果と差異がある場合
                    {
                        //ヘルスチェックステータスを更新
                        _equipment.HealthCheckResult = _afterResult;
                        //ネットワーク障害ログ出力＆障害通知イベントを通知する。
                        ExecuteNetworkErrorLogAndEvent(_equipment, _afterResult, true);
                    }

                    //Webサイトの証明書の有効期限切れを通知する
                    string _webExpireKey = "UntilCertificateExpirationDate";
                    // The expiry notice is sent at most once while the device's
                    // IsNotifyUntilCertificateExpirationDate stays false, and never on this
                    // thread's very first loop iteration (only the first device's first check).
                    // The value the check stored under the key becomes the message argument, and
                    // nwlog false means no log row is written.
                    if (_firstFlag == false && extendKeyValues != null && extendKeyValues.ContainsKey(_webExpireKey)
                        && _equipment.IsNotifyUntilCertificateExpirationDate == false)
                    {
                        ExecuteNetworkErrorLogAndEvent(
                            _equipment,
                            HealthCheckStatus.CERTIFICATE_ERR_UNTIL_EXPIRATION_DATE,
                            false,
                            extendKeyValues[_webExpireKey]);
                        _equipment.IsNotifyUntilCertificateExpirationDate = true;
                    }

                    //ヘルスチェック番号の更新
                    if (++_checkIndex >= _equipmentList.Count)
                    {
                        // Wraps to the first device after the last one, so with three devices the
                        // order is 0, 1, 2, 0, and so on.
                        _checkIndex = 0;
                    }

                    //ストップウォッチの停止
                    _stopWatch.Stop();
                    //経過時間差分の取得
                    int _diff = (int)(TIME_INTERVAL - _stopWatch.ElapsedMilliseconds);
                    //停止要求フラグ
                    bool _stopped = false;
                    //実行間隔よりは短いスリープの実行
                    while (true)
                    {
                        // A stop seen during the wait skips the rest of the sleep and the outer
                        // loop ends at its next check.
                        if (HealthCheckManager.Instance.ThreadFlag == false)
                        {
                            _stopped = true;
                            break;
                        }

                        // _diff is TIME_INTERVAL minus this pass's elapsed time, slept off in 500
                        // ms slices so a stop is noticed quickly. Example: 2300 ms elapsed gives
                        // 7700; fifteen slices leave 200, then 200 ms more. With 12000 ms elapsed,
                        // _diff is -2000, so there are no slices.
                        if (_diff <= SLEEP_INTERVAL)
                            break;
                        _diff -= SLEEP_INTERVAL;
                        Thread.Sleep(SLEEP_INTERVAL);
                    }
                    if (_stopped == false)
                    {
                        // A pass that took 10000 ms or more still sleeps 1 ms before the next
                        // device.
                        if (_diff <= 0)
                        {
                            _diff = 1;
                        }
                        //ヘルスチェック実行間隔の調整
                        Thread.Sleep(_diff);
                    }

                    //ストップウォッチの初期化
                    _stopWatch.Reset();
                    _firstFlag = false;
                }

                APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "ヘルスチェックスレッド" +
                    Thread.CurrentThread.Name + "を終了します");
            }
            catch (ThreadAbortException ex)
            {
                // An abort ends the thread after logging only.
                APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.HealthCheckThread() " +
                    "★ThreadAbortException ex=" + ex.Message);
            }
            catch (System.Exception ex)
            {
                // Any other exception, for example one thrown by the check itself, ends the
                // thread; it is logged and then handed to ExceptionManager.
                APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.HealthCheckThread() " +
                    "★Exception ex=" + ex.Message);
                //何かのExceptionが発生し、基本的に処理を続行できないので、共通処理にて例外を通知する。
                ExceptionManager.Instance.ThrowException(ex);
            }
        }

        /// <summary>
        /// ネットワーク障害ログ出力＆障害通知イベントを通知する。
        /// </summary>
        /// <param name="equipment">機器情報</param>
        /// <param name="result">ヘルスチェック結果</param>
        /// <param name="nwlog">ネットワークログのLogフラグ</param>
        /// <param name="messageArgs">メッセージ表示可変長句パラメータ</param>
        private void ExecuteNetworkErrorLogAndEvent(IndependEquipment equipment, HealthCheckStatus result, bool nwlog, params object[] messageArgs)
        {
            // A call with no extra arguments passes an empty params array, not null, so only an
            // explicit null stops it here.
            if (equipment == null || messageArgs == null)
            {
                APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "ExecuteNetworkErrorLogAndEvent　nullの為return"); 
                return;
            }
            
            // One timestamp is taken so that the log row and the event carry the same time.
            AsDateTime asTime = AsDateTime.FromNow();
            int cameraId;
            string messageId = ChangeMessageId(result, equipment.EquipmentId, out cameraId);

            // A database row is written only when the caller asked for one (the status-change
            // path) and the manager's log flag is on. A failure to write is swallowed, so the
            // event is still raised.
            if (nwlog && HealthCheckManager.Instance.NetworkErrorLogFlag) //ネットワーク障害ログ出力を行うフラグがON
            {
                //ネットワークログ出力
                try { ASDBRemoteObjectWrapper.AddNetworkErrorLog(asTime.Gmt, messageId, equipment.EquipmentId, cameraId, asTime.Summertime, asTime.TimeZone); }
                catch (Exception) { /*何もしない*/ }
            } 
            
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "ヘルスチェックスレッド" + 
                 Thread.CurrentThread.Name + " IP=" + equipment.HostName + " ネットワーク障害ログ出力=" + messageId); //デバッグ
            
            // This reset comes after the log row, so on a four-stream device the log keeps the
            // camera id from ChangeMessageId while the event gets 0.
            if (equipment.FourStreamMode == 1) //4ストリーム端末であるか
            {
                cameraId = 0;
            }

            //障害通知イベントを通知する
            HealthCheckManager.Instance.FireNetworkErrorEvent(equipment.EquipmentId, cameraId, result, messageId, asTime, messageArgs);
        }

        /// <summary>
        /// メッセージIDの変更を行います。
        /// </summary>
        /// <param name="result">ヘルスチェック結果</param>
        /// <param name="equipmentId">機器ID</param>
        /// <param name="cameraId">カメラID</param>
        /// <returns>変更したメッセージIDを返します</returns>
        private static string ChangeMessageId(HealthCheckStatus result, int equipmentId, out int cameraId)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.DEBUG, "HealthCheck.ChangeMessageId()");

            cameraId = 0;
            String messageId = null;
            
            // The device type read from EquipmentManager picks the OK or NG message; a type not
            // listed, or null, gives an empty message id.
            string targetType = EquipmentManager.Instance.GetInfo(equipmentId, "Type", null);

            switch (targetType)
            {
                case "Recorder":    //レコーダ
                    messageId = (HealthCheckStatus.SUCCESS == result) ? "NW_LOG_HEALTH_OK" : "NW_LOG_HEALTH_NG";
                    break;

                case "Encoder":     //エンコーダ
                    messageId = (HealthCheckStatus.SUCCESS == result) ? "NW_LOG_HEALTH_ENCODER_OK" : "NW_LOG_HEALTH_ENCODER_NG";
                    break;

                case "Camera":      //カメラ
                    // Takes the id of the first child camera key. With no child cameras, cameraId
                    // stays 0.
                    foreach (CameraKey ck in EquipmentManager.GetChildCameraKeyCollection(equipmentId))
                    {
                        cameraId = ck.CameraId;
                        break;
                    }
                    messageId = (HealthCheckStatus.SUCCESS == result) ? "NW_LOG_HEALTH_CAMERA_OK" : "NW_LOG_HEALTH_CAMERA_NG";
                    break;

                case "FMServer":    //FMサーバー
                    messageId = (HealthCheckStatus.SUCCESS == result) ? "NW_LOG_HEALTH_FMSERVER_OK" : "NW_LOG_HEALTH_FMSERVER_NG";
                    break;

                case "NetworkMic":    //ネットワークマイク
                    // Same first-child rule as for cameras.
                    foreach (CameraKey ck in EquipmentManager.GetChildCameraKeyCollection(equipmentId))
                    {
                        cameraId = ck.CameraId;
                        break;
                    }
                    messageId = (HealthCheckStatus.SUCCESS == result) ? "NW_LOG_HEALTH_NETWORK_MIC_OK" : "NW_LOG_HEALTH_NETWORK_MIC_NG";
                    break;

                case "POS":     //POS
                    if (HealthCheckStatus.SUCCESS == result)
                    {
                        messageId = "NW_LOG_HEALTH_POS_OK";
                    }
                    else
                    {
                        // POS devices have a separate message for POS_UPDATE_ERROR; any other
                        // failure gives the POS NG message.
                        messageId = (HealthCheckStatus.POS_UPDATE_ERROR == result) ? "NW_LOG_POS_UPDATE_ERROR" : "NW_LOG_HEALTH_POS_NG";
                    }
                    break;

                default:
                    messageId = "";
                    break;
            }
            // These statuses override the type-based id for every device type. For example, an
            // Encoder with CERTIFICATE_ERR gets NW_LOG_CERTIFICATE_ERR instead of
            // NW_LOG_HEALTH_ENCODER_NG.
            if (HealthCheckStatus.CERTIFICATE_ERR == result)
            {
                messageId = "NW_LOG_CERTIFICATE_ERR";
            }
            if (HealthCheckStatus.CERTIFICATE_ERR_EXPIRED_DATE == result)
            {
                messageId = "NW_LOG_CERTIFICATE_ERR_EXPIRED_DATE";
            }
            if (HealthCheckStatus.CERTIFICATE_ERR_NAME_MISMATCH == result)
            {
                messageId = "NW_LOG_CERTIFICATE_ERR_NAME_MISMATCH";
            }
            if(HealthCheckStatus.HTTPS_CONNECTION_REFUSED == result)
            {
                messageId = "NW_LOG_HTTPS_CONNECTION_REFUSED";
            }
            if(HealthCheckStatus.CERTIFICATE_ERR_UNTIL_EXPIRATION_DATE == result)
            {
                messageId = "NW_LOG_CERTIFICATE_UNTIL_EXPIRATION_DATE";
            }

            return messageId;
        }

    }
}
