using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>Stand-in devices and connections to them (also used by GetInfoTests).</summary>
    internal static class TestDevices
    {
        public static DeviceServer Start(DeviceIdentity identity)
        {
            var device = new DeviceServer(identity);
            device.Start();
            return device;
        }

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
            return new HttpConnection("127.0.0.1", device.Port, null, 0, false, "admin", Secure(password), ssl, authentication, false);
        }

        public static string LogOn(HttpConnection recorder)
        {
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
            return new DeviceIdentity { Kind = DeviceKind.Recorder, Name = "WJ-NX400", Channels = 2 };
        }

        [Fact]
        public void ControlCgiSender_ResetsAlarmAndError_RaisesManualAlarm()
        {
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
                string uid = TestDevices.LogOn(TestDevices.Connect(recorder));
                recorder.State.ErrorActive = true;
                int error;
                ControlCgiSender.Instance.PostEquipmentCgi("127.0.0.1", recorder.Port, "admin", TestDevices.Secure("password"), false, null, 0,
                    HealthCheckStatus.SUCCESS, "ManualAlarm_Cgi", new[] { "2" }, false, HttpConnection.AuthenticationType.basic, out error);
                Assert.True(recorder.State.AlarmActive);
                Assert.Equal(new[] { 2 }, recorder.State.ManualAlarms);

                foreach (string cgiId in new[] { "Alarm_Cgi", "ErrorReset_Cgi" })
                {
                    ControlCgiSender.Instance.PostEquipmentCgi("127.0.0.1", recorder.Port, "admin", TestDevices.Secure("password"), false, null, 0,
                        HealthCheckStatus.SUCCESS, cgiId, uid, null, false, HttpConnection.AuthenticationType.basic, out error);
                    Assert.Equal(0, error);
                }
                Assert.False(recorder.State.AlarmActive);
                Assert.False(recorder.State.ErrorActive);
            }
        }

        [Theory]
        [InlineData("", HealthCheckStatus.SUCCESS)]
        [InlineData("uid", HealthCheckStatus.NET_ERR)]
        public void ControlCgiSender_SendsNothing_WithoutUidOrToADeviceKnownDown(string uid, HealthCheckStatus health)
        {
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
                int error;
                ControlCgiSender.Instance.PostEquipmentCgi("127.0.0.1", recorder.Port, "admin", TestDevices.Secure("password"), false, null, 0,
                    health, "Alarm_Cgi", uid, null, false, HttpConnection.AuthenticationType.basic, out error);
                Assert.Null(ControlCgiSender.Instance.PostEquipmentCgiRet("127.0.0.1", recorder.Port, "admin", TestDevices.Secure("password"),
                    false, null, 0, HealthCheckStatus.NetworkError, "Set_Data_Cgi", HttpConnection.AuthenticationType.basic));
                Assert.Empty(recorder.Received);
            }
        }

        [Fact]
        public void ControlCgiSender_ReportsHttpsConnectionError()
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            {
                int error;
                object result = ControlCgiSender.Instance.PostEquipmentCgiRet("127.0.0.1", camera.Port, "admin", TestDevices.Secure("password"),
                    false, null, 0, HealthCheckStatus.SUCCESS, "SD_Recording_Cgi", new[] { "1" }, true, HttpConnection.AuthenticationType.basic, out error);
                Assert.Null(result);
                Assert.Equal(4, error);
                Assert.Equal("0", camera.State.SdRecording);
            }
        }

        [Fact]
        public void ControlCgiSender_SetsSdRecordingAndPrivacy_ReadsCameraSettings()
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            {
                int error;
                foreach (string cgiId in new[] { "SD_Recording_Cgi", "Privacy_Mode_2_Cgi_Camera" })
                {
                    ControlCgiSender.Instance.PostEquipmentCgiRet("127.0.0.1", camera.Port, "admin", TestDevices.Secure("password"), false, null, 0,
                        HealthCheckStatus.SUCCESS, cgiId, new[] { "1" }, false, HttpConnection.AuthenticationType.basic, out error);
                }
                Assert.Equal("1", camera.State.SdRecording);
                Assert.Equal("1", camera.State.PrivacyMode);
                Assert.Equal(2, camera.State.PrivacyModeType);

                var settings = (Dictionary<string, string>)ControlCgiSender.Instance.PostEquipmentCgiRet("127.0.0.1", camera.Port, "admin",
                    TestDevices.Secure("password"), false, null, 0, HealthCheckStatus.SUCCESS, "Set_Data_Cgi", false,
                    HttpConnection.AuthenticationType.basic, out error);
                Assert.Equal("540", settings["TIMEZONE"]);
                Assert.Equal("Tokyo Standard Time", settings["PCTIMEZONEID"]);
                Assert.Equal("Entrance", settings["CAMERA_TITLE"]);
                Assert.Equal("200", settings["STATUSCODE"]);
            }
        }

        [Fact]
        public void CapabilityCgiSenders_ReadTheCamera_DirectlyAndThroughTheRecorder()
        {
            using (DeviceServer camera = TestDevices.Start(CameraIdentity))
            using (DeviceServer recorder = TestDevices.Start(RecorderIdentity()))
            {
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
                Assert.Empty(recorder.State.LogOnUids);
                Assert.Equal(2, recorder.Count("/cgi-bin/logout"));
            }
        }

        [Fact]
        public void CapabilityCgiSender_DeviceDownOrCredentialsRefused()
        {
            var camera = new DeviceServer(new DeviceIdentity { Digest = true, Capability = { { "sH264", "1" } } });
            camera.Start();
            Assert.Equal(CapabilityCgiResult.Success,
                CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera, authentication: HttpConnection.AuthenticationType.digest)).Result);
            Assert.Equal(CapabilityCgiResult.Failure,
                CapabilityCgiSender.Instance.Send(TestDevices.Connect(camera, "wrong", HttpConnection.AuthenticationType.digest)).Result);
            camera.Stop();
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
                Assert.Equal(4, status.MaxUid);
                Assert.Equal(1, status.UsedUid);
                Assert.Equal(new Dictionary<int, int> { { 1, 1 }, { 2, 0 } }, status.CamConnectChannel);

                GetSecureInfoData secure = GetSecureInfoCgiSender.Instance.GetSecureInfo(conn, uid);
                Assert.Equal(CatalogInfoCallCgiResult.Success, secure.Result);
                Assert.Equal(443, secure.Item.SecHttpsPort);
                Assert.Equal(16, secure.Item.TotalLicenses);
                Assert.Equal(new List<int> { 1, 0, 0, 0 }, secure.Item.HttpsStatusList);
                Assert.Equal(new List<int> { 0, 1, 0, 0 }, secure.Item.EncStatusList);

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
                Assert.True(CameraAutoStartCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.CompressType_H264,
                    StreamType.StreamTypeVideoStream2, null, 0, false, false, auth));
                Assert.True(CameraChangeJpegModeCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, null, 0, false, 7, 3, false, auth));
                Assert.True(CameraChangeStreamModeCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.CompressType_MPEG4,
                    StreamType.StreamTypeVideoStream1, null, 0, false, 1, 2048, 1920, "FQ", 15, false, auth));
                Assert.True(CameraInternetModeSetCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", pw, CompressType.H265,
                    StreamType.STREAM_TYPE_3, null, 0, false, false, auth));

                Assert.True(camera.State.AutoStart["h264/2"]);
                Assert.Equal("7", camera.State.JpegQuality[3]);
                StreamMode mode = camera.State.StreamModes["mpeg4/1"];
                Assert.Equal(new object[] { 1, 2048, 1920, "FQ", "15" }, new object[] { mode.Priority, mode.Bandwidth, mode.Resolution, mode.Quality, mode.FrameRate });
                Assert.True(camera.State.InternetMode["h264/2"]);

                Assert.False(CameraAutoStartCgiSender.SendCgi("127.0.0.1", camera.Port, "admin", TestDevices.Secure("wrong"),
                    CompressType.CompressType_MPEG4, StreamType.StreamTypeVideoStream1, null, 0, false, false, auth));
                Assert.False(camera.State.AutoStart.ContainsKey("mpeg4/1"));
            }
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
                device.AddHandler("/cgi-bin/healthcheck", r => DeviceReply.Code(status));
                Assert.Equal(expected, (HealthCheckStatus)CgiSender.Instance.CallCgi(TestDevices.Connect(device), cgiId, CgiSender.GetRandomValue));
            }
        }

        [Fact]
        public void HsSecurity_StartGivesCryptModeAndUid_LogoutReleasesIt()
        {
            using (DeviceServer recorder = TestDevices.Start(new DeviceIdentity { Kind = DeviceKind.Recorder, CryptMode = true }))
            {
                HttpConnection conn = TestDevices.Connect(recorder);
                object data = CgiSender.Instance.CallCgi(conn, "HsSecurity_Start_Cgi", CgiSender.GetRandomValue);
                Func<string, object> get = name => data.GetType().GetProperty(name).GetValue(data);
                Assert.True((bool)get("CryptMode"));
                Assert.Contains((string)get("RecUID"), recorder.State.LogOnUids);
                CgiSender.Instance.CallCgi(conn, "HsSecurity_Logout_Cgi", (string)get("RecUID"), CgiSender.GetRandomValue);
                Assert.Empty(recorder.State.LogOnUids);
            }
        }

        [Theory]
        [InlineData(200, "UID=ab12\r\nATTESTATION=1\r\nKEYCODE=k9\r\n", false, LogOnResult.Ok)]
        [InlineData(200, "ATTESTATION=1\r\n", false, LogOnResult.NG)]
        [InlineData(503, "", false, LogOnResult.NG)]
        public void RecorderLogOnAnalyzer_Rules(int status, string body, bool authErr, LogOnResult expected)
        {
            var info = (RecorderLogOnInfoData)new RecorderLogOnCgiRetAnalyzer().Analyze(body, (HttpStatusCode)status, authErr);
            Assert.Equal(expected, info.LoginResult);
            if (expected == LogOnResult.Ok)
            {
                Assert.Equal(new object[] { "ab12", true, "k9" }, new object[] { info.RecUID, info.AttestationFlg, info.KeyCode });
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
            Assert.Equal(expected, ((PresetEntryInfoCommon)new PresetEntryRetAnalyzer().Analyze(body, (HttpStatusCode)status, authErr)).Result);
        }

        [Fact]
        public void CameraImage_IsAJpegOfTheAskedWidth()
        {
            using (DeviceServer camera = TestDevices.Start(new DeviceIdentity()))
            {
                HttpConnection conn = TestDevices.Connect(camera);
                using (System.Drawing.Bitmap image = CgiSender.Instance.CallDlCgi(conn, "CommonGetImage_Cgi", 1f, 5000, null, "320"))
                {
                    Assert.Equal(320, image.Width);
                    image.Save(new System.IO.MemoryStream(), System.Drawing.Imaging.ImageFormat.Png);
                }
                Assert.Null(CgiSender.Instance.CallDlCgi(TestDevices.Connect(camera, "wrong"), "CommonAICameraGetImage_Cgi", 1f, 5000, null, (string)null));
            }
        }
    }
}
