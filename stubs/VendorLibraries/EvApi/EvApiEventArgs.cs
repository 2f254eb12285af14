// Stands in for the event-argument types of the vendor decoder library ASM970.Lib.EvApi (EvApi.dll): the arguments
// of UserEvAPI's mouse, error, play, record, download, alarm, search and frame events.
using System;

namespace ASM970.Lib.EvApi
{
    /// <summary>Mouse event: Button 1 left, 2 right, 4 middle; Wheel is the wheel delta.</summary>
    public class MouseArgs : EventArgs
    {
        public MouseArgs(int button, int x, int y, int wheel)
        {
            this.Button = button;
            this.X = x;
            this.Y = y;
            this.Wheel = wheel;
        }

        public int Button { get; private set; }
        public int X { get; private set; }
        public int Y { get; private set; }
        public int Wheel { get; private set; }
    }

    /// <summary>Error event: the decoder's error code and where it happened.</summary>
    public class ErrorArgs : EventArgs
    {
        public ErrorArgs(int errorCode, string description, string serverIPA, int cameraID, int cameraIndex)
        {
            this.ErrorCode = errorCode;
            this.Description = description;
            this.Detail = new ErrorDetail(serverIPA, cameraID, cameraIndex);
        }

        public int ErrorCode { get; private set; }
        public string Description { get; private set; }
        public ErrorDetail Detail { get; private set; }
    }

    /// <summary>Where an error happened.</summary>
    public class ErrorDetail
    {
        public ErrorDetail(string serverIPA, int cameraID, int cameraIndex)
        {
            this.ServerIPA = serverIPA;
            this.CameraID = cameraID;
            this.CameraIndex = cameraIndex;
        }

        public string ServerIPA { get; private set; }
        public int CameraID { get; private set; }
        public int CameraIndex { get; private set; }
    }

    /// <summary>Play status: 1 playing, 0 stream ended, 2 control stopped, -1 no record.</summary>
    public class PlayStatusArgs : EventArgs
    {
        public PlayStatusArgs(int status)
        {
            this.Status = status;
        }

        public int Status { get; private set; }
    }

    /// <summary>Record switch: RecType 0 record, 1 record end, 2 gap (NextRecTime is the next record's start).</summary>
    public class RecordStatus : EventArgs
    {
        public RecordStatus(int recType, string recTime, int isDst, string nextRecTime, int isDstNext)
        {
            this.RecType = recType;
            this.RecTime = recTime;
            this.IsDst = isDst;
            this.NextRecTime = nextRecTime;
            this.IsDstNext = isDstNext;
        }

        public int RecType { get; private set; }
        public string RecTime { get; private set; }
        public int IsDst { get; private set; }
        public string NextRecTime { get; private set; }
        public int IsDstNext { get; private set; }
    }

    /// <summary>Stream download: Status 1 started, 0 ended; Audio 1 when the stream carries sound.</summary>
    public class DownloadStatus : EventArgs
    {
        public DownloadStatus(int status, int audio)
        {
            this.Status = status;
            this.Audio = audio;
        }

        public int Status { get; private set; }
        public int Audio { get; private set; }
    }

    /// <summary>Alarm notice: Param 2002 pre-buffering started, 2003 pre-buffering ended.</summary>
    public class AlarmType : EventArgs
    {
        public AlarmType(int param, int value, int length, int camera, int time, int ms, int type, int flags, int trigger, int timeEnd, int msEnd, int cameraIndex)
        {
            this.Param = param;
            this.Value = value;
            this.Length = length;
            this.Camera = camera;
            this.Time = time;
            this.Ms = ms;
            this.Type = type;
            this.Flags = flags;
            this.Trigger = trigger;
            this.TimeEnd = timeEnd;
            this.MsEnd = msEnd;
            this.CameraIndex = cameraIndex;
        }

        public int Param { get; private set; }
        public int Value { get; private set; }
        public int Length { get; private set; }
        public int Camera { get; private set; }
        public int Time { get; private set; }
        public int Ms { get; private set; }
        public int Type { get; private set; }
        public int Flags { get; private set; }
        public int Trigger { get; private set; }
        public int TimeEnd { get; private set; }
        public int MsEnd { get; private set; }
        public int CameraIndex { get; private set; }
    }

    /// <summary>Record search: 1 found, 0 reached the first record, -1 failed.</summary>
    public class SearchStatus : EventArgs
    {
        public SearchStatus(int status)
        {
            this.Status = status;
        }

        public int Status { get; private set; }
    }

    /// <summary>Frame notice: Status 0 first frame of a stream, 1 last frame; FrameTime in UTC.</summary>
    public class FrameStatus : EventArgs
    {
        public FrameStatus(int status, string frameTime)
        {
            this.Status = status;
            this.FrameTime = frameTime;
        }

        public int Status { get; private set; }
        public string FrameTime { get; private set; }
    }
}
