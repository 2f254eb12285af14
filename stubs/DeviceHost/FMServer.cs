// Stand-in for the face-matching server (ASF900) on 127.0.0.1: answers the JSON parameter-info request
// (POST /ifurl/paraminfo, body {"auth":{"key":"..."}}) through the x-status and x-errorcode headers, from its own
// registration state. The key a client must send is the hex HMAC-SHA256 of the server's address under AuthKey.
// API: var fm = new FMServer("secret"); fm.Start(); int port = fm.Port; fm.AuthenticationEnabled = false; fm.Stop();
using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace DeviceHost
{
    /// <summary>Face-matching server stand-in.</summary>
    public class FMServer : IDisposable
    {
        /// <summary>Path of the parameter-info interface.</summary>
        public const string ParamInfoPath = "/ifurl/paraminfo";

        private readonly DeviceServer _http;

        public FMServer(string authKey, int port = 0)
        {
            this.AuthKey = authKey;
            this.AuthenticationEnabled = true;
            this._http = new DeviceServer(new DeviceIdentity { Name = "ASF900", UserName = null }, port);
            this._http.AddHandler(ParamInfoPath, this.ParamInfo);
        }

        /// <summary>Key the client's check key is derived from.</summary>
        public string AuthKey { get; set; }

        /// <summary>False: the server refuses authentication (x-errorcode 0601).</summary>
        public bool AuthenticationEnabled { get; set; }

        /// <summary>Requests answered with x-status OK.</summary>
        public int Accepted { get; private set; }

        public int Port
        {
            get { return this._http.Port; }
        }

        public void Start()
        {
            this._http.Start();
        }

        public void Stop()
        {
            this._http.Stop();
        }

        public void Dispose()
        {
            this.Stop();
        }

        /// <summary>The check key a client must send to a server reached at this address.</summary>
        public static string CheckKey(string authKey, string address)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(authKey)))
            {
                return string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(address)).Select(b => b.ToString("x2")));
            }
        }

        private DeviceReply ParamInfo(DeviceRequest request)
        {
            if (request.Method != "POST")
            {
                return DeviceReply.Code(405);
            }
            Match key = Regex.Match(Encoding.UTF8.GetString(request.Body), "\"auth\"\\s*:\\s*\\{\\s*\"key\"\\s*:\\s*\"([0-9a-f]*)\"");
            string errorCode = null;
            if (!key.Success)
            {
                errorCode = "0602";
            }
            else if (!this.AuthenticationEnabled)
            {
                errorCode = "0601";
            }
            else if (key.Groups[1].Value != CheckKey(this.AuthKey, "127.0.0.1"))
            {
                errorCode = "0603";
            }
            DeviceReply reply = DeviceReply.Text(errorCode == null ? "{\"result\":\"ok\",\"product\":\"ASF900\"}" : "{\"result\":\"ng\"}");
            reply.ContentType = "application/json";
            reply.Headers["x-status"] = errorCode == null ? "OK" : "NG";
            if (errorCode != null)
            {
                reply.Headers["x-errorcode"] = errorCode;
            }
            else
            {
                this.Accepted++;
            }
            return reply;
        }
    }
}
