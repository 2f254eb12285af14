/*
 * Each test builds a TestRecorder or TestCamera with its own equipment id and asks it for a
 * command by name through the Command helper. It runs that command against a device server and
 * asserts on the server's state, the requests it received, or the network error logs held by the
 * shared TestAsdb server. Both device servers are created per test instance and stopped in
 * Dispose, so their state and received requests start fresh in each test. Distinct ids let a test
 * pick its own entries out of the shared ASDB logs.
 */
using System;
using System.Drawing;
using System.Linq;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>
    /// Commands reached as the client reaches them: QueryCommand on a concrete recorder/camera, run
    /// against the stand-in device (and the ASDB stand-in for the network error logs). Equipment ids 500-599.
    /// </summary>
    public class EquipmentTests : IDisposable
    {
        private readonly DeviceServer _recorderDevice = TestDevices.Start(new DeviceIdentity { Name = "WJ-NX400", Version = "3.00" });
        private readonly DeviceServer _cameraDevice = TestDevices.Start(new DeviceIdentity());

        public void Dispose()
        {
            this._recorderDevice.Stop();
            this._cameraDevice.Stop();
        }

        /// <summary>
        /// Fails the test unless the command is found with status OK, then casts the component to
        /// the interface the caller expects.
        /// </summary>
        private static T Command<T>(IndependEquipment equipment, string name)
        {
            CommandInfo info = equipment.QueryCommand(name, null);
            Assert.Equal(CommandStatus.OK, info.CommandStatus);
            return (T)info.Command;
        }

        [Fact]
        public void Recorder_ManualAlarmThenAlarmResetAndErrorReset_ChangeTheRecorder()
        {
            var recorder = new TestRecorder(501, this._recorderDevice);
            Assert.Equal(LogOnResult.Ok, recorder.RecorderLogOn(LogOnCondition.Force));
            // Raised directly on the device so that ErrorReset has an active error to clear.
            this._recorderDevice.State.ErrorActive = true;

            Command<IManualAlarm>(recorder, "ManualAlarm").Send(3);
            Assert.True(this._recorderDevice.State.AlarmActive);
            // Send(3) raises the alarm and records 3 as the only manual alarm.
            Assert.Equal(new[] { 3 }, this._recorderDevice.State.ManualAlarms);

            Command<IReset>(recorder, "AlarmReset").Reset();
            Command<IReset>(recorder, "ErrorReset").Reset();
            Assert.False(this._recorderDevice.State.AlarmActive);
            Assert.False(this._recorderDevice.State.ErrorActive);
        }

        [Theory]
        [InlineData("WV-S1136", 1)]
        [InlineData("WV-X1551", 2)]
        public void Camera_PrivacyMode_SendsTheModeItsCatalogSupports(string catalog, int mode)
        {
            var camera = new TestCamera(502, this._cameraDevice, catalog);
            // Both catalogs set privacy mode "1"; they differ only in the mode type recorded, 1
            // and 2.
            Command<ICameraPrivacyMode>(camera, "PrivacyMode").CameraPrivacyMode(1, "1");
            Assert.Equal("1", this._cameraDevice.State.PrivacyMode);
            Assert.Equal(mode, this._cameraDevice.State.PrivacyModeType);
        }

        [Fact]
        public void Camera_SDRecording_TurnsSdRecordingOnAndOff()
        {
            var command = Command<ICameraSDRecording>(new TestCamera(503, this._cameraDevice), "SDRecording");
            command.CameraSDRecording(1, "1");
            Assert.Equal("1", this._cameraDevice.State.SdRecording);
            command.CameraSDRecording(1, "0");
            Assert.Equal("0", this._cameraDevice.State.SdRecording);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Camera_Image_IsA640WideSnapshot(bool privacyGuard)
        {
            var camera = new TestCamera(504, this._cameraDevice);
            using (Bitmap image = Command<ICameraImage>(camera, "CameraImage").GetCameraImage(camera.Connection(), 1, privacyGuard, 0))
            {
                Assert.Equal(640, image.Width);
            }
            // Single also checks that exactly one request reached the camera; its URL contains
            // privacy_guard=1 only when the guard was requested.
            Assert.Equal(privacyGuard, this._cameraDevice.Received.Single().RawUrl.Contains("privacy_guard=1"));
        }

        [Fact]
        public void UnknownCommand_IsUnknownWithoutComponent()
        {
            var camera = new TestCamera(505, this._cameraDevice);
            CommandInfo info = camera.QueryCommand("NoSuchCommand", null);
            // An unknown name gives Unknown with no component, and IsQueryCommand agrees by
            // returning false.
            Assert.Equal(CommandStatus.Unknown, info.CommandStatus);
            Assert.Null(info.Command);
            Assert.False(camera.IsQueryCommand("NoSuchCommand", null));
        }

        [Fact]
        public void ConvertHostNameToIpAddress_KeepsHostAndProxyGivenAsIpAddresses()
        {
            var camera = new TestCamera(512, this._cameraDevice) { Proxy = "127.0.0.2" };
            Assert.True(camera.ConvertHostNameToIpAddress());
            Assert.Equal("127.0.0.1 127.0.0.2", camera.ConvertedHostName + " " + camera.ConvertedProxyName);
        }

        [Fact]
        public void DeviceKnownDown_NoCgiIsSent()
        {
            // NET_ERR marks both devices as down before any command runs.
            var recorder = new TestRecorder(506, this._recorderDevice) { Uid = "0123abcd", HealthCheckResult = HealthCheckStatus.NET_ERR };
            var camera = new TestCamera(507, this._cameraDevice) { HealthCheckResult = HealthCheckStatus.NET_ERR };

            Command<IReset>(recorder, "AlarmReset").Reset();
            Command<IManualAlarm>(recorder, "ManualAlarm").Send(1);
            Command<ICameraPrivacyMode>(camera, "PrivacyMode").CameraPrivacyMode(1, "1");
            Command<ICameraSDRecording>(camera, "SDRecording").CameraSDRecording(1, "1");

            // Neither server receives a request from any of the four commands.
            Assert.Empty(this._recorderDevice.Received);
            Assert.Empty(this._cameraDevice.Received);
        }

        [Fact]
        public void Unauthorized_LeavesTheDeviceAsItWas_AndWritesNoLog()
        {
            var camera = new TestCamera(508, this._cameraDevice, password: "wrong");
            Command<ICameraSDRecording>(camera, "SDRecording").CameraSDRecording(1, "1");
            Assert.Null(Command<ICameraImage>(camera, "CameraImage").GetCameraImage(camera.Connection(), 1, false, 0));

            // The fresh device's SD recording state stays "0" after the refused request, and no
            // network error log exists for id 508.
            Assert.Equal("0", this._cameraDevice.State.SdRecording);
            Assert.DoesNotContain(TestAsdb.Server.NetworkErrorLogs, log => log.EquipmentId == 508);
        }

        [Fact]
        public void HttpsRefused_WritesNetworkErrorLogToAsdb()
        {
            AsdbServer asdb = TestAsdb.Server;
            // The camera's log is expected to carry 5101, the first of the ids given here with
            // 510, while the recorder's log carries 0.
            asdb.SetCameras(510, 5101, 5102);
            var recorder = new TestRecorder(509, this._recorderDevice, ssl: true) { Uid = "0123abcd" };
            var camera = new TestCamera(510, this._cameraDevice, ssl: true);

            Command<IReset>(recorder, "ErrorReset").Reset();
            Command<ICameraPrivacyMode>(camera, "PrivacyMode").CameraPrivacyMode(1, "1");

            AsdbLogEntry recorderLog = asdb.NetworkErrorLogs.Single(log => log.EquipmentId == 509);
            AsdbLogEntry cameraLog = asdb.NetworkErrorLogs.Single(log => log.EquipmentId == 510);
            Assert.Equal("NW_LOG_HTTPS_CONNECTION_REFUSED", recorderLog.MessageId);
            Assert.Equal(0, recorderLog.CameraId);
            Assert.Equal("NW_LOG_HTTPS_CONNECTION_REFUSED", cameraLog.MessageId);
            Assert.Equal(5101, cameraLog.CameraId);
        }

        [Fact]
        public void Swivel_WithoutLicence_DoesNothing_AndPresetEntryIsNG()
        {
            var camera = new TestCamera(511, this._cameraDevice) { MikamiMount = MikamiType.Mikami };
            Assert.True(camera.ConvertHostNameToIpAddress());
            Assert.Equal("127.0.0.1", camera.ConvertedHostName);

            Command<ICameraPanTilt>(camera, "PanTilt").Up(1, 0);
            Command<ICameraZoom>(camera, "Zoom").Tele(1, 0);
            Command<ICameraPresetSet>(camera, "PresetSet").PresetSet(1, 1, 0);
            var entry = (PresetEntryInfoCommon)Command<ICameraPresetEntry>(camera, "PresetEntry").PresetEntry(1, 1, 0, "door");

            Assert.Equal(PresetEntryResult.NG, entry.Result);
            // GetPosition is keyed by the converted host name, so the conversion above must run
            // before this check; null means no position was stored.
            Assert.Null(SwivelControlManager.Instance.GetPosition(camera.ConvertedHostName));
        }
    }
}
