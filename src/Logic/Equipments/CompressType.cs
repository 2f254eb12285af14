namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラ映像の圧縮方式 (JPEG=0, MPEG=1, MPEG-4=2, H.264=3; names of the same format share a value)
    /// </summary>
    public enum CompressType
    {
        /// <summary>JPEG</summary>
        MJPEG = 0,
        /// <summary>MPEG</summary>
        MPEG = 1,
        /// <summary>MPEG-4</summary>
        CompressType_MPEG4 = 2,
        /// <summary>MPEG-4</summary>
        MPEG4 = CompressType_MPEG4,
        /// <summary>H.264</summary>
        CompressType_H264 = 3,
        /// <summary>H.264</summary>
        H264 = CompressType_H264,
        /// <summary>MICROCODE (sent as H.264)</summary>
        CompressType_MICROCODE = 4,
        /// <summary>H.265</summary>
        H265 = 5
    }
}
