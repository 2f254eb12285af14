namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// ストリーム種別 (three naming schemes of the callers; names of the same stream share a value)
    /// </summary>
    public enum StreamType
    {
        /// <summary>既定</summary>
        Default = 0,
        /// <summary>JPEG</summary>
        Jpeg = 1,
        /// <summary>ストリーム1</summary>
        StreamTypeVideoStream1 = 2,
        /// <summary>ストリーム1</summary>
        STREAM_TYPE_2 = StreamTypeVideoStream1,
        /// <summary>ストリーム1 (ビューア)</summary>
        VIEWER = StreamTypeVideoStream1,
        /// <summary>ストリーム2</summary>
        StreamTypeVideoStream2 = 3,
        /// <summary>ストリーム2</summary>
        STREAM_TYPE_3 = StreamTypeVideoStream2,
        /// <summary>ストリーム2 (録画)</summary>
        REC = StreamTypeVideoStream2,
        /// <summary>ストリーム3</summary>
        StreamTypeVideoStream3 = 4,
        /// <summary>ストリーム3</summary>
        STREAM_TYPE_4 = StreamTypeVideoStream3,
        /// <summary>ストリーム3</summary>
        STREAM3 = StreamTypeVideoStream3,
        /// <summary>ストリーム4</summary>
        StreamTypeVideoStream4 = 5,
        /// <summary>ストリーム4</summary>
        STREAM_TYPE_5 = StreamTypeVideoStream4,
        /// <summary>ストリーム4</summary>
        STREAM4 = StreamTypeVideoStream4
    }
}
