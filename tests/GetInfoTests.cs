/*
 * Runs GetInfoCgiSender against test device servers from TestDevices and checks the GetInfoData it
 * returns: the result code and parsed fields for each hardware type, relaying through a recorder
 * to an attached camera, the browser, capability and cal-server variants, HTTP and parse failures,
 * the FM server's header-based answers, and POS. The last two tests check the CatalogInfoCommon
 * and CameraInfoCommon lookups by catalog name and version, including the fallback to an entry
 * that has no version. Each test starts its own servers in using blocks, so they are disposed when
 * the test ends.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ASM970.control.GUI.FMPanel.FaceMatching;
using ASM970.control.GUI.FMPanel.FaceMatching.Utilitys;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    public class GetInfoTests
    {
        /// <summary>
        /// Shared device identity. FUNCTION1 is ON and FUNCTION2 is OFF, so the tests can check
        /// that only enabled functions reach FunctionKeys. BROWSER and Maxfps feed the Browser and
        /// MaxFps fields.
        /// </summary>
        private static DeviceIdentity Identity()
        {
            return new DeviceIdentity
            {
                Mac = "00-80-45-AB-CD-EF",
                Name = "WV-X1551",
                Version = "V1.5",
                Info = new Dictionary<string, string> { { "FUNCTION1", "ON" }, { "FUNCTION2", "OFF" }, { "BROWSER", "2" }, { "Maxfps", "30" } }
            };
        }

        [Theory]
        [InlineData(EquipmentHardwareType.Recorder)]
        [InlineData(EquipmentHardwareType.Encoder)]
        [InlineData(EquipmentHardwareType.Camera)]
        [InlineData(EquipmentHardwareType.Decoder)]
        [InlineData(EquipmentHardwareType.NetworkMic)]
        public void SendGetInfoCgi_ReadsEachKindOfDevice(EquipmentHardwareType type)
        {
            // A fresh server per theory case, so each hardware type sees the same unmodified
            // identity.
            using (DeviceServer device = TestDevices.Start(Identity()))
            {
                GetInfoData data = GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(device), type);
                Assert.Equal(CatalogInfoCallCgiResult.Success, data.Result);
                Assert.Equal("00-80-45-AB-CD-EF", data.Item.MacAddress);
                Assert.Equal("WV-X1551", data.Item.Name);
                // The identity's "V1.5" is expected back as "1.50" when the device is queried
                // directly. The relayed query in the next test expects "1.5".
                Assert.Equal("1.50", data.Item.Version);
                // Only the key whose value is ON is kept, so FUNCTION2 with OFF is absent.
                Assert.Equal(new[] { "FUNCTION1" }, data.Item.FunctionKeys);
                Assert.Equal(2, data.Item.Browser);
                Assert.Equal(30, data.Item.MaxFps);
            }
        }

        [Fact]
        public void GetInfo_OfACameraBehindTheRecorder_LogsOnRelaysAndLogsOff()
        {
            using (DeviceServer camera = TestDevices.Start(Identity()))
            using (DeviceServer recorder = TestDevices.Start(new DeviceIdentity { Name = "WJ-NX400" }))
            {
                // Registers the camera server as channel 2 of the recorder, so a getinfo for
                // channel 2 sent to the recorder is answered with the camera's identity.
                recorder.AttachCamera(2, camera);
                GetInfoData data = GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(recorder), EquipmentHardwareType.Camera, 2);
                // A relayed answer is reported as Check rather than Success, while the fields
                // still come from the camera.
                Assert.Equal(CatalogInfoCallCgiResult.Check, data.Result);
                Assert.Equal("WV-X1551", data.Item.Name);
                Assert.Equal("1.5", data.Item.Version);
                // No UID is left on the recorder, so the sender logged on for the relay and logged
                // off again afterwards.
                Assert.Empty(recorder.State.LogOnUids);
                // Exactly one getinfo reached the camera, so the relay does not retry or query
                // twice.
                Assert.Equal(1, camera.Count("/cgi-bin/getinfo"));

                // Channel 3 has no attached camera, so the recorder relay yields NotFound.
                Assert.Equal(CatalogInfoCallCgiResult.NotFound,
                    GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(recorder), EquipmentHardwareType.Camera, 3).Result);

                // Replaces the camera's reply with one that repeats NAME. The relayed query still
                // gives Check, so a duplicate key does not fail the parse.
                camera.AddHandler("/cgi-bin/getinfo", r => DeviceReply.Text("MAC=00-80-45-AB-CD-EF\r\nNAME=WV-X1551\r\nVERSION=1.5\r\nNAME=WV-X1551\r\n"));
                Assert.Equal(CatalogInfoCallCgiResult.Check,
                    GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(recorder), EquipmentHardwareType.Camera, 2).Result);
            }
        }

        [Fact]
        public void GetInfo_ForBrowserCapabilityAndCalServer()
        {
            using (DeviceServer device = TestDevices.Start(Identity()))
            {
                HttpConnection conn = TestDevices.Connect(device);
                // BROWSER=2 in the identity comes back as Browser 2 when the type string is
                // "Camera".
                Assert.Equal(2, GetInfoCgiSender.Instance.SendGetInfoCgiForBrowser(conn, "Camera").Item.Browser);
                // The same device asked as "Recorder" yields OtherError instead of an item.
                Assert.Equal(CatalogInfoCallCgiResult.OtherError, GetInfoCgiSender.Instance.SendGetInfoCgiForBrowser(conn, "Recorder").Result);
                Assert.Equal("WV-X1551", GetInfoCgiSender.Instance.SendGetInfoCgiForCapability(conn).Item.Name);
                Assert.Equal(CatalogInfoCallCgiResult.Success, GetInfoCgiSender.Instance.GetCalServerInfo(conn).Result);
                // None of the four calls above touched the hs_security CGI.
                Assert.Equal(0, device.Count("/cgi-bin/hs_security"));
            }
        }

        [Theory]
        [InlineData(401, "", CatalogInfoCallCgiResult.AuthorityAccountMismatch)]
        [InlineData(403, "", CatalogInfoCallCgiResult.Forbidden)]
        [InlineData(404, "", CatalogInfoCallCgiResult.Unknown404Error)]
        [InlineData(200, "MAC=00-80-45\r\nNAME=X\r\nVERSION=1.00\r\n", CatalogInfoCallCgiResult.NgInvalidResponse)]
        [InlineData(200, "MAC=00-80-45-AB-CD-EF\r\nVERSION=1.00\r\n", CatalogInfoCallCgiResult.NgInvalidResponse)]
        [InlineData(0, "", CatalogInfoCallCgiResult.OtherError)]
        public void GetInfo_ErrorPaths(int status, string body, CatalogInfoCallCgiResult expected)
        {
            using (DeviceServer camera = TestDevices.Start(Identity()))
            {
                // The 401 case comes from a wrong password on the connection, not from a handler.
                // Every other case keeps valid credentials.
                string password = status == 401 ? "wrong" : "password";
                // Status 0 stands for an unreachable device: the server is stopped before the
                // request, and the expected result is OtherError.
                if (status == 0)
                {
                    camera.Stop();
                }
                else if (status != 401)
                {
                    // For 403, 404 and the 200 cases, the handler returns the given body with that
                    // status. The first 200 body has a MAC of only three groups and the second
                    // lacks NAME; both must give NgInvalidResponse.
                    camera.AddHandler("/cgi-bin/getinfo", r => DeviceReply.Text(body, status));
                }
                GetInfoData data = GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(camera, password), EquipmentHardwareType.Camera);
                Assert.Equal(expected, data.Result);
                // Every failure path returns no item, only the result code.
                Assert.Null(data.Item);
            }
        }

        [Fact]
        public void GetInfo_OfTheFMServer_AnswersThroughItsHeaders()
        {
            // The FM server is started with the key from ConstantManager, so the first request
            // matches and gives OK.
            using (var fm = new FMServer(ConstantManager.Instance.GetAsString("FMServerAuthKey")))
            {
                fm.Start();
                // A plain connection with no user, no password and AuthenticationType.none,
                // because the FM server answers through its headers rather than through HTTP
                // authentication.
                var conn = new HttpConnection("127.0.0.1", fm.Port, null, 0, false, null, null, false, HttpConnection.AuthenticationType.none, false);
                GetInfoData data = GetInfoCgiSender.Instance.SendGetInfoCgi(conn, EquipmentHardwareType.FMServer);
                Assert.Equal(CatalogInfoCallCgiResult.OK, data.Result);
                Assert.Equal("ASF900", data.Item.Name);

                // With a key that no longer matches, the same request is reported as
                // FMduplicatedIP. Turning authentication off then gives FMauthenticationDisabled.
                fm.AuthKey = "another";
                Assert.Equal(CatalogInfoCallCgiResult.FMduplicatedIP, GetInfoCgiSender.Instance.SendGetInfoCgi(conn, EquipmentHardwareType.FMServer).Result);
                fm.AuthenticationEnabled = false;
                Assert.Equal(CatalogInfoCallCgiResult.FMauthenticationDisabled, GetInfoCgiSender.Instance.SendGetInfoCgi(conn, EquipmentHardwareType.FMServer).Result);
                Assert.Equal(1, fm.Accepted);
            }

            int port;
            // Starts a TLS endpoint whose certificate the client does not accept. The returned
            // function tells whether any request was read on it.
            Func<bool> requestRead = TestDevices.StartUntrustedTls(out port);
            var header = new InterfaceHeader();
            // PostJson fills the InterfaceHeader instead of throwing. The certification error
            // constant must land in XErrorCode[0], and the request body must never have been read.
            new JsonUtil().PostJson("https://127.0.0.1:" + port + "/ifurl/paraminfo", "{}", header, false);
            Assert.Equal(FaceMatchingConst.REG_FACE_CERTIFICATION_ERROS, header.XErrorCode[0]);
            Assert.False(requestRead());
        }

        [Fact]
        public void GetInfo_OfPos_AsksTheServerThroughThePlugin()
        {
            using (DeviceServer server = TestDevices.Start(new DeviceIdentity { Mac = "00-80-45-00-00-09", Name = "POS-TDB1", Version = "1.00" }))
            {
                GetInfoData data = GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(server), EquipmentHardwareType.POS);
                // POS success is reported as Ok, a different member from the Success used by the
                // other device types.
                Assert.Equal(CatalogInfoCallCgiResult.Ok, data.Result);
                Assert.Equal("POS-TDB1", data.Item.Name);
                // A wrong password gives AuthorityAccountMismatch. After the server is stopped,
                // the same call gives OtherError and no item.
                Assert.Equal(CatalogInfoCallCgiResult.AuthorityAccountMismatch,
                    GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(server, "wrong"), EquipmentHardwareType.POS).Result);

                server.Stop();
                data = GetInfoCgiSender.Instance.SendGetInfoCgi(TestDevices.Connect(server), EquipmentHardwareType.POS);
                Assert.Equal(CatalogInfoCallCgiResult.OtherError, data.Result);
                Assert.Null(data.Item);
            }
        }

        [Fact]
        public void CatalogInfoCommon_ReadsTheTypeAndFallsBackToItsDefault()
        {
            // Lookups by catalog name and version for a catalog entry that has an exact version
            // match.
            Assert.Equal(new Collection<CompressType> { CompressType.MJPEG, CompressType.H264, CompressType.H265 },
                CatalogInfoCommon.GetCompressTypes("WV-S1136", "2.10"));
            Assert.Equal(CompressType.H264, CatalogInfoCommon.GetDefaultCompressType("WV-S1136", "2.10"));
            Assert.Equal(new Collection<float> { 5f, 15f, 30f }, CatalogInfoCommon.GetFrameRates("WV-S1136", "2.10"));
            Assert.Equal(ResolutionType.FullHD, CatalogInfoCommon.GetDefaultResolutionType("WV-S1136", "2.10"));
            Assert.Equal(StreamType.VIEWER, CatalogInfoCommon.GetDefaultStreamType("WV-S1136", "2.10"));
            Assert.Equal(2, CatalogInfoCommon.GetInternetModeTypes("WV-S1136", "2.10").Count);

            // WV-X1551: version 1.00 has its own entry; other versions use the entry without a version.
            Assert.Equal(CompressType.H264, CatalogInfoCommon.GetDefaultCompressType("WV-X1551", "1.00"));
            // Version 9.99 has no entry of its own, so it falls back to the versionless entry and
            // gets H265 and PanTilt. Version 1.00 gets H264, None and an empty stream type list
            // from its own entry.
            Assert.Equal(CompressType.H265, CatalogInfoCommon.GetDefaultCompressType("WV-X1551", "9.99"));
            Assert.Equal(PanTiltType.PanTilt, CatalogInfoCommon.GetDefaultPanTiltType("WV-X1551", "9.99"));
            Assert.Equal(PanTiltType.None, CatalogInfoCommon.GetDefaultPanTiltType("WV-X1551", "1.00"));
            Assert.Empty(CatalogInfoCommon.GetStreamTypes("WV-X1551", "1.00"));
        }

        [Theory]
        [InlineData("WV-S1136", "2.10", 2)]
        [InlineData("WV-X1551", "9.99", 3)]
        [InlineData("WV-X1551", "1.00", 2)]
        public void CameraInfoCommon_MaxStreamCount(string catalogName, string version, int expected)
        {
            // The catalog name is passed for all three name arguments. The expected counts follow
            // the same entries as above: 3 for the versionless fallback and 2 for the others.
            Assert.Equal(expected, CameraInfoCommon.GetMaxStreamCount(catalogName, catalogName, catalogName, version));
        }
    }
}
