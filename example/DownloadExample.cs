/*
 * Fills a temporary card folder with five files and serves it over FTP on port 21 and over HTTP
 * through an in-process device server. The files are then downloaded twice into a second temporary
 * folder: once through the download command of one catalog model, using FTP, and once through that
 * of another model, using HTTP. A UID for equipment Id 901 is first written to a shared-memory
 * table, whose name the HTTP command's UID calls receive. Download progress arrives as events
 * through this thread's message loop, so Wait pumps that loop after each start. The finally block
 * stops the server and deletes both folders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Example
{
    /// <summary>
    /// SD-card downloads: a camera whose card (a temporary folder) holds two images, a normal recording of two files and
    /// an alarm recording, served over FTP (127.0.0.1:21, pyftpdlib) and HTTP (device stand-in); the client's UID table
    /// in shared memory. Lists and downloads the card's files into a folder, once by FTP and once by HTTP.
    /// </summary>
    public static class DownloadExample
    {
        /// <summary>
        /// Both Camera objects and the table entry use this Id, so the UID set below is stored
        /// under the same equipment the download commands belong to.
        /// </summary>
        private const int Id = 901;

        public static void Run()
        {
            // The GUID suffix keeps parallel or repeated runs from sharing folders.
            string card = Path.Combine(Path.GetTempPath(), "example-sd-" + Guid.NewGuid().ToString("N"));
            string target = Path.Combine(Path.GetTempPath(), "example-download-" + Guid.NewGuid().ToString("N"));
            // The files go into an "sd1" subfolder, which matches the "sd1" slot name given to the
            // SD search later.
            Directory.CreateDirectory(Path.Combine(card, "sd1"));
            Directory.CreateDirectory(target);
            foreach (string file in new[] { "a.jpg", "b.jpg", "101_20240115120000_L.mp4", "102_20240115120000_L.mp4", "201_20240115130000_A.mp4" })
            {
                // Each file's content names the file, so the downloaded copies can be told apart.
                File.WriteAllText(Path.Combine(card, "sd1", file), "recorded " + file);
            }
            var device = new DeviceServer(new DeviceIdentity { Name = "WV-X1551" });
            SdCard.Insert(device, card);
            device.Start();
            try
            {
                // The using blocks dispose the FTP server and the UID table before the finally
                // block stops the device and deletes the folders.
                using (new FtpCamera(card, 21, "admin", "password"))
                using (var uids = new UidTable(SharedMemoryName.VMBaseAddr_VM010))
                {
                    uids.Set(Id, 4711);
                    Console.WriteLine("-- SD download: FTP 127.0.0.1:21, HTTP 127.0.0.1:" + device.Port + ", into " + target);

                    ICameraFtpDownload ftp = Download("WV-S1136", device.Port);
                    var images = new List<FoFtpFileListInfoDisp>();
                    // SetFTPParameta runs before GetLogFileList because string concatenation
                    // evaluates left to right; image type 0 fills images with remote paths and
                    // sizes.
                    Console.WriteLine("  FTP parameters: " + ftp.SetFTPParameta() + ", list of images: " + ftp.GetLogFileList(0, ref images) + " "
                        + string.Join(", ", images.Select(f => f.FileName + " (" + f.FileSize + " bytes)")));
                    // The listed remote paths are passed unchanged as the names to fetch into
                    // target.
                    ftp.StartFTPDownload(new Collection<string>(images.Select(f => f.FileName).ToList()), target, false, false, null, 0);
                    Wait(ftp);

                    ICameraFtpDownload http = Download("WV-X1551", device.Port);
                    bool sent = false;
                    int error;
                    // This is called before the search, which receives the same shared-memory
                    // name.
                    http.setCameraUID(null, SharedMemoryName.VMBaseAddr_VM010, ref sent, out error);
                    var found = new GetRecSeqSearchResultsInfoCommon();
                    http.getSDRecordingSearchResult("2", "first", "", "", "", "1", "1", "sd1", null, SharedMemoryName.VMBaseAddr_VM010, 0, ref found);
                    Console.WriteLine("  HTTP: SD search locked with UID " + http.Uid + ", recordings: "
                        + string.Join(", ", found.Records.Select(r => r.DataFrom + " type " + r.EventType + " " + r.RecTime + " s")));
                    // Each found record is mapped to slot SD1, with its event type and its
                    // DataFrom value as the date, so the two collections passed below stay in
                    // matching order.
                    var recordings = found.Records.Select(r => new SDDownloadInfo { sdslot = (int)SDSLOT.SD1, type = r.EventType, sDate = r.DataFrom }).ToList();
                    http.StartFTPDownload(new Collection<string>(found.Records.Select(r => r.DataFrom).ToList()), target, false, false, new Collection<SDDownloadInfo>(recordings), 0);
                    Wait(http);
                    // The first call passes false and its result is printed as "lock kept"; the
                    // second passes true and is printed as the lock being stopped, after which Uid
                    // is shown.
                    bool kept = http.getCameraUIDHealthCheck(null, SharedMemoryName.VMBaseAddr_VM010, false, out error);
                    http.getCameraUIDHealthCheck(null, SharedMemoryName.VMBaseAddr_VM010, true, out error);
                    Console.WriteLine("  lock kept: " + kept + "; lock stopped, UID now \"" + http.Uid + "\"");
                    // Names are sorted so that the printed listing does not depend on the file
                    // system's enumeration order.
                    Console.WriteLine("  folder: " + string.Join(", ", Directory.GetFiles(target).Select(Path.GetFileName).OrderBy(n => n)));
                }
            }
            finally
            {
                device.Stop();
                // The recursive delete removes the sd1 subfolder and its files too.
                Directory.Delete(card, true);
                Directory.Delete(target, true);
            }
        }

        /// <summary>The "Download" command of a camera of the catalog (its equipment type names the component).</summary>
        private static ICameraFtpDownload Download(string catalog, int port)
        {
            // The camera is built only to obtain its "Download" command object; the catalog model
            // decides which component comes back.
            var download = (ICameraFtpDownload)new Camera(Id, catalog, port, "2.10").QueryCommand("Download", null).Command;
            // FileName is trimmed before printing.
            download.DownloadEvent += (s, e) => Console.WriteLine("    " + e.Index + "/" + e.TotalCount + " " + e.Status + " " + e.FileName.Trim());
            download.DownloadFinalEvent += (s, e) => Console.WriteLine("    done: " + e.Result);
            return download;
        }

        /// <summary>Runs this thread's message loop (the events come through it) until the download ends.</summary>
        private static void Wait(ICameraFtpDownload download)
        {
            bool done = false;
            // This adds a second handler; the one added in Download still prints the result.
            download.DownloadFinalEvent += (s, e) => done = true;
            Stopwatch watch = Stopwatch.StartNew();
            // The 10-second cap makes Wait return even if no final event ever arrives, and it does
            // so without reporting that.
            while (!done && watch.ElapsedMilliseconds < 10000)
            {
                // DoEvents dispatches the queued events; the 10 ms sleep keeps the loop from
                // spinning.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
