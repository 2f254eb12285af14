using System;
using System.Collections.ObjectModel;
using System.Security;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.AsDB;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// The recorder's four log lists after an alarm reset (RecorderLogList), the operating window of the stand-in
    /// cameras (this machine has no Windows browser: the "no browser" codes are its answer here), and an Active
    /// Directory log-on with the directory service off and on (no directory at 127.0.0.1).
    /// </summary>
    public static class OperationExample
    {
        public static void Run()
        {
            var recorderDevice = new DeviceServer(new DeviceIdentity { Kind = DeviceKind.Recorder, Name = "WJ-NX400", Version = "3.00" });
            var legacyDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10", Info = { { "BROWSER", "1" } } });
            var multiDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10", Info = { { "BROWSER", "2" } } });
            recorderDevice.Start();
            legacyDevice.Start();
            multiDevice.Start();
            AsdbServer asdb = AsdbServer.Shared;
            ASDBRemoteObjectWrapper.ServerPort = asdb.Port;
            try
            {
                Console.WriteLine("-- Operation: recorder 127.0.0.1:" + recorderDevice.Port + ", cameras 127.0.0.1:" + legacyDevice.Port
                    + " and :" + multiDevice.Port + ", ASDB 127.0.0.1:" + asdb.Port);
                var recorder = new Recorder(1101, recorderDevice.Port);
                var logList = (IRecorderLogList)recorder.QueryCommand("RecorderLogList", null).Command;
                Console.WriteLine("  log list log-on: " + logList.BeginGetLogList());
                ((IManualAlarm)recorder.QueryCommand("ManualAlarm", null).Command).Send(1);
                ((IReset)recorder.QueryCommand("AlarmReset", null).Command).Reset();
                ((IReset)recorder.QueryCommand("ErrorReset", null).Command).Reset();
                Collection<RecorderLog> logs;
                Print("access", logList.GetAccessLogList(out logs), logs);
                Print("error", logList.GetErrorLogList(out logs), logs);
                Print("event", logList.GetEventLogList(out logs), logs);
                Print("network", logList.GetNetworkLogList(out logs), logs);
                logList.EndGetLogList();

                int cameraId = 1102;
                foreach (DeviceServer device in new[] { legacyDevice, multiDevice })
                {
                    var camera = new Camera(cameraId++, device.Port);
                    var window = (IOperatingWindow)camera.QueryCommand("OperatingWindow", null).Command;
                    Console.WriteLine("  operating window BROWSER=" + device.Identity.Info["BROWSER"] + ": Prepare " + window.Prepare(1)
                        + ", multi-browser " + camera.MultiBrowser + ", start (default browser) " + window.startOperatingWindow(1, 0)
                        + ", start (Chrome) " + window.startOperatingWindow(1, 2));
                }

                foreach (bool directoryService in new[] { false, true })
                {
                    asdb.ADConnect = new ADConnectModel { DirectroryServiceFlag = directoryService, IPAddress = "127.0.0.1", Port = DeviceServer.FreePort().ToString(), BaseDN = "DC=example,DC=local" };
                    int errorMsgFlag;
                    var user = ADAccess.GetLDAPUser("taro", "secret", false, out errorMsgFlag);
                    Console.WriteLine("  AD log-on, directory service " + (directoryService ? "on" : "off") + ": user " + (user == null ? "none" : user.UserId)
                        + ", flag " + (ErrorMsgFlag)errorMsgFlag);
                }
            }
            finally
            {
                recorderDevice.Stop();
                legacyDevice.Stop();
                multiDevice.Stop();
            }
        }

        private static void Print(string kind, int result, Collection<RecorderLog> logs)
        {
            Console.WriteLine("  " + kind + " log: " + (CatalogInfoCallCgiResult)result);
            foreach (RecorderLog log in logs)
            {
                Console.WriteLine("    " + log.LogTime.ToString("yyyy/MM/dd HH:mm:ss") + " " + log.Message);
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
            public Recorder(int id, int port)
            {
                this.Load(id, EquipmentManager.Instance.GetEquipmentType("WJ-NX400", "3.00"), "3.00");
                this._hostName = "127.0.0.1";
                this._httpPort = port;
                this._userName = "admin";
                this._password = Secure("password");
                this._authentication = HttpConnection.AuthenticationType.basic;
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
                return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, false, this._authentication, false);
            }

            public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

            public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

            public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
        }

        /// <summary>The caller's camera ("Camera" child type: GetInfo asks the device itself).</summary>
        private sealed class Camera : IndependEquipment
        {
            public Camera(int id, int port)
            {
                this.Load(id, EquipmentManager.Instance.GetEquipmentType("WV-S1136", "2.10"), "2.10", "Camera", 1);
                this._dispCatalogName = "WV-S1136";
                this._hostName = "127.0.0.1";
                this._httpPort = port;
                this._userName = "admin";
                this._password = Secure("password");
                this._authentication = HttpConnection.AuthenticationType.basic;
            }

            public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

            public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

            public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
        }
    }
}
