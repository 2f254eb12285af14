/*
 * Starts two in-process device servers and points ASDBRemoteObjectWrapper at the shared ASDB
 * server's port. It then builds a Recorder and a Camera on those device ports and registers them
 * with EquipmentManager. Each command is fetched by name with QueryCommand, cast to its interface
 * and run, and the device server's State is printed to show what the command changed. Last, a
 * recorder flagged for HTTPS on the same port runs ErrorReset, and the network error logs that
 * ASDB holds are printed. The finally block stops both device servers.
 */
using System;
using System.Drawing;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// Equipment commands as the client runs them: a concrete recorder and camera, loaded with
    /// their types from the shipped EquipmentTypes.xml, are asked QueryCommand(name) and the commands run against the
    /// device stand-ins; a refused HTTPS call writes its network error log to the ASDB stand-in.
    /// </summary>
    public static class EquipmentExample
    {
        public static void Run()
        {
            // The identity name and version are the same catalog and version strings that the
            // Recorder below is built with.
            var recorderDevice = new DeviceServer(new DeviceIdentity { Name = "WJ-NX400", Version = "3.00" });
            var cameraDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10" });
            recorderDevice.Start();
            cameraDevice.Start();
            AsdbServer asdb = AsdbServer.Shared;
            // This is set before any command runs, so ASDB writes made through
            // ASDBRemoteObjectWrapper go to this server's port.
            ASDBRemoteObjectWrapper.ServerPort = asdb.Port;
            try
            {
                Console.WriteLine("-- Equipment: recorder 127.0.0.1:" + recorderDevice.Port + ", camera 127.0.0.1:" + cameraDevice.Port + ", ASDB 127.0.0.1:" + asdb.Port);
                // The ids 1001 and 1002 are the keys under which the objects are registered just
                // below, and each device server's Port becomes that object's HTTP port.
                var recorder = new Recorder(1001, "WJ-NX400", recorderDevice.Port, "3.00");
                var camera = new Camera(1002, "WV-S1136", cameraDevice.Port, "2.10");
                EquipmentManager.Instance.AddEquipment(1001, recorder);
                // Only the camera is registered with a CameraKey; the recorder's registration
                // passes none.
                EquipmentManager.Instance.AddEquipment(1002, camera, new CameraKey(1002, 10021, 1));

                // RecorderLogOn calls the login CGI and stores the returned UID in Uid, which
                // RecorderLogOff later sends and clears.
                Console.WriteLine("  recorder log-on: " + recorder.RecorderLogOn(LogOnCondition.Force) + ", UID " + recorder.Uid);
                ((IManualAlarm)recorder.QueryCommand("ManualAlarm", null).Command).Send(2);
                // Reading State straight from the device server shows the command's effect without
                // a second CGI round trip.
                Console.WriteLine("  manual alarm ch 2 -> alarm active " + recorderDevice.State.AlarmActive + ", manual alarms [" + string.Join(",", recorderDevice.State.ManualAlarms) + "]");
                ((IReset)recorder.QueryCommand("AlarmReset", null).Command).Reset();
                Console.WriteLine("  alarm reset -> alarm active " + recorderDevice.State.AlarmActive);
                recorder.RecorderLogOff(NetworkErrorStatus.NONE);

                ((ICameraPrivacyMode)camera.QueryCommand("PrivacyMode", null).Command).CameraPrivacyMode(1, "1");
                Console.WriteLine("  privacy mode on -> camera privacy " + cameraDevice.State.PrivacyMode + " (mode " + cameraDevice.State.PrivacyModeType + ")");
                ((ICameraSDRecording)camera.QueryCommand("SDRecording", null).Command).CameraSDRecording(1, "1");
                Console.WriteLine("  SD recording on -> camera SD recording " + cameraDevice.State.SdRecording);
                // The Bitmap returned by GetCameraImage is disposed when the using block ends.
                using (Bitmap image = ((ICameraImage)camera.QueryCommand("CameraImage", null).Command).GetCameraImage(camera.Connection(), 1, false, 0))
                {
                    Console.WriteLine("  snapshot: " + image.Width + "x" + image.Height);
                }
                // For an unknown name only CommandStatus is read, because there is no command to
                // cast.
                Console.WriteLine("  unknown command: " + camera.QueryCommand("NoSuchCommand", null).CommandStatus);

                // Passing true makes Connection() use HTTPS against the same port. Uid is assigned
                // directly because this object never logs on.
                var httpsRecorder = new Recorder(1003, "WJ-NX400", recorderDevice.Port, "3.00", true) { Uid = "0123abcd" };
                ((IReset)httpsRecorder.QueryCommand("ErrorReset", null).Command).Reset();
                // Any network error entries that the failed ErrorReset wrote to ASDB are listed
                // here.
                foreach (AsdbLogEntry log in asdb.NetworkErrorLogs)
                {
                    Console.WriteLine("  ASDB network log: equipment " + log.EquipmentId + ", camera " + log.CameraId + ", " + log.MessageId);
                }
            }
            finally
            {
                // Both servers are stopped even if a command above throws.
                recorderDevice.Stop();
                cameraDevice.Stop();
            }
        }
    }
}
