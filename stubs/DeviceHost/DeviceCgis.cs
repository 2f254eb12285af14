// Stand-in device (see DeviceServer.cs): the CGI paths of the library's CGI table (except the SD-card ones, which
// SD-card handlers add through IDeviceHandlers), answered from DeviceIdentity and DeviceState.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DeviceHost
{
    public partial class DeviceServer
    {
        private static readonly Random _random = new Random();

        private void RegisterCgis()
        {
            this.AddHandler("/cgi-bin/getinfo", this.GetInfo);
            this.AddHandler("/cgi-bin/hs_security", this.HsSecurity);
            this.AddHandler("/cgi-bin/get_secure_info", this.GetSecureInfo);
            this.AddHandler("/cgi-bin/get_capability", r => KeyValues(this.Identity.Capability));
            this.AddHandler("/cgi-bin/get_rec_capability", r => KeyValues(this.Identity.RecCapability));
            this.AddHandler("/cgi-bin/login", this.LogOn);
            this.AddHandler("/cgi-bin/logout", r => this.WithUid(r, () => { this.State.LogOnUids.Remove(r.Arg("UID")); return Ok(); }));
            this.AddHandler("/cgi-bin/get_camdata", this.Relay);
            this.AddHandler("/cgi-bin/connection_status", this.ConnectionStatus);
            this.AddHandler("/cgi-bin/alarm_reset", r => this.WithUid(r, () => { this.State.AlarmActive = false; return Ok(); }));
            this.AddHandler("/cgi-bin/error_reset", r => this.WithUid(r, () => { this.State.ErrorActive = false; return Ok(); }));
            this.AddHandler("/cgi-bin/manual_alarm", this.ManualAlarm);
            this.AddHandler("/cgi-bin/loglist", this.LogList);
            this.AddHandler("/cgi-bin/sd_recording", r => OnOff(r.Arg("action"), v => this.State.SdRecording = v));
            this.AddHandler("/cgi-bin/privacy_mode", this.PrivacyMode);
            this.AddHandler("/cgi-bin/setdata", this.SetData);
            this.AddHandler("/cgi-bin/camera", this.Image);
            this.AddHandler("/cgi-bin/set_autostart", r => this.StreamSetting(r, key => this.State.AutoStart[key] = r.Arg("auto") == "1"));
            this.AddHandler("/cgi-bin/set_jpeg", this.JpegQuality);
            this.AddHandler("/cgi-bin/set_stream_mode", this.ChangeStreamMode);
            this.AddHandler("/cgi-bin/set_internet_mode", r => this.StreamSetting(r, key => this.State.InternetMode[key] = r.Arg("mode") == "on"));
            this.AddHandler("/cgi-bin/healthcheck", r => this.State.HealthCheckNoContent ? DeviceReply.Code(204) : Ok());
        }

        private static DeviceReply Ok()
        {
            return DeviceReply.Text("OK\r\n");
        }

        private static DeviceReply BadRequest()
        {
            return DeviceReply.Text("400 Bad Request", 400);
        }

        private static DeviceReply KeyValues(IEnumerable<KeyValuePair<string, string>> values)
        {
            var body = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values)
            {
                body.Append(pair.Key).Append('=').Append(pair.Value).Append("\r\n");
            }
            return DeviceReply.Text(body.ToString());
        }

        private static DeviceReply OnOff(string action, Action<string> set)
        {
            if (action != "0" && action != "1")
            {
                return BadRequest();
            }
            set(action);
            return Ok();
        }

        /// <summary>Runs the action when the request carries a UID this device handed out, else 403.</summary>
        private DeviceReply WithUid(DeviceRequest request, Func<DeviceReply> action)
        {
            string uid = request.Arg("UID");
            if (string.IsNullOrEmpty(uid) || !this.State.LogOnUids.Contains(uid))
            {
                return DeviceReply.Text("403 Forbidden", 403);
            }
            return action();
        }

        private string NewUid()
        {
            lock (_random)
            {
                return _random.Next(0x10000000, int.MaxValue).ToString("x8", CultureInfo.InvariantCulture);
            }
        }

        private DeviceReply GetInfo(DeviceRequest request)
        {
            var values = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("MAC", this.Identity.Mac),
                new KeyValuePair<string, string>("NAME", this.Identity.Name),
                new KeyValuePair<string, string>("VERSION", this.Identity.Version)
            };
            values.AddRange(this.Identity.Info);
            return KeyValues(values);
        }

        private DeviceReply HsSecurity(DeviceRequest request)
        {
            if (request.Arg("mode") == "logout")
            {
                return this.WithUid(request, () => { this.State.LogOnUids.Remove(request.Arg("UID")); return Ok(); });
            }
            string uid = this.NewUid();
            this.State.LogOnUids.Add(uid);
            string err = this.Identity.CryptMode ? "\"98\"" : "\"0\"";
            return DeviceReply.Html("<html><script>var AS60_ERR=" + err + " ;</script>\r\n"
                + "<a href=\"/cgi-bin/top?UID=" + uid + "&Language=1\">top</a></html>\r\n");
        }

        private DeviceReply GetSecureInfo(DeviceRequest request)
        {
            return this.WithUid(request, () =>
            {
                var values = new List<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>("SEC_CONNECTION", this.State.SecConnection.ToString(CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, string>("SEC_HTTPS_PORT", this.State.SecHttpsPort.ToString(CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, string>("TOTAL_LICENSES", this.State.TotalLicenses.ToString(CultureInfo.InvariantCulture)),
                    new KeyValuePair<string, string>("SETTED_LICENSES", this.State.SettedLicenses.ToString(CultureInfo.InvariantCulture))
                };
                for (int i = 0; i < this.State.HttpsStatus.Count; i++)
                {
                    values.Add(new KeyValuePair<string, string>("SEC_HTTPS_" + (i + 1).ToString("D2") + "CH", this.State.HttpsStatus[i].ToString(CultureInfo.InvariantCulture)));
                }
                for (int i = 0; i < this.State.EncStatus.Count; i++)
                {
                    values.Add(new KeyValuePair<string, string>("SEC_ENC_" + (i + 1).ToString("D2") + "CH", this.State.EncStatus[i].ToString(CultureInfo.InvariantCulture)));
                }
                return KeyValues(values);
            });
        }

        /// <summary>Recorder log-on: hands out a UID while fewer than MaxUid are in use (else 503).</summary>
        private DeviceReply LogOn(DeviceRequest request)
        {
            if (this.State.LogOnUids.Count >= this.Identity.MaxUid)
            {
                return DeviceReply.Text("503 Service Unavailable", 503);
            }
            string uid = this.NewUid();
            this.State.LogOnUids.Add(uid);
            return DeviceReply.Text("UID=" + uid + "\r\nATTESTATION=1\r\nKEYCODE=" + uid.Substring(0, 4) + "\r\n");
        }

        /// <summary>Recorder relay: runs the masked CGI on the camera of channel ch and answers with its reply.</summary>
        private DeviceReply Relay(DeviceRequest request)
        {
            return this.WithUid(request, () =>
            {
                int ch;
                string inner = request.Arg("cgi");
                if (!int.TryParse(request.Arg("ch"), out ch) || string.IsNullOrEmpty(inner) || !inner.StartsWith("/"))
                {
                    return BadRequest();
                }
                DeviceServer camera = this.CameraOn(ch);
                return camera == null ? DeviceReply.Code(404) : camera.Dispatch("GET", inner);
            });
        }

        private DeviceReply ConnectionStatus(DeviceRequest request)
        {
            var values = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("MAXUID", this.Identity.MaxUid.ToString(CultureInfo.InvariantCulture)),
                new KeyValuePair<string, string>("USEDUID", this.State.LogOnUids.Count.ToString(CultureInfo.InvariantCulture))
            };
            for (int ch = 1; ch <= this.Identity.Channels; ch++)
            {
                DeviceServer camera = this.CameraOn(ch);
                values.Add(new KeyValuePair<string, string>("CAM_CONNECT_" + ch.ToString("D2") + "CH", camera != null && camera.IsRunning ? "1" : "0"));
            }
            return KeyValues(values);
        }

        private DeviceReply ManualAlarm(DeviceRequest request)
        {
            int ch;
            if (!int.TryParse(request.Arg("ch"), out ch) || ch < 1 || ch > this.Identity.Channels)
            {
                return BadRequest();
            }
            this.State.ManualAlarms.Add(ch);
            this.State.AlarmActive = true;
            return Ok();
        }

        /// <summary>Log list: "LogNum=n" then n lines "yyyy/MM/dd HH:mm:ss,text".</summary>
        private DeviceReply LogList(DeviceRequest request)
        {
            return this.WithUid(request, () =>
            {
                List<string> lines;
                if (!this.State.Logs.TryGetValue(request.Arg("type") ?? string.Empty, out lines))
                {
                    return BadRequest();
                }
                var body = new StringBuilder("LogNum=" + lines.Count + "\r\n");
                foreach (string line in lines)
                {
                    body.Append(line).Append("\r\n");
                }
                return DeviceReply.Text(body.ToString());
            });
        }

        private DeviceReply PrivacyMode(DeviceRequest request)
        {
            int mode;
            if (!int.TryParse(request.Arg("mode"), out mode))
            {
                return BadRequest();
            }
            return OnOff(request.Arg("action"), v => { this.State.PrivacyMode = v; this.State.PrivacyModeType = mode; });
        }

        /// <summary>Camera settings as KEY,VALUE lines (text values quoted).</summary>
        private DeviceReply SetData(DeviceRequest request)
        {
            var body = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in this.State.Settings)
            {
                int number;
                bool numeric = int.TryParse(pair.Value, out number);
                body.Append(pair.Key).Append(',').Append(numeric ? pair.Value : "\"" + pair.Value + "\"").Append("\r\n");
            }
            return DeviceReply.Text(body.ToString());
        }

        /// <summary>A JPEG snapshot of the width asked (4:3), showing the camera name and the privacy-guard mark.</summary>
        private DeviceReply Image(DeviceRequest request)
        {
            int width;
            if (!int.TryParse(request.Arg("resolution"), out width) || width < 16 || width > 4096)
            {
                return BadRequest();
            }
            bool guard = request.Arg("privacy_guard") == "1";
            using (var bitmap = new Bitmap(width, width * 3 / 4))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                g.Clear(guard ? Color.DarkSlateGray : Color.SteelBlue);
                g.DrawString(this.Identity.Name + (guard ? " (privacy guard)" : string.Empty), SystemFonts.DefaultFont, Brushes.White, 4, 4);
                bitmap.Save(stream, ImageFormat.Jpeg);
                return DeviceReply.Bytes(stream.ToArray(), "image/jpeg");
            }
        }

        /// <summary>Applies a per-stream setting keyed "codec/stream".</summary>
        private DeviceReply StreamSetting(DeviceRequest request, Action<string> set)
        {
            string codec = request.Arg("codec");
            int stream;
            if (string.IsNullOrEmpty(codec) || !int.TryParse(request.Arg("stream"), out stream) || stream < 1 || stream > 4)
            {
                return BadRequest();
            }
            set(codec + "/" + stream);
            return Ok();
        }

        private DeviceReply JpegQuality(DeviceRequest request)
        {
            int ch;
            if (!int.TryParse(request.Arg("ch"), out ch) || string.IsNullOrEmpty(request.Arg("quality")))
            {
                return BadRequest();
            }
            this.State.JpegQuality[ch] = request.Arg("quality");
            return Ok();
        }

        private DeviceReply ChangeStreamMode(DeviceRequest request)
        {
            int priority, bandwidth, resolution;
            if (!int.TryParse(request.Arg("priority"), out priority) || !int.TryParse(request.Arg("bandwidth"), out bandwidth)
                || !int.TryParse(request.Arg("resolution"), out resolution)
                || (priority == 1 && string.IsNullOrEmpty(request.Arg("framerate"))))
            {
                return BadRequest();
            }
            var mode = new StreamMode
            {
                Priority = priority,
                Bandwidth = bandwidth,
                Resolution = resolution,
                Quality = request.Arg("quality"),
                FrameRate = request.Arg("framerate")
            };
            return this.StreamSetting(request, key => this.State.StreamModes[key] = mode);
        }
    }
}
