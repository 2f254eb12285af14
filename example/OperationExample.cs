/*
 * Runs three operation checks against in-process servers. First it reads the recorder's four log
 * lists after a manual alarm and two resets, with the list session opened before the reads and
 * closed after them. Next it opens the operating window of two cameras whose BROWSER info differs
 * (1 and 2). Finally it tries a directory log-on twice, with the directory service flag off and
 * then on, by changing the shared ASDB server's connection settings. The finally block stops all
 * three servers.
 */
using System;
using System.Collections.ObjectModel;
using DeviceHost;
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
            var recorderDevice = new DeviceServer(new DeviceIdentity { Name = "WJ-NX400", Version = "3.00" });
            // The collection initializer adds BROWSER to the existing Info dictionary; the second
            // camera is the same model with BROWSER 2, so its output differs only through that
            // value.
            var legacyDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10", Info = { { "BROWSER", "1" } } });
            var multiDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10", Info = { { "BROWSER", "2" } } });
            recorderDevice.Start();
            legacyDevice.Start();
            multiDevice.Start();
            AsdbServer asdb = AsdbServer.Shared;
            // The shared ASDB server's port is set so that the directory log-on below reads the
            // ADConnect settings from this instance.
            ASDBRemoteObjectWrapper.ServerPort = asdb.Port;
            try
            {
                Console.WriteLine("-- Operation: recorder 127.0.0.1:" + recorderDevice.Port + ", cameras 127.0.0.1:" + legacyDevice.Port
                    + " and :" + multiDevice.Port + ", ASDB 127.0.0.1:" + asdb.Port);
                var recorder = new Recorder(1101, "WJ-NX400", recorderDevice.Port, "3.00");
                // BeginGetLogList opens the list session; the four reads below depend on it until
                // EndGetLogList is called.
                var logList = (IRecorderLogList)recorder.QueryCommand("RecorderLogList", null).Command;
                Console.WriteLine("  log list log-on: " + logList.BeginGetLogList());
                ((IManualAlarm)recorder.QueryCommand("ManualAlarm", null).Command).Send(1);
                ((IReset)recorder.QueryCommand("AlarmReset", null).Command).Reset();
                ((IReset)recorder.QueryCommand("ErrorReset", null).Command).Reset();
                Collection<RecorderLog> logs;
                // The same logs variable is reused for each out call, so each Print gets only the
                // list just read.
                Print("access", logList.GetAccessLogList(out logs), logs);
                Print("error", logList.GetErrorLogList(out logs), logs);
                Print("event", logList.GetEventLogList(out logs), logs);
                Print("network", logList.GetNetworkLogList(out logs), logs);
                logList.EndGetLogList();

                int cameraId = 1102;
                foreach (DeviceServer device in new[] { legacyDevice, multiDevice })
                {
                    // The ++ hands out ids 1102 and 1103 to the two cameras.
                    var camera = new Camera(cameraId++, "WV-S1136", device.Port, "2.10", "Camera", 1);
                    var window = (IOperatingWindow)camera.QueryCommand("OperatingWindow", null).Command;
                    // Concatenation is evaluated left to right, so Prepare(1) runs before
                    // MultiBrowser is read, and both start calls come after it.
                    Console.WriteLine("  operating window BROWSER=" + device.Identity.Info["BROWSER"] + ": Prepare " + window.Prepare(1)
                        + ", multi-browser " + camera.MultiBrowser + ", start (default browser) " + window.startOperatingWindow(1, 0)
                        + ", start (Chrome) " + window.startOperatingWindow(1, 2));
                }

                foreach (bool directoryService in new[] { false, true })
                {
                    // Each pass replaces the whole ADConnect model; only the flag and a freshly
                    // drawn port number change between the two passes.
                    asdb.ADConnect = new ADConnectModel { DirectroryServiceFlag = directoryService, IPAddress = "127.0.0.1", Port = DeviceServer.FreePort().ToString(), BaseDN = "DC=example,DC=local" };
                    int errorMsgFlag;
                    // The out flag is cast to ErrorMsgFlag only for printing; a null user is
                    // printed as "none".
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
            // The integer result is cast to CatalogInfoCallCgiResult so that its name is printed
            // instead of the number.
            Console.WriteLine("  " + kind + " log: " + (CatalogInfoCallCgiResult)result);
            foreach (RecorderLog log in logs)
            {
                // The 24-hour format (HH) keeps morning and evening entries distinct without
                // needing an AM/PM marker.
                Console.WriteLine("    " + log.LogTime.ToString("yyyy/MM/dd HH:mm:ss") + " " + log.Message);
            }
        }
    }
}
