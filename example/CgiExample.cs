/*
 * Starts three in-process device servers, attaches the camera to the recorder as channel 1, and
 * then drives the CGI senders against them, printing each answer. Every connection and call uses
 * the same basic-auth user and one SecureString. After the stream-mode change, the camera server's
 * own state is read back to show what arrived. The alarm reset sits between a recorder log-on and
 * log-out, and the UID returned by the log-on is passed to both of the later calls. The finally
 * block stops the servers in the reverse order of their start, even when a call throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// The CGI layer and GetInfo against the device stand-in (started in-process on free ports): a capability query,
    /// a stream-mode change, an alarm reset, the catalog information of a camera and of a camera behind a recorder, and
    /// the information of a POS server through the POS plug-in.
    /// </summary>
    public static class CgiExample
    {
        public static void Run()
        {
            var camera = new DeviceServer(new DeviceIdentity
            {
                Name = "WV-S1136", Mac = "00-80-45-12-34-56", Version = "2.10",
                Capability = new Dictionary<string, string> { { "sH264", "1" }, { "sH265", "1" }, { "sMaxStream", "4" } },
                Info = new Dictionary<string, string> { { "FUNCTION1", "ON" }, { "BROWSER", "0" }, { "Maxfps", "30" } }
            });
            var recorder = new DeviceServer(new DeviceIdentity { Name = "WJ-NX400", Mac = "00-80-45-00-00-02", Version = "3.00" });
            var pos = new DeviceServer(new DeviceIdentity { Name = "POS-TDB1", Mac = "00-80-45-00-00-09", Version = "1.00" });
            // Links the camera to the recorder's channel 1; the channel-1 GetInfo query further
            // down is sent to the recorder's port, not the camera's.
            recorder.AttachCamera(1, camera);
            camera.Start();
            recorder.Start();
            pos.Start();
            try
            {
                SecureString password = Credentials.Secure("password");
                // Following the constructor's parameter order, this means no proxy (null, 0,
                // false), no SSL, basic authentication and no keep-alive.
                var cameraConn = new HttpConnection("127.0.0.1", camera.Port, null, 0, false, "admin", password, false, HttpConnection.AuthenticationType.basic, false);
                var recorderConn = new HttpConnection("127.0.0.1", recorder.Port, null, 0, false, "admin", password, false, HttpConnection.AuthenticationType.basic, false);
                Console.WriteLine("-- CGI: camera 127.0.0.1:" + camera.Port + ", recorder 127.0.0.1:" + recorder.Port);

                CapabilityInfoItem capability = CapabilityCgiSender.Instance.Send(cameraConn);
                Console.WriteLine("  capability: " + capability.Result + " "
                    + string.Join(", ", capability.ConvertedData.Select(p => p.Key + "=" + p.Value)));

                // The boolean result is printed next to the camera's stored stream-1 state, so a
                // mismatch between the sent and the stored values shows up in the output.
                bool changed = CameraChangeStreamModeCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", password, CompressType.H264,
                    StreamType.StreamTypeVideoStream1, null, 0, false, 0, 4096, 1920, "NORMAL", 30, false, HttpConnection.AuthenticationType.basic);
                StreamMode mode = camera.State.StreamModes["h264/1"];
                Console.WriteLine("  stream mode change: " + changed + " -> camera stream 1: priority " + mode.Priority
                    + ", bandwidth " + mode.Bandwidth + ", resolution " + mode.Resolution + ", quality " + mode.Quality);

                // The flag is raised first so that the print after the Alarm_Cgi post shows
                // whether the post cleared it.
                recorder.State.AlarmActive = true;
                // The generic CallCgi returns an object, so the log-on result is cast to get
                // LoginResult and RecUID.
                var logOn = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(recorderConn, "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
                int error;
                // The recorder UID from the log-on goes with the post, and error receives the
                // outcome code.
                ControlCgiSender.Instance.PostEquipmentCgi("127.0.0.1", recorder.Port, "admin", password, false, null, 0, HealthCheckStatus.SUCCESS,
                    "Alarm_Cgi", logOn.RecUID, null, false, HttpConnection.AuthenticationType.basic, out error);
                Console.WriteLine("  alarm reset (log-on " + logOn.LoginResult + ", UID " + logOn.RecUID + "): error " + error
                    + ", recorder alarm active: " + recorder.State.AlarmActive);
                // Uses the same UID to end the session that the log-on opened.
                CgiSender.Instance.CallCgi(recorderConn, "iPRORec_Logout_Cgi", logOn.RecUID, CgiSender.GetRandomValue);

                Print("catalog info of the camera", GetInfoCgiSender.Instance.SendGetInfoCgi(cameraConn, EquipmentHardwareType.Camera));
                // The extra argument 1 selects the channel behind the recorder, which is the
                // camera attached above.
                Print("catalog info of the camera on recorder ch 1", GetInfoCgiSender.Instance.SendGetInfoCgi(recorderConn, EquipmentHardwareType.Camera, 1));
                var posConn = new HttpConnection("127.0.0.1", pos.Port, null, 0, false, "admin", password, false, HttpConnection.AuthenticationType.basic, false);
                Print("POS info through the POS plug-in, server 127.0.0.1:" + pos.Port, GetInfoCgiSender.Instance.SendGetInfoCgi(posConn, EquipmentHardwareType.POS));
                // Both values come from static catalog lookups by model and version; no request
                // goes to a server here.
                Console.WriteLine("  catalog WV-S1136 2.10: default compression " + CatalogInfoCommon.GetDefaultCompressType("WV-S1136", "2.10")
                    + ", max streams " + CameraInfoCommon.GetMaxStreamCount("WV-S1136", "WV-S1136", "WV-S1136", "2.10"));
            }
            finally
            {
                pos.Stop();
                recorder.Stop();
                camera.Stop();
            }
        }

        private static void Print(string what, GetInfoData data)
        {
            // Item can be null, and then only the result is printed.
            GetInfoItem item = data.Item;
            Console.WriteLine("  " + what + ": " + data.Result + (item == null ? string.Empty
                : " MAC " + item.MacAddress + ", NAME " + item.Name + ", VERSION " + item.Version + ", functions ["
                  + string.Join(",", item.FunctionKeys) + "], browser " + item.Browser + ", max fps " + item.MaxFps));
        }
    }
}
