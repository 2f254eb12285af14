/*
 * Immutable key naming one camera by its parent equipment ID, its camera ID and its channel on the
 * parent. EquipmentManager stores these keys and matches them by equipment and camera ID. The
 * class does not override Equals, so two keys with equal values are still different objects.
 */
namespace Lorvolin.Bus.Asx.FW.Equipments
{
    /// <summary>
    /// カメラキー (機器ID、カメラID、チャンネル番号)
    /// </summary>
    public class CameraKey
    {
        private readonly int _equipmentId;
        private readonly int _cameraId;
        private readonly short _channelNo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="equipmentId">親機器ID</param>
        /// <param name="cameraId">カメラID</param>
        /// <param name="channelNo">親機器でのチャンネル番号</param>
        public CameraKey(int equipmentId, int cameraId, short channelNo)
        {
            this._equipmentId = equipmentId;
            this._cameraId = cameraId;
            this._channelNo = channelNo;
        }

        /// <summary>親機器ID</summary>
        public int EquipmentId
        {
            get { return this._equipmentId; }
        }

        /// <summary>カメラID</summary>
        public int CameraId
        {
            get { return this._cameraId; }
        }

        /// <summary>チャンネル番号</summary>
        public short ChannelNo
        {
            get { return this._channelNo; }
        }
    }
}
