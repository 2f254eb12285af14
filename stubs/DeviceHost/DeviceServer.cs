// Stand-in for a network camera, recorder, encoder, decoder, network microphone or CAL server: an HTTP server on
// 127.0.0.1 that answers the CGI paths of the library's CGI table (src/FW/CgiLib/CgiTable.xml) from its own state.
//
// API (in-process, for tests, the example and other stand-ins):
//   var dev = new DeviceServer(new DeviceIdentity { Mac = "00-80-45-12-34-56",
//                                                   Name = "WV-S1136", Version = "2.10" });   // optional 2nd arg: port
//   dev.Start();  int port = dev.Port;   ...   dev.Stop();      // Stop = device down (connection refused);
//                                                              // Start() again brings it back on the same port.
//   dev.Identity            who it is: MAC, NAME, VERSION, credentials (UserName/Password, Digest), GetInfo
//                           extras (Info), capability keys (Capability, RecCapability), channel count, settings.
//   dev.State               what the control CGIs changed (alarm, error, manual alarms, SD recording, privacy, auto
//                           start, JPEG quality, stream modes, internet mode, log-on UIDs, logs, secure info ...).
//   dev.Received            every request received, in order (DeviceRequest: Method, Path, Query, User, Body);
//                           dev.Count("/cgi-bin/alarm_reset") counts requests to one path.
//   dev.AddHandler(path, req => DeviceReply.Text("..."))   adds (or replaces) the handler of one CGI path.
//   class X : IDeviceHandlers { public void Register(DeviceServer dev) { dev.AddHandler(...); } }
//                           every such class in this assembly is applied to each new DeviceServer (extension hook,
//                           e.g. the SD-card CGIs); dev.Extra is a per-device bag for their state.
//   recorder.AttachCamera(ch, camera)   a camera behind a recorder: relay CGIs (get_camdata) and connection status.
// Authentication: Basic (Digest when Identity.Digest) with Identity.UserName/Password; anything else gets 401
// (Identity.UserName null: no authentication).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace DeviceHost
{
    /// <summary>Hook: every class of this assembly implementing it registers extra handlers on each new device.</summary>
    public interface IDeviceHandlers
    {
        void Register(DeviceServer device);
    }

    /// <summary>One HTTP request as the device saw it.</summary>
    public class DeviceRequest
    {
        public string Method { get; set; }
        /// <summary>Path without the query, e.g. "/cgi-bin/getinfo".</summary>
        public string Path { get; set; }
        /// <summary>Raw path and query as sent.</summary>
        public string RawUrl { get; set; }
        /// <summary>Query parameters, unescaped (case-insensitive names; a repeated name keeps the last value).</summary>
        public Dictionary<string, string> Query { get; set; }
        /// <summary>Authenticated user name (null when relayed by a recorder).</summary>
        public string User { get; set; }
        public byte[] Body { get; set; }
        public DeviceServer Device { get; set; }

        /// <summary>Query value or null.</summary>
        public string Arg(string name)
        {
            string value;
            return this.Query.TryGetValue(name, out value) ? value : null;
        }

        internal static DeviceRequest Parse(string method, string rawUrl)
        {
            var request = new DeviceRequest { Method = method, RawUrl = rawUrl, Body = new byte[0] };
            request.Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int q = rawUrl.IndexOf('?');
            request.Path = Uri.UnescapeDataString(q < 0 ? rawUrl : rawUrl.Substring(0, q));
            if (q >= 0)
            {
                foreach (string pair in rawUrl.Substring(q + 1).Split('&'))
                {
                    if (pair.Length == 0)
                    {
                        continue;
                    }
                    int eq = pair.IndexOf('=');
                    string name = eq < 0 ? pair : pair.Substring(0, eq);
                    string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                    request.Query[Uri.UnescapeDataString(name)] = Uri.UnescapeDataString(value.Replace('+', ' '));
                }
            }
            return request;
        }
    }

    /// <summary>A device's answer.</summary>
    public class DeviceReply
    {
        public int Status { get; set; } = 200;
        public byte[] Body { get; set; } = new byte[0];
        public string ContentType { get; set; } = "text/plain";
        public Dictionary<string, string> Headers { get; } = new Dictionary<string, string>();

        public static DeviceReply Text(string text, int status = 200)
        {
            return new DeviceReply { Status = status, Body = Encoding.UTF8.GetBytes(text ?? string.Empty) };
        }

        public static DeviceReply Html(string html)
        {
            return new DeviceReply { Body = Encoding.UTF8.GetBytes(html), ContentType = "text/html" };
        }

        public static DeviceReply Bytes(byte[] body, string contentType)
        {
            return new DeviceReply { Body = body, ContentType = contentType };
        }

        public static DeviceReply Code(int status)
        {
            return new DeviceReply { Status = status };
        }
    }

    /// <summary>
    /// The device: HTTP listener, authentication, routing by path to the handlers (DeviceCgis.cs and the hooks).
    /// </summary>
    public partial class DeviceServer : IDisposable
    {
        private const string Realm = "Lorvolin device";

        private readonly Dictionary<string, Func<DeviceRequest, DeviceReply>> _handlers =
            new Dictionary<string, Func<DeviceRequest, DeviceReply>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<DeviceRequest> _received = new List<DeviceRequest>();
        private readonly Dictionary<int, DeviceServer> _cameras = new Dictionary<int, DeviceServer>();
        private readonly HashSet<string> _nonces = new HashSet<string>();
        private HttpListener _listener;

        public DeviceServer(DeviceIdentity identity, int port = 0)
        {
            this.Identity = identity ?? new DeviceIdentity();
            this.State = new DeviceState();
            this.Extra = new Dictionary<string, object>();
            this.Port = port;
            this.RegisterCgis();
            foreach (Type type in typeof(DeviceServer).Assembly.GetTypes())
            {
                if (typeof(IDeviceHandlers).IsAssignableFrom(type) && type.IsClass && !type.IsAbstract)
                {
                    ((IDeviceHandlers)Activator.CreateInstance(type)).Register(this);
                }
            }
        }

        public DeviceIdentity Identity { get; private set; }

        public DeviceState State { get; private set; }

        /// <summary>Per-device state of handlers added through the hook.</summary>
        public Dictionary<string, object> Extra { get; private set; }

        /// <summary>TCP port (chosen at the first Start when 0 was given).</summary>
        public int Port { get; private set; }

        /// <summary>True while listening.</summary>
        public bool IsRunning
        {
            get { return this._listener != null; }
        }

        /// <summary>Requests received so far, in order.</summary>
        public DeviceRequest[] Received
        {
            get { lock (this._received) { return this._received.ToArray(); } }
        }

        /// <summary>Number of requests received on a path.</summary>
        public int Count(string path)
        {
            return this.Received.Count(r => string.Equals(r.Path, path, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Adds or replaces the handler of a path.</summary>
        public void AddHandler(string path, Func<DeviceRequest, DeviceReply> handler)
        {
            lock (this._handlers)
            {
                this._handlers[path] = handler;
            }
        }

        /// <summary>Puts a camera behind this recorder on a channel.</summary>
        public void AttachCamera(int ch, DeviceServer camera)
        {
            lock (this._cameras)
            {
                this._cameras[ch] = camera;
            }
        }

        /// <summary>The camera on a channel, or null.</summary>
        public DeviceServer CameraOn(int ch)
        {
            lock (this._cameras)
            {
                DeviceServer camera;
                return this._cameras.TryGetValue(ch, out camera) ? camera : null;
            }
        }

        public void Start()
        {
            if (this._listener != null)
            {
                return;
            }
            if (this.Port == 0)
            {
                this.Port = FreePort();
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + this.Port + "/");
            listener.Start();
            this._listener = listener;
            listener.BeginGetContext(this.OnContext, listener);
        }

        public void Stop()
        {
            HttpListener listener = this._listener;
            this._listener = null;
            if (listener != null)
            {
                try
                {
                    listener.Stop();
                    listener.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>A free TCP port on 127.0.0.1.</summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Answers a request already authenticated (a recorder relaying to its camera does this in-process).
        /// </summary>
        public DeviceReply Dispatch(string method, string rawUrl)
        {
            if (!this.IsRunning)
            {
                return DeviceReply.Code(503);
            }
            return this.Handle(DeviceRequest.Parse(method, rawUrl));
        }

        private DeviceReply Handle(DeviceRequest request)
        {
            request.Device = this;
            lock (this._received)
            {
                this._received.Add(request);
            }
            Func<DeviceRequest, DeviceReply> handler;
            lock (this._handlers)
            {
                this._handlers.TryGetValue(request.Path, out handler);
            }
            if (handler == null)
            {
                return DeviceReply.Code(404);
            }
            lock (this.State)
            {
                return handler(request) ?? DeviceReply.Code(404);
            }
        }

        private void OnContext(IAsyncResult ar)
        {
            var listener = (HttpListener)ar.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(ar);
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                listener.BeginGetContext(this.OnContext, listener);
            }
            catch (Exception)
            {
            }
            ThreadPool.QueueUserWorkItem(_ => this.Serve(context));
        }

        private void Serve(HttpListenerContext context)
        {
            DeviceReply reply;
            try
            {
                HttpListenerRequest req = context.Request;
                DeviceRequest request = DeviceRequest.Parse(req.HttpMethod, req.RawUrl);
                using (var body = new MemoryStream())
                {
                    req.InputStream.CopyTo(body);
                    request.Body = body.ToArray();
                }
                request.User = this.Identity.UserName == null
                    ? string.Empty
                    : this.Authenticate(req.HttpMethod, req.Headers["Authorization"]);
                if (request.User == null)
                {
                    reply = DeviceReply.Text("401 Unauthorized", 401);
                    reply.Headers["WWW-Authenticate"] = this.Identity.Digest
                        ? "Digest realm=\"" + Realm + "\", nonce=\"" + this.NewNonce() + "\", qop=\"auth\", algorithm=MD5"
                        : "Basic realm=\"" + Realm + "\"";
                }
                else
                {
                    reply = this.Handle(request);
                }
            }
            catch (Exception ex)
            {
                reply = DeviceReply.Text(ex.Message, 500);
            }
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                foreach (KeyValuePair<string, string> header in reply.Headers)
                {
                    response.Headers[header.Key] = header.Value;
                }
                byte[] body = reply.Status == 204 ? new byte[0] : (reply.Body ?? new byte[0]);
                response.ContentLength64 = body.Length;
                if (body.Length > 0)
                {
                    response.OutputStream.Write(body, 0, body.Length);
                }
                response.OutputStream.Close();
                response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>User name when the Authorization header carries the device's credentials, else null.</summary>
        private string Authenticate(string method, string authorization)
        {
            if (string.IsNullOrEmpty(authorization))
            {
                return null;
            }
            if (!this.Identity.Digest && authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                string pair;
                try
                {
                    pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
                }
                catch (FormatException)
                {
                    return null;
                }
                return pair == this.Identity.UserName + ":" + this.Identity.Password ? this.Identity.UserName : null;
            }
            if (this.Identity.Digest && authorization.StartsWith("Digest ", StringComparison.OrdinalIgnoreCase))
            {
                Dictionary<string, string> p = ParseDigest(authorization.Substring(7));
                string user, nonce, uri, response;
                if (!p.TryGetValue("username", out user) || !p.TryGetValue("nonce", out nonce)
                    || !p.TryGetValue("uri", out uri) || !p.TryGetValue("response", out response))
                {
                    return null;
                }
                lock (this._nonces)
                {
                    if (!this._nonces.Contains(nonce))
                    {
                        return null;
                    }
                }
                string ha1 = Md5(user + ":" + Realm + ":" + this.Identity.Password);
                string ha2 = Md5(method + ":" + uri);
                string qop;
                string expected = p.TryGetValue("qop", out qop)
                    ? Md5(ha1 + ":" + nonce + ":" + p["nc"] + ":" + p["cnonce"] + ":" + qop + ":" + ha2)
                    : Md5(ha1 + ":" + nonce + ":" + ha2);
                return user == this.Identity.UserName && expected == response ? user : null;
            }
            return null;
        }

        private string NewNonce()
        {
            string nonce = Guid.NewGuid().ToString("N");
            lock (this._nonces)
            {
                this._nonces.Add(nonce);
            }
            return nonce;
        }

        private static Dictionary<string, string> ParseDigest(string text)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            int i = 0;
            while (i < text.Length)
            {
                int eq = text.IndexOf('=', i);
                if (eq < 0)
                {
                    break;
                }
                string name = text.Substring(i, eq - i).Trim(' ', ',');
                string value;
                if (eq + 1 < text.Length && text[eq + 1] == '"')
                {
                    int end = text.IndexOf('"', eq + 2);
                    value = text.Substring(eq + 2, end - eq - 2);
                    i = end + 1;
                }
                else
                {
                    int end = text.IndexOf(',', eq + 1);
                    if (end < 0)
                    {
                        end = text.Length;
                    }
                    value = text.Substring(eq + 1, end - eq - 1).Trim();
                    i = end;
                }
                result[name] = value;
                i++;
            }
            return result;
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }
    }
}
