// Stand-in recorder's four logs (see DeviceServer.cs): fills DeviceState.Logs, which the log list CGI (DeviceCgis.cs)
// answers as "yyyy/MM/dd HH:mm:ss,text" lines, from what happens to the device: log-ons and log-offs (access), error
// resets (error), alarms raised and reset (event), refused requests: an unknown UID or no free UID (network).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeviceHost
{
    /// <summary>Hook: puts the log keeping on every new device.</summary>
    public sealed class RecorderLogHandlers : IDeviceHandlers
    {
        public void Register(DeviceServer device)
        {
            device.KeepLogs();
        }
    }

    public partial class DeviceServer
    {
        /// <summary>Appends a line, stamped now, to one log (access, error, event, network).</summary>
        public void AddLog(string type, string text)
        {
            lock (this.State)
            {
                this.State.Logs[type].Add(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "," + text);
            }
        }

        /// <summary>Wraps the handlers registered so far so that what they do is logged.</summary>
        internal void KeepLogs()
        {
            List<string> paths;
            lock (this._handlers)
            {
                paths = this._handlers.Keys.ToList();
            }
            foreach (string path in paths)
            {
                this.After(path, (r, reply) =>
                {
                    if (reply.Status == 403 || reply.Status == 503)
                    {
                        this.AddLog("network", "Refused " + r.Path + " (" + (reply.Status == 403 ? "unknown UID" : "no free UID") + ")");
                    }
                });
            }
            this.After("/cgi-bin/login", (r, reply) => this.LogIfOk(reply, "access", "Log on " + r.User));
            this.After("/cgi-bin/logout", (r, reply) => this.LogIfOk(reply, "access", "Log off " + r.User));
            this.After("/cgi-bin/error_reset", (r, reply) => this.LogIfOk(reply, "error", "Error reset"));
            this.After("/cgi-bin/alarm_reset", (r, reply) => this.LogIfOk(reply, "event", "Alarm reset"));
            this.After("/cgi-bin/manual_alarm", (r, reply) => this.LogIfOk(reply, "event", "Manual alarm CH" + r.Arg("ch")));
        }

        private void LogIfOk(DeviceReply reply, string type, string text)
        {
            if (reply.Status == 200)
            {
                this.AddLog(type, text);
            }
        }

        /// <summary>Runs an action after the handler of a path (if there is one).</summary>
        private void After(string path, Action<DeviceRequest, DeviceReply> action)
        {
            Func<DeviceRequest, DeviceReply> inner;
            lock (this._handlers)
            {
                if (!this._handlers.TryGetValue(path, out inner))
                {
                    return;
                }
            }
            this.AddHandler(path, r =>
            {
                DeviceReply reply = inner(r) ?? DeviceReply.Code(404);
                action(r, reply);
                return reply;
            });
        }
    }
}
