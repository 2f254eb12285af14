/*
 * Keeps one FailOverThread per standing device, keyed by EquipmentId, for devices whose "FailOver"
 * command reports a fail-over in progress in master or slave mode. Prepare rebuilds the thread
 * table without starting anything. Start then starts every thread, and Stop stops them and empties
 * the table. UpdateEquipments compares a new device list with the table: it stops threads for
 * devices that no longer qualify and starts threads for new ones. GetStatus asks EquipmentManager
 * for a device's current fail-over status.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// コールドスタンバイ時の常設機器死活監視マネージャクラス
    /// </summary>
    public class FailOverManager
    {
        #region Private Members
        /// <summary>
        /// The table is static, so it is shared by every access through Instance. Its keys are
        /// EquipmentId values.
        /// </summary>
        private static Dictionary<int, FailOverThread> _threads = new Dictionary<int, FailOverThread>();

        private static object _syncRoot = new object();

        /// <summary>
        /// This flag is true after Start and false after Stop. Prepare and UpdateEquipments do not
        /// change it.
        /// </summary>
        private bool _flag = false;

        private static FailOverManager _failOverManager;
        #endregion

        #region Constructors
        /// <summary>
        /// コンストラクタ 
        /// </summary>
        private FailOverManager()
        {
            APLog.Print("FailOver", APLog.LogLevel.Trace, "FailOverManager.FailOverManager()");
        }

        ~FailOverManager()
        {
            APLog.Print("HealthCheck", APLog.LogLevel.Trace, "FailOverManager.~FailOverManager()");
            // Stops and removes all threads when the instance is finalized.
            Stop();
        }

        #endregion

        #region Properties

        /// <summary>
        /// インスタンスを取得
        /// </summary>
        public static FailOverManager Instance
        {
            get
            {
                // Double-checked locking: the outer test avoids taking the lock once the instance
                // exists, and the inner test stops two threads that both saw null from each
                // creating an instance.
                if (null == _failOverManager)
                {
                    lock (_syncRoot)
                    {
                        if (null == _failOverManager)
                        {
                            _failOverManager = new FailOverManager();
                        }
                    }
                }
                return _failOverManager;
            }
        }
        #endregion

        #region Public Member
        /// <summary>
        /// 常設機器死活監視準備
        /// 保持している常設機器スレッドの情報を更新する
        /// </summary>
        /// <param name="equipments">常設機器情報配列</param>
        public void Prepare(Collection<IEquipment> equipments)
        {
            APLog.Print("HealthCheck", APLog.LogLevel.Trace, "HealthCheckManager.Prepare()");
            // どのスレッドも実行しない場合があるので処理の先頭で
            _threads.Clear();

            // 有効な常設機器を判定
            for (int i = 0; i < equipments.Count; i++)
            {
                // A device qualifies only if its "FailOver" query succeeds and the returned status
                // is InProgressMasterMode or InProgressSlaveMode. Other devices get no thread.
                CommandInfo ret = equipments[i].QueryCommand("FailOver", null);
                if (ret.CommandStatus == CommandStatus.Success)
                {
                   FailOverStatus status = ((IFailOver)ret.Command).GetFailOverStatus();
                    if (FailOverStatus.InProgressMasterMode == status || FailOverStatus.InProgressSlaveMode == status)
                    {
                        // A qualifying device must be an IndependEquipment. Any other type throws
                        // InvalidCastException here.
                        IndependEquipment independEquipment = (IndependEquipment)equipments[i];
                        int key = independEquipment.EquipmentId;
                        // If two devices share an EquipmentId, only the first one gets a thread.
                        if (!_threads.ContainsKey(key))
                        {
                            FailOverThread failOverThread = new FailOverThread(independEquipment);
                            _threads.Add(key, failOverThread);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 常設機器死活監視開始
        /// 保持している常設機器スレッドの実行開始
        /// </summary>
        public void Start()
        {
            if (_threads != null)
            {
                // Start only starts threads already created by Prepare. After Stop the table is
                // empty, so Start does nothing until the table is rebuilt.
                _flag = true;
                foreach (KeyValuePair<int, FailOverThread> pair in _threads)
                {
                    pair.Value.Start();
                }
            }
        }

        /// <summary>
        /// 常設機器死活監視停止
        /// 保持している常設機器スレッドの実行停止
        /// </summary>
        public void Stop()
        {
            if (_threads != null)
            {
                _flag = false;
                foreach (KeyValuePair<int, FailOverThread> pair in _threads)
                {
                    pair.Value.Stop();
                }
                // Clearing after stopping means a later Start cannot restart the stopped threads.
                _threads.Clear();
            }
        }

        /// <summary>
        /// 常設機器スレッドの更新を行う
        /// </summary>
        /// <param name="equipments">IEquipmentのコレクション</param>
        public void UpdateEquipments(Collection<IEquipment> equipments)
        {
            // This collects the devices that qualify now, using the same test as Prepare.
            Dictionary<int, IndependEquipment> independEquipments = new Dictionary<int, IndependEquipment>();

            // 有効な常設機器を判定
            for (int i = 0; i < equipments.Count; i++)
            {
                CommandInfo ret = equipments[i].QueryCommand("FailOver", null);
                if (ret.CommandStatus == CommandStatus.Success)
                {
                    FailOverStatus status = ((IFailOver)ret.Command).GetFailOverStatus();
                    if (FailOverStatus.InProgressMasterMode == status || FailOverStatus.InProgressSlaveMode == status)
                    {
                        IndependEquipment independEquipment = (IndependEquipment)equipments[i];
                        int key = independEquipment.EquipmentId;
                        // Unlike Prepare, this uses Add without a duplicate check, so two
                        // qualifying devices with the same EquipmentId throw ArgumentException.
                        independEquipments.Add(key, independEquipment);
                    }
                }
            }

            // 新規になった常設機器スレッドと更新で常設機器じゃなくなった機器を見つけて整理
            List<int> keys = new List<Int32>();
            if (_threads != null)
            {
                // Keys to remove are collected first and removed afterwards, because removing from
                // a Dictionary while enumerating it throws InvalidOperationException.
                foreach (KeyValuePair<int, FailOverThread> pair in _threads)
                {
                    if (!independEquipments.ContainsKey(pair.Key))
                    {
                        keys.Add(pair.Key);
                    }
                }
                foreach (int key in keys)
                {
                    _threads[key].Stop();
                    _threads.Remove(key);
                }
            }
            else if (independEquipments.Count > 0)
            {
                _threads = new Dictionary<int, FailOverThread>();
            }

            // Threads that already exist for devices that still qualify are left running. Only new
            // IDs get a new thread.
            foreach (KeyValuePair<int, IndependEquipment> pair in independEquipments)
            {
                if (!_threads.ContainsKey(pair.Key))
                {
                    FailOverThread failOverThread = new FailOverThread(pair.Value);
                    _threads.Add(pair.Key, failOverThread);
                    // A new thread starts straight away, whatever the value of ThreadFlag.
                    _threads[pair.Key].Start();
                }
            }
        }

        /// <summary>
        /// 常設機器フェイルオーバ状態を取得する
        /// </summary>
        /// <param name="equipmentID">機器ID</param>
        /// <returns>常設機器フェイルオーバ状態</returns>
        public FailOverStatus GetStatus(int equipmentID)
        {
            // Unregistered is returned when the "FailOver" query for the ID does not succeed.
            FailOverStatus retStatus = FailOverStatus.Unregistered;
            CommandInfo ret = EquipmentManager.Instance.QueryCommand(equipmentID, "FailOver", null);
            if (ret.CommandStatus == CommandStatus.Success)
            {
                retStatus = ((IFailOver)ret.Command).GetFailOverStatus();
            }

            return retStatus;
        }

        /// <summary>
        /// Reports whether Start was called more recently than Stop.
        /// </summary>
        public bool ThreadFlag
        {
            get
            {
                return _flag;
            }
        }
        #endregion
    }
}
