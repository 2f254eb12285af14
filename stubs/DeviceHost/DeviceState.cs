// Stand-in device (see DeviceServer.cs): who the device is and the state its CGIs read and change.
using System.Collections.Generic;

namespace DeviceHost
{
    /// <summary>Who the device is; given at start.</summary>
    public class DeviceIdentity
    {
        public string Mac { get; set; } = "00-80-45-00-00-01";
        public string Name { get; set; } = "WV-S1136";
        public string Version { get; set; } = "2.10";
        /// <summary>Credentials the device accepts (UserName null: no authentication).</summary>
        public string UserName { get; set; } = "admin";
        public string Password { get; set; } = "password";
        /// <summary>Digest authentication instead of Basic.</summary>
        public bool Digest { get; set; }
        /// <summary>Further GetInfo keys (FUNCTION*, EXTAPP*, BROWSER, Maxfps, ImageCaptureMode ...).</summary>
        public Dictionary<string, string> Info { get; set; } = new Dictionary<string, string>();
        /// <summary>Capability keys (get_capability).</summary>
        public Dictionary<string, string> Capability { get; set; } = new Dictionary<string, string>();
        /// <summary>Recording capability keys (get_rec_capability).</summary>
        public Dictionary<string, string> RecCapability { get; set; } = new Dictionary<string, string>();
        /// <summary>Recorder: camera channels.</summary>
        public int Channels { get; set; } = 4;
        /// <summary>Recorder: how many log-on UIDs it hands out at once.</summary>
        public int MaxUid { get; set; } = 4;
        /// <summary>Recorder: HS security (crypt) mode, answered by hs_security as AS60_ERR="98".</summary>
        public bool CryptMode { get; set; }
    }

    /// <summary>Stream settings one set_stream_mode CGI set.</summary>
    public class StreamMode
    {
        public int Priority { get; set; }
        public int Bandwidth { get; set; }
        public int Resolution { get; set; }
        public string Quality { get; set; }
        public string FrameRate { get; set; }
    }

    /// <summary>The device's state: what the control CGIs changed and what its replies report.</summary>
    public class DeviceState
    {
        /// <summary>Recorder alarm active (alarm_reset clears, manual_alarm sets).</summary>
        public bool AlarmActive { get; set; }
        /// <summary>Recorder error active (error_reset clears).</summary>
        public bool ErrorActive { get; set; }
        /// <summary>Channels of the manual alarms raised, in order.</summary>
        public List<int> ManualAlarms { get; } = new List<int>();
        /// <summary>SD recording: "1" on, "0" off.</summary>
        public string SdRecording { get; set; } = "0";
        /// <summary>Privacy mode: "1" on, "0" off.</summary>
        public string PrivacyMode { get; set; } = "0";
        /// <summary>Privacy mode CGI type last used (1 = mode A, 2 = mode B).</summary>
        public int PrivacyModeType { get; set; }
        /// <summary>Auto start per "codec/stream" (e.g. "h264/1").</summary>
        public Dictionary<string, bool> AutoStart { get; } = new Dictionary<string, bool>();
        /// <summary>JPEG quality per channel.</summary>
        public Dictionary<int, string> JpegQuality { get; } = new Dictionary<int, string>();
        /// <summary>Stream mode per "codec/stream".</summary>
        public Dictionary<string, StreamMode> StreamModes { get; } = new Dictionary<string, StreamMode>();
        /// <summary>Internet mode per "codec/stream" (jpeg for the microphone/MJPEG form).</summary>
        public Dictionary<string, bool> InternetMode { get; } = new Dictionary<string, bool>();
        /// <summary>Log-on UIDs handed out and not yet logged off.</summary>
        public HashSet<string> LogOnUids { get; } = new HashSet<string>();
        /// <summary>Camera settings read by setdata (KEY,VALUE; TIMEZONE is the camera's zone index).</summary>
        public Dictionary<string, string> Settings { get; } = new Dictionary<string, string>
        {
            { "TIMEZONE", "63" },
            { "NTP", "on" },
            { "CAMERA_TITLE", "Entrance" }
        };
        /// <summary>Recorder-PC SSL (SEC_CONNECTION), HTTPS port and licence counts (get_secure_info).</summary>
        public int SecConnection { get; set; } = 1;
        public int SecHttpsPort { get; set; } = 443;
        public int TotalLicenses { get; set; } = 16;
        public int SettedLicenses { get; set; } = 2;
        /// <summary>HTTPS / encryption status per channel (index = ch - 1).</summary>
        public List<int> HttpsStatus { get; } = new List<int> { 1, 0, 0, 0 };
        public List<int> EncStatus { get; } = new List<int> { 0, 1, 0, 0 };
        /// <summary>Health check answers 204 instead of 200.</summary>
        public bool HealthCheckNoContent { get; set; }
        /// <summary>Recorder logs per type (access, error, event, network): "yyyy/MM/dd HH:mm:ss,text" lines.</summary>
        public Dictionary<string, List<string>> Logs { get; } = new Dictionary<string, List<string>>
        {
            { "access", new List<string>() },
            { "error", new List<string>() },
            { "event", new List<string>() },
            { "network", new List<string>() }
        };
    }
}
