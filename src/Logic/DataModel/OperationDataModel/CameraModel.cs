using System;

namespace Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel
{
    /// <summary>
    /// カメラ情報 (ASDBサーバーのカメラ表の1行)
    /// </summary>
    [Serializable]
    public class CameraModel
    {
        /// <summary>カメラID</summary>
        public int CameraId { get; set; }
    }
}
