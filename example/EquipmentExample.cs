using System;
using System.Drawing;
using System.Security;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// Equipment commands as the client runs them: a concrete recorder and camera (the caller's part), loaded with
    /// their types from the shipped EquipmentTypes.xml, are asked QueryCommand(name) and the commands run against the
    /// device stand-ins; a refused HTTPS call writes its network error log to the ASDB stand-in.
    /// </summary>
    public static class EquipmentExample
    {
        public static void Run()
        {
            var recorderDevice = new DeviceServer(new DeviceIdentity { Kind = DeviceKind.Recorder, Name = "WJ-NX400", Version = "3.00" });
            var cameraDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10" });
            recorderDevice.Start();
            cameraDevice.Start();
            AsdbServer asdb = AsdbServer.Shared;
            ASDBRemoteObjectWrapper.ServerPort = asdb.Port;
            try
            {
                Console.WriteLine("-- Equipment: recorder 127.0.0.1:" + recorderDevice.Port + ", camera 127.0.0.1:" + cameraDevice.Port + ", ASDB 127.0.0.1:" + asdb.Port);
                var recorder = new Recorder(1001, recorderDevice.Port, "3.00", false);
                var camera = new Camera(1002, cameraDevice.Port, "2.10");
                EquipmentManager.Instance.AddEquipment(1001, recorder);
                EquipmentManager.Instance.AddEquipment(1002, camera, new CameraKey(1002, 10021, 1));

                Console.WriteLine("  recorder log-on: " + recorder.RecorderLogOn(LogOnCondition.Force) + ", UID " + recorder.Uid);
                ((IManualAlarm)recorder.QueryCommand("ManualAlarm", null).Command).Send(2);
                Console.WriteLine("  manual alarm ch 2 -> alarm active " + recorderDevice.State.AlarmActive + ", manual alarms [" + string.Join(",", recorderDevice.State.ManualAlarms) + "]");
                ((IReset)recorder.QueryCommand("AlarmReset", null).Command).Reset();
                Console.WriteLine("  alarm reset -> alarm active " + recorderDevice.State.AlarmActive);
                recorder.RecorderLogOff(NetworkErrorStatus.NONE);

                ((ICameraPrivacyMode)camera.QueryCommand("PrivacyMode", null).Command).CameraPrivacyMode(1, "1");
                Console.WriteLine("  privacy mode on -> camera privacy " + cameraDevice.State.PrivacyMode + " (mode " + cameraDevice.State.PrivacyModeType + ")");
                ((ICameraSDRecording)camera.QueryCommand("SDRecording", null).Command).CameraSDRecording(1, "1");
                Console.WriteLine("  SD recording on -> camera SD recording " + cameraDevice.State.SdRecording);
                using (Bitmap image = ((ICameraImage)camera.QueryCommand("CameraImage", null).Command).GetCameraImage(camera.Connection(), 1, false, 0))
                {
                    Console.WriteLine("  snapshot: " + image.Width + "x" + image.Height);
                }
                Console.WriteLine("  unknown command: " + camera.QueryCommand("NoSuchCommand", null).CommandStatus);

                var httpsRecorder = new Recorder(1003, recorderDevice.Port, "3.00", true) { Uid = "0123abcd" };
                ((IReset)httpsRecorder.QueryCommand("ErrorReset", null).Command).Reset();
                foreach (AsdbLogEntry log in asdb.NetworkErrorLogs)
                {
                    Console.WriteLine("  ASDB network log: equipment " + log.EquipmentId + ", camera " + log.CameraId + ", " + log.MessageId);
                }
            }
            finally
            {
                recorderDevice.Stop();
                cameraDevice.Stop();
            }
        }

        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        /// <summary>The caller's recorder: log-on/off through the recorder's login/logout CGIs.</summary>
        private sealed class Recorder : ExistingRecorder
        {
            public Recorder(int id, int port, string version, bool https)
            {
                this.Load(id, EquipmentManager.Instance.GetEquipmentType("WJ-NX400", version), version);
                this._dispCatalogName = "WJ-NX400";
                this._hostName = "127.0.0.1";
                this._httpPort = port;
                this._userName = "admin";
                this._password = Secure("password");
                this._authentication = HttpConnection.AuthenticationType.basic;
                this._sslFlag = https;
            }

            public override LogOnResult RecorderLogOn(LogOnCondition condition)
            {
                var info = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
                this.Uid = info.RecUID ?? string.Empty;
                return info.LoginResult;
            }

            public override void RecorderLogOff(NetworkErrorStatus networkErrorStatus)
            {
                CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Logout_Cgi", this.Uid, CgiSender.GetRandomValue);
                this.Uid = string.Empty;
            }

            private HttpConnection Connection()
            {
                return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this._sslFlag, this._authentication, false);
            }

            public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

            public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

            public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
        }

        /// <summary>The caller's camera.</summary>
        private sealed class Camera : IndependEquipment
        {
            public Camera(int id, int port, string version)
            {
                this.Load(id, EquipmentManager.Instance.GetEquipmentType("WV-S1136", version), version);
                this._dispCatalogName = "WV-S1136";
                this._hostName = "127.0.0.1";
                this._httpPort = port;
                this._userName = "admin";
                this._password = Secure("password");
                this._authentication = HttpConnection.AuthenticationType.basic;
            }

            public HttpConnection Connection()
            {
                return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this.SslFlag, this._authentication, false);
            }

            public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

            public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

            public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
        }
    }
}
