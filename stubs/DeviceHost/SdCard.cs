// Stand-in for a camera's SD card over HTTP CGI: answers the SD search, lock and download CGIs (paths /cgi-bin/sd_*,
// see the SD_* entries of the CGI table) from the recordings held in a folder: FOLDER/sd1 and FOLDER/sd2, each file
// "<id>_<start yyyyMMddHHmmss>_<L normal | A alarm>.mp4" being one minute of the recording that starts at <start>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceHost
{
    /// <summary>Hook: the SD CGIs on every device; a device without a card (SdCard.Insert) answers 404.</summary>
    public sealed class SdCardHandlers : IDeviceHandlers
    {
        public void Register(DeviceServer device)
        {
            foreach (string path in new[] { "/cgi-bin/sd_search", "/cgi-bin/sd_download", "/cgi-bin/sd_file", "/cgi-bin/sd_mp4_list",
                "/cgi-bin/sd_summary", "/cgi-bin/sd_search_start", "/cgi-bin/sd_search_result" })
            {
                device.AddHandler(path, r =>
                {
                    object card;
                    return r.Device.Extra.TryGetValue("SdCard", out card) ? ((SdCard)card).Answer(r.Path.ToLowerInvariant(), r.Query) : DeviceReply.Code(404);
                });
            }
        }
    }

    /// <summary>
    /// The SD side of the stand-in camera: its files, the UID lock (set, keep, stop), searches and downloads.
    /// </summary>
    public sealed class SdCard
    {
        private const int SegmentSeconds = 60;
        private const int PageSize = 30;
        private static readonly TimeSpan LockTime = TimeSpan.FromSeconds(60);
        private static readonly Regex FileName = new Regex(@"^(\d+)_(\d{14})_([LA])\.mp4$");

        private readonly string _folder;
        private readonly object _sync = new object();
        private readonly Dictionary<string, List<Recording>> _searches = new Dictionary<string, List<Recording>>();
        private string _lockUid;
        private DateTime _lockUntil;
        private string _lastFileName;

        public SdCard(string folder)
        {
            this._folder = folder;
        }

        /// <summary>Inserts a card holding the recordings of a folder into a camera.</summary>
        public static SdCard Insert(DeviceServer camera, string folder)
        {
            var card = new SdCard(folder);
            camera.Extra["SdCard"] = card;
            return card;
        }

        internal DeviceReply Answer(string path, IDictionary<string, string> query)
        {
            lock (this._sync)
            {
                switch (path)
                {
                    case "/cgi-bin/sd_search":
                        if (Get(query, "mode") != "search")
                        {
                            return this.Lock(Get(query, "mode"), Get(query, "uid")) ? DeviceReply.Text("OK\r\n") : DeviceReply.Code(403);
                        }
                        return this.HoldsLock(Get(query, "uid")) ? DeviceReply.Text(SearchReply(this.Search(query))) : DeviceReply.Code(403);
                    case "/cgi-bin/sd_download":
                        SdFile byName = this.Files(null).FirstOrDefault(f => f.Name == Get(query, "file"));
                        return byName == null ? DeviceReply.Code(404) : DeviceReply.Bytes(File.ReadAllBytes(byName.Path), "video/mp4");
                    case "/cgi-bin/sd_file":
                        return this.FileCgi(query);
                    case "/cgi-bin/sd_mp4_list":
                        return DeviceReply.Text(this.Mp4List(query));
                    case "/cgi-bin/sd_summary":
                        List<Recording> all = this.Recordings(null);
                        return DeviceReply.Text(all.Count == 0 ? string.Empty
                            : "DataFrom=" + all.Min(r => r.Start) + "\r\nDataUntil=" + all.Max(r => r.End) + "\r\n");
                    case "/cgi-bin/sd_search_start":
                        string token = (this._searches.Count + 1).ToString(CultureInfo.InvariantCulture);
                        this._searches[token] = this.Recordings(null).Where(r => InRange(r.Start, Get(query, "from"), Get(query, "to"))).ToList();
                        return DeviceReply.Text("SearchToken=" + token + "\r\n");
                    default:
                        List<Recording> found;
                        return this._searches.TryGetValue(Get(query, "token"), out found)
                            ? DeviceReply.Text(SearchResultReply(found, Get(query, "ext") == "1"))
                            : DeviceReply.Code(404);
                }
            }
        }

        private bool Lock(string mode, string uid)
        {
            bool free = this._lockUid == null || DateTime.UtcNow >= this._lockUntil;
            bool known = mode == "set" || mode == "keep" || mode == "stop";
            if (!known || string.IsNullOrEmpty(uid) || (mode == "set" ? !free && this._lockUid != uid : !this.HoldsLock(uid)))
            {
                return false;
            }
            this._lockUid = mode == "stop" ? null : uid;
            this._lockUntil = DateTime.UtcNow + LockTime;
            return true;
        }

        private bool HoldsLock(string uid)
        {
            return !string.IsNullOrEmpty(uid) && uid == this._lockUid && DateTime.UtcNow < this._lockUntil;
        }

        /// <summary>res_type=mov: a file's body by ID; fname: the name of the file sent last; info: a recording's ID range.</summary>
        private DeviceReply FileCgi(IDictionary<string, string> query)
        {
            string res = Get(query, "res_type");
            string device = Get(query, "device") == "sd2" ? "sd2" : "sd1";
            string kind = Get(query, "type") == "0" ? "L" : "A";
            if (res == "fname")
            {
                return DeviceReply.Text(this._lastFileName == null ? string.Empty : "var sSdImgFnName=\"" + this._lastFileName + "\";\r\n");
            }
            if (!this.HoldsLock(Get(query, "uid")))
            {
                return DeviceReply.Code(403);
            }
            if (!Directory.Exists(Path.Combine(this._folder, device)))
            {
                return DeviceReply.Text("ErrorNo=3\r\n");
            }
            if (res == "info")
            {
                Recording rec = this.Recordings(device).FirstOrDefault(r => r.Kind == kind && r.Start == Digits(Get(query, "date")));
                return DeviceReply.Text(rec == null ? string.Empty
                    : "StartFile=" + rec.Files[0].Id + "\r\nEndFile=" + rec.Files[rec.Files.Count - 1].Id + "\r\n");
            }
            SdFile file = this.Files(device).FirstOrDefault(f => f.Kind == kind && f.Id.ToString(CultureInfo.InvariantCulture) == Get(query, "id"));
            if (file == null)
            {
                return DeviceReply.Code(404);
            }
            this._lastFileName = file.Name;
            return DeviceReply.Bytes(File.ReadAllBytes(file.Path), "video/mp4");
        }

        /// <summary>Recordings of the search: type 0 normal, 1 alarm, else both; from "first", "date" (from_date) or a start file ID; to "date" (to_date) or open; device sd1/sd2 or both; 30 a page.</summary>
        private IEnumerable<Recording> Search(IDictionary<string, string> query)
        {
            string type = Get(query, "type");
            string from = Get(query, "from");
            string device = Get(query, "device");
            int fromId;
            int page;
            int.TryParse(Get(query, "page"), out page);
            return this.Recordings(device == "sd1" || device == "sd2" ? device : null)
                .Where(r => type != "0" && type != "1" || r.Kind == (type == "0" ? "L" : "A"))
                .Where(r => from == "date" ? InRange(r.Start, Get(query, "from_date"), null) : from == "first" || !int.TryParse(from, out fromId) || r.Files[0].Id >= fromId)
                .Where(r => Get(query, "to") != "date" || InRange(r.Start, null, Get(query, "to_date")))
                .Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize);
        }

        private static string SearchReply(IEnumerable<Recording> recordings)
        {
            var reply = new StringBuilder();
            int k = 0;
            foreach (Recording r in recordings)
            {
                k++;
                reply.AppendFormat("{0}:AlarmType={1}\r\n{0}:RecStart={2}\r\n{0}:RecTime={3}\r\n{0}:SummarTime=0\r\n{0}:Device={4}\r\n\r\n",
                    k, r.Kind == "L" ? "0" : "1", r.Start, r.Files.Count * SegmentSeconds, r.Device);
            }
            return reply.ToString();
        }

        private static string SearchResultReply(List<Recording> found, bool ext)
        {
            var reply = new StringBuilder("SearchState=Completed\r\n");
            reply.Append("EarliestRecording=" + (found.Count == 0 ? string.Empty : found.Min(r => r.Start)) + "\r\n");
            reply.Append("LatestRecording=" + (found.Count == 0 ? string.Empty : found.Max(r => r.End)) + "\r\n");
            reply.Append("StreamNum=" + found.Count + "\r\n");
            for (int i = 0; i < found.Count; i++)
            {
                reply.AppendFormat("{0}:DataFrom={1}\r\n{0}:DataTo={2}\r\n{0}:SummerTime=0\r\n", i + 1, found[i].Start, found[i].End);
                if (ext)
                {
                    reply.AppendFormat("{0}:FileName={1}\r\n{0}:EventType={2}\r\n", i + 1, found[i].Files[0].Name, EventName(found[i].Kind));
                }
            }
            return reply.ToString();
        }

        /// <summary>"name,start,event" lines first (at most max), then Mp4fileNum.</summary>
        private string Mp4List(IDictionary<string, string> query)
        {
            int max;
            int.TryParse(Get(query, "max"), out max);
            List<SdFile> files = this.Files(null).Where(f => InRange(f.Start, Get(query, "from"), Get(query, "to"))).Take(max).ToList();
            var reply = new StringBuilder();
            foreach (SdFile f in files)
            {
                reply.Append(f.Name + "," + f.Start + "," + EventName(f.Kind) + "\r\n");
            }
            return reply + "Mp4fileNum=" + files.Count + "\r\n";
        }

        private List<SdFile> Files(string device)
        {
            var files = new List<SdFile>();
            foreach (string slot in new[] { "sd1", "sd2" })
            {
                string dir = Path.Combine(this._folder, slot);
                if ((device != null && device != slot) || !Directory.Exists(dir))
                {
                    continue;
                }
                foreach (string path in Directory.GetFiles(dir))
                {
                    Match m = FileName.Match(Path.GetFileName(path));
                    if (m.Success)
                    {
                        files.Add(new SdFile { Device = slot, Id = int.Parse(m.Groups[1].Value), Start = m.Groups[2].Value, Kind = m.Groups[3].Value, Path = path, Name = m.Value });
                    }
                }
            }
            return files.OrderBy(f => f.Start).ThenBy(f => f.Id).ToList();
        }

        private List<Recording> Recordings(string device)
        {
            return this.Files(device).GroupBy(f => f.Device + f.Start + f.Kind)
                .Select(g => new Recording { Device = g.First().Device, Start = g.First().Start, Kind = g.First().Kind, Files = g.ToList() })
                .ToList();
        }

        private static bool InRange(string start, string from, string to)
        {
            return (string.IsNullOrEmpty(Digits(from)) || string.CompareOrdinal(start, Digits(from)) >= 0)
                && (string.IsNullOrEmpty(Digits(to)) || string.CompareOrdinal(start, Digits(to)) <= 0);
        }

        private static string Digits(string value)
        {
            return new string((value ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        private static string EventName(string kind)
        {
            return kind == "L" ? "REC" : "ALM";
        }

        private static string Get(IDictionary<string, string> query, string key)
        {
            string value;
            return query.TryGetValue(key, out value) ? value : string.Empty;
        }

        private sealed class SdFile
        {
            public string Device;
            public int Id;
            public string Start;
            public string Kind;
            public string Path;
            public string Name;
        }

        private sealed class Recording
        {
            public string Device;
            public string Start;
            public string Kind;
            public List<SdFile> Files;

            public string End
            {
                get
                {
                    return DateTime.ParseExact(this.Start, "yyyyMMddHHmmss", CultureInfo.InvariantCulture)
                        .AddSeconds(this.Files.Count * SegmentSeconds).ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
