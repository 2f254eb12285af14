/*
 * Tests the RecorderLogList and OperatingWindow commands, obtained from test equipment through
 * QueryCommand, against test device servers and the shared ASDB server. The log tests check log-on
 * and log-off through Begin/EndGetLogList, the four log kinds filled by the alarm and reset
 * commands, 401 handling, and validation of the loglist reply. The OperatingWindow tests check how
 * Prepare and startOperatingWindow react to the device's BROWSER value and to whether the
 * browser's App Paths registry key exists, including enterprise-mode registry writes and the ASDB
 * site list. Each test gets its own recorder server, stopped by Dispose, while the
 * RegistryFootprint fixture removes registry files created during the class.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.RegistryRemoteObject;
using Microsoft.Win32;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>
    /// RecorderLogListComponent and OperatingWindow through QueryCommand, against the stand-in recorder/camera and
    /// the ASDB stand-in. Mono keeps the registry in files (~/.mono/registry, /etc/mono/registry): the tests delete the
    /// keys they set, and the class fixture the files Mono made. Equipment ids 600-619.
    /// </summary>
    public class OperationTests : IClassFixture<OperationTests.RegistryFootprint>, IDisposable
    {
        /// <summary>
        /// The registry key Prepare reads to decide whether the browser is installed. One test
        /// creates it and deletes it again in finally.
        /// </summary>
        private const string EdgeAppPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\msedge.exe";

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own recorder server,
        /// stopped in Dispose.
        /// </summary>
        private readonly DeviceServer _recorder = TestDevices.Start(new DeviceIdentity { Name = "WJ-NX400", Version = "3.00" });

        public void Dispose()
        {
            this._recorder.Stop();
        }

        /// <summary>
        /// Mono's registry files that the class's tests made (Mono makes them at the first registry access): removed
        /// after the last test, when they were not there before the first.
        /// </summary>
        public sealed class RegistryFootprint : IDisposable
        {
            private static readonly string[] Paths =
            {
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono"),
                "/etc/mono/registry/LocalMachine/software",
                "/etc/mono/registry/last-btime"
            };

            /// <summary>
            /// Captured once, when xUnit creates the class fixture before the first test, so only
            /// paths that did not exist then are deleted afterwards.
            /// </summary>
            private readonly string[] _absent = Paths.Where(p => !Directory.Exists(p) && !File.Exists(p)).ToArray();

            public void Dispose()
            {
                foreach (string path in this._absent)
                {
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                    File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Looks up a command by name with a null argument and casts it. A wrong type throws
        /// InvalidCastException in the test.
        /// </summary>
        private static T Command<T>(IndependEquipment equipment, string name)
        {
            return (T)equipment.QueryCommand(name, null).Command;
        }

        private static string[] Messages(Collection<RecorderLog> logs)
        {
            // Every log time must lie within a minute of now, so the entries come from this test's
            // actions. Only the messages are compared.
            Assert.All(logs, log => Assert.InRange(log.LogTime, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1)));
            return logs.Select(log => log.Message).ToArray();
        }

        [Fact]
        public void RecorderLogList_ReadsTheFourLogsOfWhatHappenedToTheRecorder()
        {
            var recorder = new TestRecorder(600, this._recorder);
            IRecorderLogList logList = Command<IRecorderLogList>(recorder, "RecorderLogList");
            Collection<RecorderLog> logs;
            // A UID the recorder never issued: the event log read fails with ServerError and
            // returns an empty collection. The refusal also shows up later in the network log.
            recorder.Uid = "0badf00d";
            Assert.Equal((int)CatalogInfoCallCgiResult.ServerError, logList.GetEventLogList(out logs));
            Assert.Empty(logs);

            // BeginGetLogList logs on, which produces the "Log on admin" access log entry. The
            // alarm on channel 2 and the two resets then fill the event and error logs.
            Assert.Equal((int)LogOnResult.Ok, logList.BeginGetLogList());
            Command<IManualAlarm>(recorder, "ManualAlarm").Send(2);
            Command<IReset>(recorder, "AlarmReset").Reset();
            Command<IReset>(recorder, "ErrorReset").Reset();

            Assert.Equal(0, logList.GetAccessLogList(out logs));
            Assert.Equal(new[] { "Log on admin" }, Messages(logs));
            Assert.Equal(0, logList.GetErrorLogList(out logs));
            Assert.Equal(new[] { "Error reset" }, Messages(logs));
            Assert.Equal(0, logList.GetEventLogList(out logs));
            Assert.Equal(new[] { "Manual alarm CH2", "Alarm reset" }, Messages(logs));
            Assert.Equal(0, logList.GetNetworkLogList(out logs));
            Assert.Equal(new[] { "Refused /cgi-bin/loglist (unknown UID)" }, Messages(logs));

            // EndGetLogList logs off: the recorder holds no UID afterwards, and a further read
            // gives NG.
            logList.EndGetLogList();
            Assert.Empty(this._recorder.State.LogOnUids);
            Assert.Equal((int)CatalogInfoCallCgiResult.NG, logList.GetAccessLogList(out logs));
        }

        [Fact]
        public void RecorderLogList_WrongPassword_LogOnAndListRefusedWith401()
        {
            var recorder = new TestRecorder(601, this._recorder, "wrong");
            IRecorderLogList logList = Command<IRecorderLogList>(recorder, "RecorderLogList");
            // With the wrong password the log-on itself fails with NG.
            Assert.Equal((int)LogOnResult.NG, logList.BeginGetLogList());

            // A valid UID obtained with the correct password, so the list request is refused only
            // for the wrong credentials on the recorder's own connection, which gives 401 and
            // AuthorityAccountMismatch.
            recorder.Uid = TestDevices.LogOn(TestDevices.Connect(this._recorder));
            Collection<RecorderLog> logs;
            Assert.Equal((int)CatalogInfoCallCgiResult.AuthorityAccountMismatch, logList.GetAccessLogList(out logs));
            Assert.Empty(logs);
        }

        [Theory]
        [InlineData("LogNum=0\r\n", 0)]
        [InlineData("LogNum=2\r\n2024/01/02 03:04:05,Alarm reset\r\n", -1)]
        [InlineData("LogNum=1\r\n02.01.2024 03:04,Alarm reset\r\n", -1)]
        public void RecorderLogList_ReplyMustHoldLogNumDatedLines(string reply, int count)
        {
            // Overrides the loglist reply. LogNum=0 with no lines is valid and empty. A count that
            // disagrees with the number of lines, or a line in another date format, must give
            // NgInvalidResponse with no logs; count -1 encodes that expectation.
            this._recorder.AddHandler("/cgi-bin/loglist", r => DeviceReply.Text(reply));
            var recorder = new TestRecorder(602, this._recorder);
            recorder.Uid = "1";
            Collection<RecorderLog> logs;
            int ret = Command<IRecorderLogList>(recorder, "RecorderLogList").GetErrorLogList(out logs);
            Assert.Equal(count < 0 ? (int)CatalogInfoCallCgiResult.NgInvalidResponse : 0, ret);
            Assert.Equal(Math.Max(count, 0), logs.Count);
        }

        [Fact]
        public void Prepare_MultiBrowserCamera_OffersTheChoiceWithoutTouchingEdge()
        {
            // BROWSER=2 makes Prepare offer the browser choice and set MultiBrowser, without
            // writing the enterprise-mode registry.
            DeviceServer device = TestDevices.Start(new DeviceIdentity { Info = { { "BROWSER", "2" } } });
            try
            {
                var camera = new TestCamera(603, device);
                Assert.Equal(ReturnValueOfCommand.NORMAL_CODE_DIALOG_OFF_CHOICE, Command<IOperatingWindow>(camera, "OperatingWindow").Prepare(6031));
                Assert.True(camera.MultiBrowser);
                Assert.False(RegistryRemoteObjectWrapper.CheckEnterpriseModeRegistry());
            }
            finally
            {
                device.Stop();
            }
        }

        [Fact]
        public void Prepare_CameraThatNeedsEdge_SetsEnterpriseModeAndSiteList()
        {
            AsdbServer asdb = TestAsdb.Server;
            DeviceServer device = TestDevices.Start(new DeviceIdentity { Info = { { "BROWSER", "1" } } });
            try
            {
                var camera = new TestCamera(604, device);
                IOperatingWindow window = Command<IOperatingWindow>(camera, "OperatingWindow");
                // Before the App Paths key exists, Prepare reports that the browser is missing.
                Assert.Equal(ReturnValueOfCommand.ERR_BROWSER_NON_EDGE, window.Prepare(6041));

                using (RegistryKey edge = Registry.LocalMachine.CreateSubKey(EdgeAppPath))
                {
                    edge.SetValue(null, "/opt/microsoft/msedge/msedge");
                }
                // The first Prepare with the browser present shows the dialog, sets enterprise
                // mode and adds the device host to the ASDB site list. A second Prepare for the
                // same id no longer shows the dialog.
                Assert.Equal(ReturnValueOfCommand.NORMAL_CODE_DIALOG_ON, window.Prepare(6041));
                Assert.False(camera.MultiBrowser);
                Assert.True(RegistryRemoteObjectWrapper.CheckEnterpriseModeRegistry());
                Assert.Contains("127.0.0.1", asdb.SiteUrls);
                Assert.Equal(ReturnValueOfCommand.NORMAL_CODE_DIALOG_OFF, window.Prepare(6041));

                // Delete removes the host from the site list again.
                window.Delete(6041);
                Assert.DoesNotContain("127.0.0.1", asdb.SiteUrls);
            }
            finally
            {
                device.Stop();
                // The false argument keeps the cleanup from throwing when a key was never created.
                Registry.LocalMachine.DeleteSubKey(EdgeAppPath, false);
                Registry.CurrentUser.DeleteSubKey(RegistryRemoteObjectWrapper.EdgePolicyKey, false);
            }
        }

        [Theory]
        [InlineData(false, 0, ReturnValueOfCommand.ERR_BROWSER_NON_EDGE)]
        [InlineData(true, 1, ReturnValueOfCommand.ERR_BROWSER_NON_EDGE)]
        [InlineData(true, 2, ReturnValueOfCommand.ERR_BROWSER_NON_CHROME)]
        [InlineData(true, 3, ReturnValueOfCommand.ERR_BROWSER_NON_FIREFOX)]
        public void StartOperatingWindow_NoBrowserInstalled_AnswersWhichIsMissing(bool multiBrowser, int selectBrowser, int expected)
        {
            // No browser is installed in the test environment. Without MultiBrowser the answer is
            // always the first error code; with it, selectBrowser 1, 2 and 3 each pick their own
            // ERR_BROWSER_NON_* code.
            var camera = new TestCamera(605, this._recorder) { MultiBrowser = multiBrowser };
            Assert.Equal(expected, Command<IOperatingWindow>(camera, "OperatingWindow").startOperatingWindow(6051, selectBrowser));
        }
    }
}
