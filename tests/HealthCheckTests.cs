/*
 * Runs HealthCheckManager's background checks and single IHealthCheck commands against test device
 * servers. The tests watch the events of ErrorEventManager and ExceptionManager and the logs in
 * the shared ASDB server. They check that a stopped device is reported down once and up once, that
 * equipment without the command is skipped, that StopHealthCheck blocks until every in-flight
 * request returns, and how replies, credentials and TLS failures map to HealthCheckStatus. Each
 * test pairs Prepare/Start with a StopHealthCheck and an event unsubscribe in finally, so the
 * singleton managers are left idle for the next test. ServeTlsOnce provides a one-shot TLS
 * listener for the certificate case.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.Exceptions;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    public class HealthCheckTests
    {
        /// <summary>Self-signed certificate (EC, CN=localhost, PFX password "x") that expired in 2001.</summary>
        private const string ExpiredCertificate =
            "MIIDcAIBAzCCAzYGCSqGSIb3DQEHAaCCAycEggMjMIIDHzCCAf8GCSqGSIb3DQEHBqCCAfAwggHsAgEAMIIB5QYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIAmdmOy0DoC4CAggAgIIBuOab/UEDIs523ROL4ghZjrw6dTkRyPWW52MFdPQUb/AnvUq6Phf9CaQsoHpgfFngEnr8Q73YqCE7tLZgAUBWr4P8liXA9AdLIB7+wS8i/35A8swnm5ytb0FJq/4+QqsNDmp0yrlXzVm/4lKTDDkajpiapC9rBXpo/J0IdkjVwAmdQ/id0bncvqE4IFLsOntiiOf9ZIqwY1NfUup2dNPrtsbdA794GD01OHMtJKlVP2J+KjdxOz5aWLEu2gjKjNHyuXlLsGNEiwWiBAOPdutzdUZJuIDjpazEuVcoREs8VvEBy2lUXteibvxHSCqbxDSqI22bk7dqh3kzwQdD7iiKk9l0C/KcONxfRUT8j1wot1qgOs12FUjSltccZyYy4vF84F642TBNwjNNCsHsVsFKV2D1v5waA3y15uoXuk7H4V2cPylkYx1przUPwmyNALZOId2fEjTO+tjLowkM9SFB/9C0YgX+SNkCXRrjRSuTiN/ksg0iab5JRn7tq1SEC8fBBjF7G+p7iR7CBWTdmnDqlS/TTYfg/jCdntiRoT9ssJApgGrMBkoqhOWFOcogYafKFC2YaJgdza3PMIIBGAYJKoZIhvcNAQcBoIIBCQSCAQUwggEBMIH+BgsqhkiG9w0BDAoBAqCBtDCBsTAcBgoqhkiG9w0BDAEDMA4ECD6yiNnMXPnRAgIIAASBkEkyUG9WOfov/PM95O+gu07DvD+i2wNx7igVbc3EE1MZ4v/OQlyYGS4ayqTxvPn7xFhRdBVv/fnLOLPmiONZS/BGLNitUJNR/kMe6PC80fp6CUnkMinzaIPUx6dM6eP+kq0qqAQLcCh6vxfafNBn5lC/G0T/j9+UoXsaZ1OjbJHPf9SgVI7O4qjL2IvI9WvaBDE4MBEGCSqGSIb3DQEJFDEEHgIAdDAjBgkqhkiG9w0BCRUxFgQUt451PysmzvoPrDWf/B/27dr5RYMwMTAhMAkGBSsOAwIaBQAEFMaGRZppdphjkj593uG7A3OqIRMHBAgo2xtI7TJBKgICCAA=";

        /// <summary>
        /// The recorder catalog name is enough for the recorder tests. The other identity fields
        /// are left unset.
        /// </summary>
        private static DeviceIdentity RecorderIdentity()
        {
            return new DeviceIdentity { Name = "WJ-NX400" };
        }

        [Fact]
        public void HealthCheck_ReportsDeviceDownOnce_AndBackUp()
        {
            // Reading TestAsdb.Server points the ASDB wrapper at the shared server, so the network
            // error logs written during the check land where the last assertions read them.
            AsdbServer asdb = TestAsdb.Server;
            var events = new BlockingCollection<NetworkErrorEventArgs>();
            // The handler casts to NetworkErrorEventArgs, so any other ErrorEventArgs subtype
            // would throw on the raising thread.
            EventHandler<ErrorEventArgs> onError = (s, e) => events.Add((NetworkErrorEventArgs)e);
            using (DeviceServer recorderDevice = TestDevices.Start(RecorderIdentity()))
            using (DeviceServer cameraDevice = TestDevices.Start(new DeviceIdentity()))
            {
                var recorder = new TestRecorder(701, recorderDevice);
                var camera = new TestCamera(702, cameraDevice);
                // The recorder is stopped before checking starts, so its first check fails while
                // the camera's succeeds.
                recorderDevice.Stop();
                ErrorEventManager.Instance.NetworkErrorOccurred += onError;
                try
                {
                    HealthCheckManager.Instance.PrepareHealthCheck(new Collection<IEquipment> { recorder, camera });
                    HealthCheckManager.Instance.StartHealthCheck(true);

                    NetworkErrorEventArgs down;
                    // Waits up to 10 seconds for the down event. A recorder's event carries
                    // CameraId 0.
                    Assert.True(events.TryTake(out down, 10000));
                    Assert.Equal(Tuple.Create(701, 0, "NW_LOG_HEALTH_NG", NetworkErrorStatus.FAIL),
                        Tuple.Create(down.EquipmentId, down.CameraId, down.MessageId, down.Status));
                    Assert.Equal(HealthCheckStatus.NET_ERR, recorder.HealthCheckResult);
                    Assert.Equal(HealthCheckStatus.SUCCESS, camera.HealthCheckResult);

                    // Restarting the same server lets the next periodic check succeed and raise a
                    // single OK event.
                    recorderDevice.Start();
                    NetworkErrorEventArgs up;
                    Assert.True(events.TryTake(out up, 10000));
                    Assert.Equal(Tuple.Create(701, "NW_LOG_HEALTH_OK", NetworkErrorStatus.SUCC), Tuple.Create(up.EquipmentId, up.MessageId, up.Status));
                    Assert.Equal(HealthCheckStatus.SUCCESS, recorder.HealthCheckResult);
                }
                finally
                {
                    HealthCheckManager.Instance.StopHealthCheck();
                    ErrorEventManager.Instance.NetworkErrorOccurred -= onError;
                }
                // After stopping, nothing else was queued, so the down and up transitions were
                // each reported exactly once. The ASDB holds the matching NG and OK logs for 701,
                // and none for the healthy 702.
                Assert.Empty(events);
                Assert.Equal(new[] { "NW_LOG_HEALTH_NG", "NW_LOG_HEALTH_OK" },
                    asdb.NetworkErrorLogs.Where(log => log.EquipmentId == 701).Select(log => log.MessageId));
                Assert.DoesNotContain(asdb.NetworkErrorLogs, log => log.EquipmentId == 702);
            }
        }

        [Fact]
        public void HealthCheck_SkipsEquipmentWithoutTheCommand()
        {
            var errors = new List<Exception>();
            EventHandler<ExceptionEventArgs> onException = (s, e) => errors.Add(e.Exception);
            using (DeviceServer device = TestDevices.Start(new DeviceIdentity()))
            {
                // Equipment with this catalog entry has no HealthCheck command, so the manager
                // must neither send the CGI nor raise an exception for it.
                var camera = new TestCamera(711, device, "WV-X1551");
                ExceptionManager.Instance.ExceptionThrown += onException;
                try
                {
                    HealthCheckManager.Instance.PrepareHealthCheck(new Collection<IEquipment> { camera });
                    HealthCheckManager.Instance.StartHealthCheck();
                    // Half a second for the check threads to run before they are stopped.
                    Thread.Sleep(500);
                }
                finally
                {
                    HealthCheckManager.Instance.StopHealthCheck();
                    ExceptionManager.Instance.ExceptionThrown -= onException;
                }
                Assert.Equal(0, device.Count("/cgi-bin/healthcheck"));
                Assert.Empty(errors);
            }
        }

        [Fact]
        public void StopHealthCheck_WaitsUntilEveryThreadHasEnded()
        {
            var events = new List<ErrorEventArgs>();
            EventHandler<ErrorEventArgs> onError = (s, e) => events.Add(e);
            // One entered/release pair per device, so the test can tell when each request is in
            // progress and release them one at a time.
            var entered = new[] { new ManualResetEventSlim(), new ManualResetEventSlim() };
            var release = new[] { new ManualResetEventSlim(), new ManualResetEventSlim() };
            using (DeviceServer device1 = TestDevices.Start(RecorderIdentity()))
            using (DeviceServer device2 = TestDevices.Start(RecorderIdentity()))
            {
                DeviceServer[] devices = { device1, device2 };
                for (int i = 0; i < 2; i++)
                {
                    int n = i;
                    // The handler marks itself entered, then holds the request open until
                    // released, for at most 5 seconds.
                    devices[n].AddHandler("/cgi-bin/healthcheck", r => { entered[n].Set(); release[n].Wait(5000); return DeviceReply.Text(""); });
                }
                var recorders = new[] { new TestRecorder(721, device1), new TestRecorder(722, device2) };
                ErrorEventManager.Instance.NetworkErrorOccurred += onError;
                try
                {
                    HealthCheckManager.Instance.PrepareHealthCheck(new Collection<IEquipment>(recorders.Cast<IEquipment>().ToList()));
                    HealthCheckManager.Instance.StartHealthCheck();
                    // Both checks are now blocked inside their requests.
                    Assert.True(entered[0].Wait(5000) && entered[1].Wait(5000));

                    // StopHealthCheck runs on its own thread so the test can see it still blocked
                    // after 300 ms. Releasing only device 2 is not enough; it returns only once
                    // device 1's request also ends.
                    var stop = new Thread(HealthCheckManager.Instance.StopHealthCheck);
                    stop.Start();
                    Assert.False(stop.Join(300));
                    release[1].Set();
                    Assert.False(stop.Join(300));
                    release[0].Set();
                    Assert.True(stop.Join(5000));
                }
                finally
                {
                    // Releases again in case an assertion failed above, so no handler is left
                    // waiting and the second StopHealthCheck returns.
                    release[0].Set();
                    release[1].Set();
                    HealthCheckManager.Instance.StopHealthCheck();
                    ErrorEventManager.Instance.NetworkErrorOccurred -= onError;
                }
                // The stop left ThreadFlag cleared. The interrupted checks record no result (NONE)
                // and raise no event.
                Assert.False(HealthCheckManager.Instance.ThreadFlag);
                Assert.All(recorders, r => Assert.Equal(HealthCheckStatus.NONE, r.HealthCheckResult));
                Assert.Empty(events);
                // Each device saw exactly one request, so stopping did not trigger a retry.
                Assert.Equal(new[] { 1, 1 }, new[] { device1.Count("/cgi-bin/healthcheck"), device2.Count("/cgi-bin/healthcheck") });
            }
        }

        [Theory]
        [InlineData("WJ-NX400", "wrong", false, HealthCheckStatus.NET_ERR)]
        [InlineData("WV-S1136", "wrong", false, HealthCheckStatus.SUCCESS)]
        [InlineData("WV-S1136", "password", true, HealthCheckStatus.HTTPS_CONNECTION_REFUSED)]
        [InlineData("expired", "password", true, HealthCheckStatus.CERTIFICATE_ERR_EXPIRED_DATE)]
        public void ExecuteHealthCheck_MapsTheReplyOrTheFailure(string device, string password, bool ssl, HealthCheckStatus expected)
        {
            // For the certificate case the device's port is the one-shot TLS listener. Otherwise a
            // normal server is used, with a recorder identity only for the recorder case.
            using (DeviceServer server = device == "expired"
                ? new DeviceServer(new DeviceIdentity(), ServeTlsOnce(new X509Certificate2(Convert.FromBase64String(ExpiredCertificate), "x")))
                : TestDevices.Start(device == "WJ-NX400" ? RecorderIdentity() : new DeviceIdentity()))
            {
                // The cases map as follows: a recorder with a wrong password gives NET_ERR; a
                // camera with a wrong password still gives SUCCESS; SSL against the plain HTTP
                // server gives HTTPS_CONNECTION_REFUSED; SSL against the listener's certificate
                // gives CERTIFICATE_ERR_EXPIRED_DATE.
                IndependEquipment equipment = device == "WJ-NX400"
                    ? (IndependEquipment)new TestRecorder(731, server, password, ssl)
                    : new TestCamera(732, server, "WV-S1136", password, ssl);
                var healthCheck = (IHealthCheck)equipment.QueryCommand("HealthCheck", null).Command;

                // A single check run directly through the command, without HealthCheckManager's
                // threads.
                Assert.Equal(expected, healthCheck.ExecuteHealthCheck(1, new Dictionary<string, object>()));
            }
        }

        /// <summary>A TLS endpoint on a free port that shows the certificate to one client.</summary>
        private static int ServeTlsOnce(X509Certificate2 certificate)
        {
            // Port 0 lets the OS choose a free loopback port. It is read back from LocalEndpoint
            // after Start.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Serves one client on a pool thread. The handshake throws when the client rejects the
            // certificate, and that is swallowed.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var tls = new SslStream(client.GetStream()))
                    {
                        tls.AuthenticateAsServer(certificate);
                    }
                }
                catch (Exception)
                {
                    // the client refuses the certificate
                }
                finally
                {
                    // The listener is stopped after the first client whatever the outcome, so the
                    // port takes no further connections.
                    listener.Stop();
                }
            });
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }
    }
}
