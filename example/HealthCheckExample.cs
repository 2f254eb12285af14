/*
 * Starts an in-process recorder and camera server, registers matching Recorder and Camera objects
 * with the equipment manager, and runs the health-check threads over both. After a first pass, the
 * camera server is stopped and the code waits for the network-error event that the next pass
 * should raise. The entries in the shared ASDB log for these two equipment ids are then printed.
 * The finally block stops the checks before unsubscribing the handler and stopping the servers.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>
    /// Health check as the client runs it: the stand-in recorder and camera are watched by HealthCheckManager's
    /// threads; the camera goes down, and the network error event and the ASDB network log that follow are printed.
    /// </summary>
    public static class HealthCheckExample
    {
        public static void Run()
        {
            var recorderDevice = new DeviceServer(new DeviceIdentity { Name = "WJ-NX400", Version = "3.00" });
            var cameraDevice = new DeviceServer(new DeviceIdentity { Name = "WV-S1136", Version = "2.10" });
            recorderDevice.Start();
            cameraDevice.Start();
            AsdbServer asdb = AsdbServer.Shared;
            // The wrapper is pointed at the shared ASDB server's port before any check runs, so
            // network logs go to the instance that is read at the end.
            ASDBRemoteObjectWrapper.ServerPort = asdb.Port;
            var reported = new ManualResetEventSlim();
            EventHandler<ErrorEventArgs> onError = (sender, e) =>
            {
                // The handler casts to NetworkErrorEventArgs, which assumes every error raised on
                // this event is of that type.
                var args = (NetworkErrorEventArgs)e;
                Console.WriteLine("  event: equipment " + args.EquipmentId + ", camera " + args.CameraId + ", " + args.MessageId + ", " + args.Status);
                // Setting the event releases the wait below as soon as the first error arrives.
                reported.Set();
            };
            ErrorEventManager.Instance.NetworkErrorOccurred += onError;
            try
            {
                Console.WriteLine("-- Health check: recorder 127.0.0.1:" + recorderDevice.Port + ", camera 127.0.0.1:" + cameraDevice.Port);
                var recorder = new Recorder(1101, "WJ-NX400", recorderDevice.Port, "3.00");
                var camera = new Camera(1102, "WV-S1136", cameraDevice.Port, "2.10");
                EquipmentManager.Instance.AddEquipment(1101, recorder);
                // The camera is registered with a CameraKey as well as with its id, unlike the
                // recorder.
                EquipmentManager.Instance.AddEquipment(1102, camera, new CameraKey(1102, 11021, 1));

                HealthCheckManager.Instance.PrepareHealthCheck(new Collection<IEquipment> { recorder, camera });
                HealthCheckManager.Instance.StartHealthCheck(true);
                // One second is given for the first pass before both results are printed.
                Thread.Sleep(1000);
                Console.WriteLine("  first pass: recorder " + recorder.HealthCheckResult + ", camera " + camera.HealthCheckResult);

                cameraDevice.Stop();
                Console.WriteLine("  camera stopped; waiting for the next pass (every 10 s) ...");
                // The 25-second limit covers more than two passes at the 10-second interval; on a
                // timeout the code simply goes on and prints the current result.
                reported.Wait(25000);
                Console.WriteLine("  camera " + camera.HealthCheckResult);
                foreach (AsdbLogEntry log in asdb.NetworkErrorLogs)
                {
                    // Only entries for the two ids used here are printed, because the ASDB server
                    // is shared.
                    if (log.EquipmentId == 1101 || log.EquipmentId == 1102)
                    {
                        Console.WriteLine("  ASDB network log: equipment " + log.EquipmentId + ", camera " + log.CameraId + ", " + log.MessageId);
                    }
                }
            }
            finally
            {
                HealthCheckManager.Instance.StopHealthCheck();
                ErrorEventManager.Instance.NetworkErrorOccurred -= onError;
                recorderDevice.Stop();
                cameraDevice.Stop();
            }
        }
    }
}
