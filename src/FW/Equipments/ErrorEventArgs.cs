using System;
using Lorvolin.Bus.Asx.FW.DateLib;

namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// 障害通知イベントの引数
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="messageId">メッセージID</param>
        public ErrorEventArgs(string messageId)
        {
            this.MessageId = messageId;
        }

        /// <summary>メッセージID</summary>
        public string MessageId { get; private set; }

        /// <summary>メッセージ表示可変長句パラメータ</summary>
        public object[] MessageArgs { get; set; }
    }

    /// <summary>
    /// ネットワーク障害通知イベントの引数
    /// </summary>
    public class NetworkErrorEventArgs : ErrorEventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipmentId">機器ID</param>
        /// <param name="cameraId">カメラID</param>
        /// <param name="messageId">メッセージID</param>
        /// <param name="status">ネットワーク障害通知の状態</param>
        /// <param name="time">発生日時 (保持しない)</param>
        public NetworkErrorEventArgs(int equipmentId, int cameraId, string messageId, NetworkErrorStatus status, AsDateTime time)
            : base(messageId)
        {
            this.EquipmentId = equipmentId;
            this.CameraId = cameraId;
            this.Status = status;
        }

        /// <summary>機器ID</summary>
        public int EquipmentId { get; private set; }

        /// <summary>カメラID</summary>
        public int CameraId { get; private set; }

        /// <summary>ネットワーク障害通知の状態</summary>
        public NetworkErrorStatus Status { get; private set; }
    }
}
