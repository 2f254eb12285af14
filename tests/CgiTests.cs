using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>Stand-in devices and connections to them (used by every test class).</summary>
    internal static class TestDevices
    {
        /// <summary>
        /// Builds and starts a device from the identity; the tests wrap the result in using, so the
        /// device is disposed at the end of each test.
        /// </summary>
        public static DeviceServer Start(DeviceIdentity identity)
        {
            var device = new DeviceServer(identity);
            device.Start();
            return device;
        }

        /// <summary>
        /// Copies the text one character at a time into a new SecureString; an empty text gives an
        /// empty SecureString.
        /// </summary>
        public static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }

        public static HttpConnection Connect(DeviceServer device, string password = "password",
            HttpConnection.AuthenticationType authentication = HttpConnection.AuthenticationType.basic, bool ssl = false)
        {
            // Each call builds a new connection to the device's port, so a test passing "wrong"
            // gets its own refused connection and the other connections keep working.
            return new HttpConnection("127.0.0.1", device.Port, null, 0, false, "admin", Secure(password), ssl, authentication, false);
        }

        /// <summary>
        /// A TLS listener on 127.0.0.1 for one connection, with a device certificate (valid dates, name 127.0.0.1) that no
        /// trusted root has issued. The function returned waits for the connection to end and tells whether a request came.
        /// </summary>
        public static Func<bool> StartUntrustedTls(out int port)
        {
            // The certificate file is read from Data next to the test binaries and opened with an
            // empty password.
            var certificate = new X509Certificate2(File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "device.pfx")), "");
            // Port 0 lets the system choose a free port, which is read back before the thread
            // starts so the caller knows where to connect.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Written on the device thread and read only after Join in the returned function, so
            // the read sees the thread's write.
            bool requestRead = false;
            var device = new Thread(() =>
            {
                try
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (var tls = new SslStream(client.GetStream()))
                    {
                        // If the client refuses the certificate, the handshake ends here and the
                        // read below never runs, so requestRead stays false.
                        tls.AuthenticateAsServer(certificate);
                        // Any byte received after the handshake counts as a request; a single read
                        // of up to 4096 bytes is enough.
                        requestRead = tls.Read(new byte[4096], 0, 4096) > 0;
                        // Sends 204 with Connection: close, so a client that did get this far is
                        // not left waiting for a body.
                        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 204 No Content\r\nConnection: close\r\n\r\n");
                        tls.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                }
            });
            device.Start();
            // The caller calls this after its own request attempt; it waits for the device thread,
            // stops the listener and reports the flag.
            return () =>
            {
                // Waits at most 10 seconds, so a thread still blocked does not hang the test run.
                device.Join(10000);
                listener.Stop();
                return requestRead;
            };
        }

        public static string LogOn(HttpConnection recorder)
        {
            // Fails the test at once if the login is refused, so callers can count on the returned
            // RecUID being valid on this recorder.
            var logOn = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(recorder, "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
            Assert.Equal(LogOnResult.Ok, logOn.LoginResult);
            return logOn.RecUID;
        }
    }

    public class CgiTests
    {
        private static readonly DeviceIdentity CameraIdentity = new DeviceIdentity
        {
            Capability = new Dictionary<string, string> { { "sH264", "1" }, { "sMaxStream", "4" } },
            RecCapability = new Dictionary<string, string> { { "sSdRec", "1" } }
        };

        private static DeviceIdentity RecorderIdentity()
        {
            // Gives a new identity on each call, with two channels; the connection-status test
            // expects exactly two entries in CamConnectChannel.
            return new DeviceIdentity { Name = "WJ-NX400", Channels = 2 };
        }

        [Fact]
        public void ControlCgiSender_SendsNothing_WithoutUid()
        {
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
                int error;
                // The call is made with no UID, and the assertion below requires that the device
                // received no request at all.
                ControlCgiSender.Instance.PostEquipmentCgi("127.0.0.1", recorder.Port, "admin", TestDevices.Secure("password"), false, null, 0,
                    HealthCheckStatus.SUCCESS, "Alarm_Cgi", "", null, false, HttpConnection.AuthenticationType.basic, out error);
                Assert.Empty(recorder.Received);
            }
        }

        [Fact]
        public void CapabilityCgiSenders_ReadTheCamera_DirectlyAndThroughTheRecorder()
        {
            using (DeviceServer camera = TestDevices.Start(CameraIdentity))
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
                // Channel 1 of the recorder relays to the camera; the SendForTransfer calls below
                // use that channel number.
                recorder.AttachCamera(1, camera);
                CapabilityInfoItem direct = CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera));
                CapabilityInfoItem relayed = CapabilityCgiSender.Instance.SendForTransfer(TestDevices.Connect(recorder), 1);
                RecCapabilityInfoItem recDirect = RecCapabilityCgiSender.Instance.Send(TestDevices.Connect(camera));
                RecCapabilityInfoItem recRelayed = RecCapabilityCgiSender.Instance.SendForTransfer(TestDevices.Connect(recorder), 1);

                foreach (CapabilityInfoItem item in new[] { direct, relayed })
                {
                    Assert.Equal(CapabilityCgiResult.Success, item.Result);
                    Assert.Equal("4", item.ConvertedData["sMaxStream"]);
                }
                foreach (RecCapabilityInfoItem item in new[] { recDirect, recRelayed })
                {
                    Assert.Equal(RecCapabilityCgiResult.Success, item.Result);
                    Assert.Equal("1", item.ConvertedData["sSdRec"]);
                }
                // After the two relayed reads, the recorder must hold no log-on UID and must have
                // had logout called twice, once for each SendForTransfer.
                Assert.Empty(recorder.State.LogOnUids);
                Assert.Equal(2, recorder.Count("/cgi-bin/logout"));
            }
        }

        [Fact]
        public void CapabilityCgiSender_DeviceDownOrCredentialsRefused()
        {
            // Created without using, because it is stopped partway through to test the no-answer
            // case; with Digest on, the digest connections below authenticate.
            var camera = new DeviceServer(new DeviceIdentity { Digest = true, Capability = { { "sH264", "1" } } });
            camera.Start();
            Assert.Equal(CapabilityCgiResult.Success,
                CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera, authentication: HttpConnection.AuthenticationType.digest)).Result);
            Assert.Equal(CapabilityCgiResult.Failure,
                CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera, "wrong", HttpConnection.AuthenticationType.digest)).Result);
            camera.Stop();
            // Nothing listens on the port after Stop, so the sender reports NoCommunicate rather
            // than Failure.
            Assert.Equal(CapabilityCgiResult.NoCommunicate, CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera)).Result);
        }

        [Fact]
        public void RecorderConnectionStatusAndSecureInfo()
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
                recorder.AttachCamera(1, camera);
                HttpConnection conn = TestDevices.Connect(recorder);
                string uid = TestDevices.LogOn(conn);

                RecorderConnectionStatusData status = RecorderConnectionStatusCgiSender.Instance.Send(conn);
                // One UID is in use because of the single LogOn above; channel 1 shows as
                // connected because of the attached camera, and channel 2 does not.
                Assert.Equal(4, status.MaxUid);
                Assert.Equal(1, status.UsedUid);
                Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 2, 0 } }, status.CamConnectChannel);

                GetSecureInfoData secure = GetSecureInfoCgiSender.Instance.GetSecureInfo(conn, uid);
                Assert.Equal(CatalogInfoCallCgiResult.Success, secure.Result);
                Assert.Equal(443, secure.Item.SecHttpsPort);
                Assert.Equal(16, secure.Item.TotalLicenses);
                Assert.Equal(new List<int> { 1, 0, 0, 0 }, secure.Item.HttpsStatusList);
                Assert.Equal(new List<int> { 0, 1, 0, 0 }, secure.Item.EncStatusList);

                // An unknown UID, a wrong password and a stopped recorder each map to a different
                // result, checked in that order.
                Assert.Equal(CatalogInfoCallCgiResult.NgUnknownError, GetSecureInfoCgiSender.Instance.GetSecureInfo(conn, "bad").Result);
                Assert.Equal(CatalogInfoCallCgiResult.AuthorityAccountMismatch,
                    GetSecureInfoCgiSender.Instance.GetSecureInfo(TestDevices.Connect(recorder, "wrong"), uid).Result);
                recorder.Stop();
                Assert.Equal(CatalogInfoCallCgiResult.ServerTimeout, GetSecureInfoCgiSender.Instance.GetSecureInfo(conn, uid).Result);
            }
        }

        [Fact]
        public void CameraStreamSenders_ChangeTheCameraSettings()
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            {
                var auth = HttpConnection.AuthenticationType.basic;
                SecureString pw = TestDevices.Secure("password");
                // Wrapped in a function so that the same four calls can be sent again after the
                // camera is stopped.
                Func<bool[]> sendAll = () => new[]
                {
                    CameraAutoStartCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.CompressType_H264,
                        StreamType.StreamTypeVideoStream2, null, 0, false, false, auth),
                    CameraChangeJpegModeCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, null, 0, false, 7, 3, false, auth),
                    CameraChangeStreamModeCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.CompressType_MPEG4,
                        StreamType.StreamTypeVideoStream1, null, 0, false, 1, 2048, 1920, "FQ", 15, false, auth),
                    CameraInternetModeSetCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.H265,
                        StreamType.STREAM_TYPE_3, null, 0, false, false, auth)
                };
                Assert.Equal(new[] { true, true, true, true }, sendAll());

                Assert.True(camera.State.AutoStart["h264/2"]);
                // The quality argument 7 is stored as the string "7" under the stream number 3
                // given in the call.
                Assert.Equal("7", camera.State.JpegQuality[3]);
                StreamMode mode = camera.State.StreamModes["mpeg4/1"];
                // The five stream-mode fields are compared as one array, so a failure shows all of
                // them; the frame rate is stored as the string "15".
                Assert.Equal(new object[] { 1, 2048, 1920, "FQ", "15" }, new object[] { mode.Priority, mode.Bandwidth, mode.Resolution, mode.Quality, mode.FrameRate });
                Assert.True(camera.State.InternetMode["h264/2"]);

                // With the wrong password the sender returns false, and the check below confirms
                // the device wrote no setting.
                Assert.False(CameraAutoStartCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", TestDevices.Secure("wrong"),
                    CompressType.CompressType_MPEG4, StreamType.StreamTypeVideoStream1, null, 0, false, false, auth));
                Assert.False(camera.State.AutoStart.ContainsKey("mpeg4/1"));

                camera.Stop();
                // Once the camera is stopped, every sender reports false.
                Assert.Equal(new[] { false, false, false, false }, sendAll());
            }
        }

        [Fact]
        public void Https_CertificateOfAnUntrustedIssuer_IsRefusedBeforeTheRequest()
        {
            int port;
            Func<bool> requestRead = TestDevices.StartUntrustedTls(out port);
            var conn = new HttpConnection("127.0.0.1", port, null, 0, false, "admin", TestDevices.Secure("password"), true,
                HttpConnection.AuthenticationType.basic, false);

            // The refusal surfaces as a WebException whose Data["errcode"] carries the SSL
            // certificate error code.
            var ex = Assert.Throws<WebException>(() => CgiSender.Instance.CallCgi(conn, "Recorder_HealthCheck_Cgi", CgiSender.GetRandomValue));
            Assert.Equal((int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate, ex.Data["errcode"]);
            // False means no request bytes reached the listener: the connection was dropped during
            // the handshake.
            Assert.False(requestRead());
        }

        [Theory]
        [InlineData(200, "sH264=1\r\nsAudio\r\n", CapabilityCgiResult.Success, RecCapabilityCgiResult.CapabilityFaild)]
        [InlineData(200, "sH264=1=2\r\n", CapabilityCgiResult.CapabilityFaild, RecCapabilityCgiResult.CapabilityFaild)]
        [InlineData(200, "<html><script>var a=1;</script></html>", CapabilityCgiResult.CapabilityFaild, RecCapabilityCgiResult.CapabilityFaild)]
        [InlineData(403, "Forbidden", CapabilityCgiResult.Failure, RecCapabilityCgiResult.Failure)]
        [InlineData(404, "", CapabilityCgiResult.Failure, RecCapabilityCgiResult.Failure)]
        public void CapabilityAnalyzers_Rules(int status, string body, CapabilityCgiResult expected, RecCapabilityCgiResult recExpected)
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            {
                camera.AddHandler("/cgi-bin/get_capability", r => DeviceReply.Text(body, status));
                camera.AddHandler("/cgi-bin/get_rec_capability", r => DeviceReply.Text(body, status));
                CapabilityInfoItem item = CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera));
                Assert.Equal(expected, item.Result);
                Assert.Equal(recExpected, RecCapabilityCgiSender.Instance.Send(TestDevices.Connect(camera)).Result);
                if (expected == CapabilityCgiResult.Success)
                {
                    // A key given without '=' is stored with an empty value.
                    Assert.Equal("", item.ConvertedData["sAudio"]);
                }
            }
        }

        [Theory]
        [InlineData("Recorder_HealthCheck_Cgi", 204, HealthCheckStatus.SUCCESS)]
        [InlineData("Recorder_HealthCheck_Cgi", 500, HealthCheckStatus.NET_ERR)]
        [InlineData("Camera_HealthCheck_Cgi", 500, HealthCheckStatus.SUCCESS)]
        [InlineData("Encoder_HealthCheck_Cgi", 401, HealthCheckStatus.SUCCESS)]
        public void HealthCheckAnalyzers_Rules(string cgiId, int status, HealthCheckStatus expected)
        {
            using (DeviceServer device = TestDevices.Start(new DeviceIdentity()))
            {
                // Every CGI id in the rows is served from this one path here, so only the status
                // code differs between rows.
                device.AddHandler("/cgi-bin/healthcheck", r => DeviceReply.Code(status));
                Assert.Equal(expected, (HealthCheckStatus)CgiSender.Instance.CallCgi(TestDevices.Connect(device), cgiId, CgiSender.GetRandomValue));
            }
        }

        [Fact]
        public void HsSecurity_StartGivesCryptModeAndUid_LogoutReleasesIt()
        {
            using (DeviceServer recorder = TestDevices.Start(new DeviceIdentity { CryptMode = true }))
            {
                HttpConnection conn = TestDevices.Connect(recorder);
                object data = CgiSender.Instance.CallCgi(conn, "HsSecurity_Start_Cgi", CgiSender.GetRandomValue);
                // Reads properties by name through reflection; if a property is missing,
                // GetProperty returns null and the call throws, which fails the test.
                Func<string, object> get = name => data.GetType().GetProperty(name).GetValue(data);
                Assert.True((bool)get("CryptMode"));
                Assert.Contains((string)get("RecUID"), recorder.State.LogOnUids);
                // Logging out with the UID that was issued must leave the recorder with no log-on
                // UID.
                CgiSender.Instance.CallCgi(conn, "HsSecurity_Logout_Cgi", (string)get("RecUID"), CgiSender.GetRandomValue);
                Assert.Empty(recorder.State.LogOnUids);
            }
        }

        [Theory]
        [InlineData(200, "done", false, PresetEntryResult.Ok)]
        [InlineData(200, "", false, PresetEntryResult.NG)]
        [InlineData(401, "", true, PresetEntryResult.AuthenticationErr)]
        [InlineData(401, "", false, PresetEntryResult.UserAttestationError)]
        [InlineData(404, "x", false, PresetEntryResult.NG)]
        public void PresetEntryAnalyzer_Rules(int status, string body, bool authErr, PresetEntryResult expected)
        {
            // The analyzer is called directly, without a device; its result comes back as object
            // and is cast to read the Result field.
            Assert.Equal(expected, ((PresetEntryInfoCommon)new PresetEntryRetAnalyzer().Analyze(body, (HttpStatusCode)status, authErr)).Result);
        }
    }
}
