/*
 * Runs download commands, obtained from a test camera, against one shared SD-card camera. The
 * class fixture writes five small files into a temp folder, serves them over FTP and through a
 * device server, and registers a UID for equipment 907. Each test asks Download for an FTP or HTTP
 * component, records its per-file and final events, and starts a download into its own temp
 * folder. It then pumps the Windows Forms message loop until the final event arrives, because the
 * events are raised through that loop, and compares the recorded status and name pairs and the
 * saved files' contents.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Xunit;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>
    /// A camera whose SD card holds two JPEGs, a normal recording of two files and an alarm recording of one file, served
    /// over FTP (port 21) and HTTP; the client's UID table gives equipment 907 the UID 4711.
    /// </summary>
    public sealed class SdCameraFixture : IDisposable
    {
        /// <summary>
        /// Each file's content is "content of " plus its name, so "a.jpg" holds 16 characters,
        /// which is the size the FTP listing test expects; AssertSaved checks for the same text.
        /// </summary>
        public static readonly string[] Files = { "a.jpg", "b.jpg", "101_20240115120000_L.mp4", "102_20240115120000_L.mp4", "201_20240115130000_A.mp4" };
        private readonly FtpCamera _ftp;
        private readonly UidTable _uids;

        /// <summary>
        /// The files must exist before the FTP server and the SD card are pointed at the folder,
        /// and the camera is started only after the card is inserted.
        /// </summary>
        public SdCameraFixture()
        {
            this.Folder = Path.Combine(Path.GetTempPath(), "sd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(this.Folder, "sd1"));
            foreach (string file in Files)
            {
                File.WriteAllText(Path.Combine(this.Folder, "sd1", file), "content of " + file);
            }
            this._ftp = new FtpCamera(this.Folder, 21, "admin", "password");
            this.Camera = new DeviceServer(new DeviceIdentity());
            SdCard.Insert(this.Camera, this.Folder);
            this.Camera.Start();
            this._uids = new UidTable(SharedMemoryName.VMBaseAddr_VM010);
            // Equipment 907 is the id that Download gives every TestCamera, so setCameraUID reads
            // 4711 from this table.
            this._uids.Set(907, 4711);
        }

        public string Folder { get; private set; }

        public DeviceServer Camera { get; private set; }

        /// <summary>
        /// Tears down in the reverse order of construction; the recursive delete removes sd1 along
        /// with its files.
        /// </summary>
        public void Dispose()
        {
            this._uids.Dispose();
            this.Camera.Stop();
            this._ftp.Dispose();
            Directory.Delete(this.Folder, true);
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so _out, _events and _final start empty every
    /// time, while all the tests share one SdCameraFixture.
    /// </summary>
    public class DownloadTests : IClassFixture<SdCameraFixture>, IDisposable
    {
        private const string Ftp = "WV-S1136";
        private const string Http = "WV-X1551";
        private readonly SdCameraFixture _sd;
        /// <summary>
        /// Each test instance gets a fresh folder, which Dispose deletes along with its contents.
        /// </summary>
        private readonly string _out = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Filled in the order events are raised by the handler that Download attaches;
        /// AssertEvents compares against this list.
        /// </summary>
        private readonly List<CameraDownloadEventArgs> _events = new List<CameraDownloadEventArgs>();
        /// <summary>
        /// Stays null until DownloadFinalEvent fires; WaitFinal waits for it, and the stop tests
        /// assert that it stays null.
        /// </summary>
        private DownloadFinalEventArgs _final;

        public DownloadTests(SdCameraFixture sd)
        {
            this._sd = sd;
            Directory.CreateDirectory(this._out);
        }

        public void Dispose()
        {
            Directory.Delete(this._out, true);
        }

        [Fact]
        public void Ftp_ListsTheCardAndSavesEachFile_EventsInOrder()
        {
            ICameraFtpDownload download = this.Download(Ftp);
            var list = new List<FoFtpFileListInfoDisp>();
            Assert.Equal(FtpOperationLib.FTP_OK, download.SetFTPParameta());
            Assert.Equal(FtpOperationLib.FTP_OK, download.GetLogFileList(0, ref list));
            // Both sizes are 16 because each file holds "content of " (11 characters) plus a
            // five-character name; sorting makes the check independent of listing order.
            Assert.Equal(new[] { "/sd1/a.jpg:16", "/sd1/b.jpg:16" }, list.Select(f => f.FileName + ":" + f.FileSize).OrderBy(f => f));

            download.StartFTPDownload(new Collection<string> { "/sd1/a.jpg", "/sd1/b.jpg" }, this._out, false, false, null, 0);
            this.WaitFinal();

            this.AssertEvents(CameraDownloadStatus.BeforeDownload, "a.jpg", CameraDownloadStatus.SuccessDownload, "a.jpg",
                CameraDownloadStatus.BeforeDownload, "b.jpg", CameraDownloadStatus.SuccessDownload, "b.jpg");
            Assert.Equal(ViewerCopyResult.Success, this._final.Result);
            this.AssertSaved("a.jpg", "b.jpg");
            // Once both files are saved, checking the name b.jpg against _out is expected to
            // return 1.
            Assert.Equal(1, download.CheckFileNameINFolder(new Collection<string> { "b.jpg" }, this._out));
        }

        [Fact]
        public void Http_ListsTheCardAndSavesFilesByName_EventsInOrder()
        {
            ICameraFtpDownload download = this.Download(Http);
            var list = new GetMp4ListInfoCommon();
            // The range ending at 125959 takes in both files stamped 120000 but not the alarm file
            // stamped 130000.
            Assert.True(download.getMp4List("20240115120000", "20240115125959", false, ref list));
            Assert.Equal(new[] { "101_20240115120000_L.mp4", "102_20240115120000_L.mp4" }, list.Records.Select(r => r.FileName));

            download.StartFTPDownload(new Collection<string>(list.Records.Select(r => r.FileName).ToList()), this._out, false, false, null, 0);
            this.WaitFinal();

            // HTTP downloads report Start and Complete for each file, where the FTP test expects
            // BeforeDownload and SuccessDownload.
            this.AssertEvents(CameraDownloadStatus.Start, "101_20240115120000_L.mp4", CameraDownloadStatus.Complete, "101_20240115120000_L.mp4",
                CameraDownloadStatus.Start, "102_20240115120000_L.mp4", CameraDownloadStatus.Complete, "102_20240115120000_L.mp4");
            Assert.Equal(ViewerCopyResult.Normal, this._final.Result);
            this.AssertSaved("101_20240115120000_L.mp4", "102_20240115120000_L.mp4");
        }

        [Fact]
        public void Http_LocksSearchesAndSavesRecordingsByFileId_ThenKeepsAndStopsTheLock()
        {
            ICameraFtpDownload download = this.Download(Http);
            bool sent = false;
            int error;
            // Passing null and the shared-memory name looks up equipment 907 in the fixture's
            // table, which gives the UID 4711.
            Assert.True(download.setCameraUID(null, SharedMemoryName.VMBaseAddr_VM010, ref sent, out error));
            Assert.Equal("4711", download.Uid);
            var found = new GetRecSeqSearchResultsInfoCommon();
            Assert.True(download.getSDRecordingSearchResult("2", "first", "", "", "", "1", "1", "sd1", null, SharedMemoryName.VMBaseAddr_VM010, 0, ref found));
            // Each record reads as start, event type and recording time: the normal recording at
            // 120000 with type 0 and 120, and the alarm recording at 130000 with type 1 and 60.
            Assert.Equal(new[] { "20240115120000:0:120", "20240115130000:1:60" }, found.Records.Select(r => r.DataFrom + ":" + r.EventType + ":" + r.RecTime));

            // Each search record becomes an SDDownloadInfo on slot SD1 that carries its event type
            // and start; these pair by position with the names "normal" and "alarm" passed next.
            var recordings = new Collection<SDDownloadInfo>(found.Records.Select(r => new SDDownloadInfo { sdslot = (int)SDSLOT.SD1, type = r.EventType, sDate = r.DataFrom }).ToList());
            download.StartFTPDownload(new Collection<string> { "normal", "alarm" }, this._out, false, false, recordings, 0);
            this.WaitFinal();

            // For each recording the expected sequence is Start with its name, then MovCount with
            // the file count in parentheses, then a single Complete whose name is the recording's
            // last file prefixed by two spaces; all three files are still saved.
            this.AssertEvents(CameraDownloadStatus.Start, "normal", CameraDownloadStatus.MovCount, "normal(2)", CameraDownloadStatus.Complete, "  102_20240115120000_L.mp4",
                CameraDownloadStatus.Start, "alarm", CameraDownloadStatus.MovCount, "alarm(1)", CameraDownloadStatus.Complete, "  201_20240115130000_A.mp4");
            this.AssertSaved("101_20240115120000_L.mp4", "102_20240115120000_L.mp4", "201_20240115130000_A.mp4");

            // With false the health check succeeds and keeps the UID; with true it returns false
            // and clears Uid, and the camera's last received request carries mode=stop and
            // uid=4711.
            Assert.True(download.getCameraUIDHealthCheck(null, SharedMemoryName.VMBaseAddr_VM010, false, out error));
            Assert.False(download.getCameraUIDHealthCheck(null, SharedMemoryName.VMBaseAddr_VM010, true, out error));
            Assert.Equal(string.Empty, download.Uid);
            DeviceRequest last = this._sd.Camera.Received.Last();
            Assert.Equal("stop 4711", last.Arg("mode") + " " + last.Arg("uid"));
        }

        [Fact]
        public void Http_SummaryAndTokenSearchDescribeTheCard_SettingsAreRead()
        {
            ICameraFtpDownload download = this.Download(Http);
            var summary = new GetRecordingSummaryInfoCommon();
            Assert.True(download.getRecordingSummary(ref summary, false));
            // The summary runs from the first file's start at 120000 to 130100.
            Assert.Equal("20240115120000-20240115130100", summary.DataFrom + "-" + summary.DataTo);

            var search = new FindRecSeqInfoCommon();
            // Searching from 125900 finds only the alarm recording; the token from this search is
            // handed to getRecordingSeqSearchResults.
            Assert.True(download.FindRecordingSeqs("20240115125900", "20240115235959", false, ref search));
            var results = new GetRecSeqSearchResultsInfoCommon();
            Assert.True(download.getRecordingSeqSearchResults(search.SearchToken, true, ref results));
            Assert.Equal("201_20240115130000_A.mp4 ALM 20240115130100", string.Join(" ", results.Records.Select(r => r.FileName + " " + r.EventType + " " + r.DataTo)));

            var settings = new Dictionary<string, string>();
            Assert.Equal(HttpStatusCode.OK, download.GetSetData(ref settings, out int error));
            Assert.Equal("540 Entrance", settings["TIMEZONE"] + " " + settings["CAMERA_TITLE"]);
            // The device's TIMEZONE changes before the second read and again after it: 53 is read
            // back as 390, and the later change to 63 does not reach the dictionary.
            this._sd.Camera.State.Settings["TIMEZONE"] = "53";
            Assert.Equal(HttpStatusCode.OK, download.GetSetData(ref settings, out error));
            this._sd.Camera.State.Settings["TIMEZONE"] = "63";
            Assert.Equal("390", settings["TIMEZONE"]);
        }

        [Theory]
        [InlineData(Ftp, "/sd1/a.jpg", false, CameraDownloadStatus.SuccessDataOverWrite)]
        [InlineData(Http, "201_20240115130000_A.mp4", false, CameraDownloadStatus.Overwrite)]
        [InlineData(Ftp, "/sd1/a.jpg", true, CameraDownloadStatus.DownloadErrorWriteFile)]
        [InlineData(Http, "201_20240115130000_A.mp4", true, CameraDownloadStatus.CreateError)]
        public void ExistingFileIsOverwrittenWithNotice_UnwritableFolderGivesWriteError(string catalog, string file, bool unwritable, CameraDownloadStatus expected)
        {
            // Takes the text after the last slash, so "/sd1/a.jpg" gives "a.jpg", and an HTTP name
            // with no slash is kept whole because LastIndexOf returns -1.
            string name = file.Substring(file.LastIndexOf('/') + 1);
            // In the unwritable case a plain file named "file" is written in _out, so the target
            // folder _out/file/sub cannot be created beneath it.
            string folder = unwritable ? Path.Combine(this._out, "file", "sub") : this._out;
            // In the writable case a file with the download's name already exists and holds "old".
            File.WriteAllText(Path.Combine(this._out, unwritable ? "file" : name), "old");
            ICameraFtpDownload download = this.Download(catalog);
            download.SetFTPParameta();

            download.StartFTPDownload(new Collection<string> { file }, folder, false, false, null, 0);
            this.WaitFinal();

            this.AssertEvents(CameraDownloadStatus.Start, name, expected, name);
            // The writable case expects the old text to be replaced by the camera's content; the
            // unwritable case expects "file" to still hold "old".
            Assert.Equal(unwritable ? "old" : "content of " + name, File.ReadAllText(Path.Combine(this._out, unwritable ? "file" : name)));
        }

        [Fact]
        public void CameraRefusingTheAccount_FtpLoginFails_HttpDownloadEndsInError()
        {
            ICameraFtpDownload ftp = this.Download(Ftp, "wrong");
            var list = new List<FoFtpFileListInfoDisp>();
            // The FTP parameters are accepted with the wrong password; the login failure shows
            // only when the listing is requested.
            Assert.Equal(FtpOperationLib.FTP_OK, ftp.SetFTPParameta());
            Assert.Equal(FtpOperationLib.FTP_ERR_LOGIN, ftp.GetLogFileList(0, ref list));

            ICameraFtpDownload http = this.Download(Http, "wrong");
            http.StartFTPDownload(new Collection<string> { "201_20240115130000_A.mp4" }, this._out, false, false, null, 0);
            this.WaitFinal();
            // The statuses are sorted, so the check covers which two events arrived but not their
            // order.
            Assert.Equal(new[] { CameraDownloadStatus.Start, CameraDownloadStatus.Error }, this._events.Select(e => e.Status).OrderBy(s => s).ToArray());
            Assert.Empty(Directory.GetFiles(this._out));
        }

        [Fact]
        public void Ftp_StopInTheMiddle_EndsBeforeTheNextFile_WithoutFinalEvent()
        {
            ICameraFtpDownload download = this.Download(Ftp);
            bool stopped = false;
            download.SetFTPParameta();
            // This handler is attached after the one Download attached, so the first
            // SuccessDownload is recorded before the stop is requested.
            download.DownloadEvent += (s, e) =>
            {
                if (e.Status == CameraDownloadStatus.SuccessDownload)
                {
                    download.StopFTPDownload();
                    stopped = true;
                }
            };

            // missing.jpg sits between the two real files; stopping after a.jpg must keep b.jpg
            // from ever starting.
            download.StartFTPDownload(new Collection<string> { "/sd1/a.jpg", "/sd1/missing.jpg", "/sd1/b.jpg" }, this._out, false, false, null, 0);
            // Waits up to 5 s for the stop, then pumps 300 ms more so that any late file event or
            // final event would be recorded before the asserts run.
            Pump(() => stopped, 5000);
            Pump(() => false, 300);

            Assert.True(stopped);
            Assert.Null(this._final);
            Assert.DoesNotContain(this._events, e => e.FileName == "b.jpg");
            Assert.Equal(new[] { "a.jpg" }, Directory.GetFiles(this._out).Select(Path.GetFileName));
        }

        [Fact]
        public void Http_UnreachableCamera_FileEndsInErrorAfterItsTries_ThenFinalEvent()
        {
            // A device server created here on a free port and never started.
            ICameraFtpDownload download = this.Download(Http, device: new DeviceServer(new DeviceIdentity(), DeviceServer.FreePort()));
            download.StartFTPDownload(new Collection<string> { "201_20240115130000_A.mp4" }, this._out, false, false, null, 0);
            this.WaitFinal();

            this.AssertEvents(CameraDownloadStatus.Start, "201_20240115130000_A.mp4", CameraDownloadStatus.Error, "201_20240115130000_A.mp4");
        }

        [Fact]
        public void Http_StopWhileRetryingAnUnreachableCamera_EndsWithoutFinalEvent()
        {
            ICameraFtpDownload download = this.Download(Http, device: new DeviceServer(new DeviceIdentity(), DeviceServer.FreePort()));
            download.StartFTPDownload(new Collection<string> { "201_20240115130000_A.mp4" }, this._out, false, false, null, 0);
            // Waits for the Start event, which is the only event expected before the stop.
            Pump(() => this._events.Count == 1, 5000);

            // The watch also covers the fixed 300 ms pump, so StopFTPDownload itself must return
            // within about 1200 ms while the download is still retrying.
            var watch = Stopwatch.StartNew();
            download.StopFTPDownload();
            Pump(() => false, 300);

            Assert.InRange(watch.ElapsedMilliseconds, 0, 1500);
            Assert.Null(this._final);
            this.AssertEvents(CameraDownloadStatus.Start, "201_20240115130000_A.mp4");
        }

        /// <summary>
        /// Builds a camera for equipment 907 on the fixture's device unless another device is
        /// passed in; the password is checked against the fixture's admin/password account. Both
        /// handlers are attached before returning, so no event is missed.
        /// </summary>
        private ICameraFtpDownload Download(string catalog, string password = "password", DeviceServer device = null)
        {
            Application.DoEvents(); // takes what earlier tests left in this thread's queue: Mono reorders a full queue when it grows
            var camera = new TestCamera(907, device ?? this._sd.Camera, catalog, password);
            var download = (ICameraFtpDownload)camera.QueryCommand("Download", null).Command;
            download.DownloadEvent += (s, e) => this._events.Add(e);
            download.DownloadFinalEvent += (s, e) => this._final = e;
            return download;
        }

        /// <summary>
        /// Pumps for up to 30 s waiting for the final event and fails with the events seen so far;
        /// the extra 100 ms lets events raised after the final one reach _events, where
        /// AssertEvents would catch them.
        /// </summary>
        private void WaitFinal()
        {
            Pump(() => this._final != null, 30000);
            Assert.True(this._final != null, "no final event; events: " + string.Join(", ", this._events.Select(e => e.Status + " " + e.FileName)));
            Pump(() => false, 100);
        }

        /// <summary>Runs the test thread's message loop (the components raise their events through it).</summary>
        private static void Pump(Func<bool> done, int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            // Checks done before each pass, so a condition already met returns at once; when done
            // is always false the loop runs for the full time.
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Takes alternating status and name arguments and compares them as "number name" strings,
        /// so Start and "a.jpg" become Start's integer value, a space and "a.jpg"; both count and
        /// order must match exactly.
        /// </summary>
        private void AssertEvents(params object[] statusAndName)
        {
            var expected = new List<string>();
            for (int i = 0; i < statusAndName.Length; i += 2)
            {
                expected.Add((int)statusAndName[i] + " " + statusAndName[i + 1]);
            }
            Assert.Equal(expected, this._events.Select(e => (int)e.Status + " " + e.FileName));
        }

        private void AssertSaved(params string[] names)
        {
            // The saved names are sorted before comparing, so callers list the expected names
            // already in sorted order.
            Assert.Equal(names, Directory.GetFiles(this._out).Select(Path.GetFileName).OrderBy(n => n));
            foreach (string name in names)
            {
                Assert.Equal("content of " + name, File.ReadAllText(Path.Combine(this._out, name)));
            }
        }
    }
}
