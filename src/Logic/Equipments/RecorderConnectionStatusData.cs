/*
 * Holds a recorder's maximum and used UID counts, and a map from channel number to camera
 * connection state, where 1 means connected.
 */
using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// レコーダーのUID使用状況とカメラ接続状態
    /// </summary>
    public class RecorderConnectionStatusData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RecorderConnectionStatusData()
        {
            // The dictionary starts empty rather than null, though its public setter lets a caller
            // replace it.
            this.CamConnectChannel = new Dictionary<int, int>();
        }

        /// <summary>最大UID数</summary>
        public int MaxUid { get; set; }

        /// <summary>使用中UID数</summary>
        public int UsedUid { get; set; }

        /// <summary>チャンネル → カメラ接続状態 (1 接続)</summary>
        public Dictionary<int, int> CamConnectChannel { get; set; }
    }
}
