/*
 * Sends CGI requests to devices by CGI-ID. The singleton is created on first use of Instance, and
 * its constructor reads the table once, grouping rows by Id so that one ID can have several
 * versions. Call finds the row, fills the path's {n} placeholders, builds an http or https URI
 * from the connection, adds credentials and a certificate callback, and reads the whole response
 * whatever its status. The body then goes to an analyzer created by reflection for each call;
 * analyzers implementing ICgiDlRetAnalyzer also get the raw bytes, and others get only the text.
 * Failures with no response are rethrown, and for HTTPS they carry an errcode in Data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.FW.CgiLib
{
    /// <summary>
    /// CGI送信: CGI-ID を CGIテーブル (CgiTable.xml, アセンブリと同じフォルダ) でメソッド, パス, 解析クラスに引き,
    /// HTTP(S) で送り, 応答 (401/403/404/204 を含む) を解析クラスに渡す。通信できないときは WebException
    /// (HTTPSの失敗は Data["errcode"] に CgiHelper.WebExceptionErrorCode または 0x04 (証明書名不一致) の int;
    /// 0x01 証明書なし, 0x02 期限切れ, 0x04 名前不一致, 0x08 タイムアウト, 0x10 HTTPS接続エラー)。
    /// </summary>
    public class CgiSender
    {
        /// <summary>CGIテーブルのファイル名</summary>
        public const string TableFileName = "CgiTable.xml";

        /// <summary>証明書名不一致 (errcode)</summary>
        private const int ErrCodeNameMismatch = 0x04;

        /// <summary>
        /// Lazy runs the constructor once across threads. If loading the table throws, Lazy caches
        /// that exception and every later use of Instance throws it again.
        /// </summary>
        private static readonly Lazy<CgiSender> _instance = new Lazy<CgiSender>(() => new CgiSender());
        /// <summary>
        /// Random is not thread-safe, so GetRandomValue locks on it.
        /// </summary>
        private static readonly Random _random = new Random();
        /// <summary>
        /// Matches placeholders such as {0} or {12}, and captures the index digits.
        /// </summary>
        private static readonly Regex _placeholder = new Regex(@"\{(\d+)\}");

        /// <summary>
        /// Keys are matched case-sensitively. Each list keeps the rows for one Id in file order.
        /// </summary>
        private readonly Dictionary<string, List<CgiDefinition>> _table = new Dictionary<string, List<CgiDefinition>>();

        private CgiSender()
        {
            XElement root = XDocument.Load(Path.Combine(ConstantManager.GetAssemblyPath(), TableFileName)).Root;
            string analyzerNamespace = (string)root.Attribute("AnalyzerNamespace");
            foreach (XElement cgi in root.Elements("Cgi"))
            {
                string analyzer = (string)cgi.Attribute("Analyzer");
                // A name with no dot gets the root's namespace prefixed: with AnalyzerNamespace
                // "N", Analyzer "X" becomes "N.X", while "A.B" is left unchanged.
                if (analyzer != null && analyzer.IndexOf('.') < 0 && analyzerNamespace != null)
                {
                    analyzer = analyzerNamespace + "." + analyzer;
                }
                // Method defaults to GET and is upper-cased. Version is parsed with the invariant
                // culture and defaults to 1; a Version that is not a number throws FormatException
                // and stops the whole table load.
                var definition = new CgiDefinition
                {
                    Method = ((string)cgi.Attribute("Method") ?? "GET").ToUpperInvariant(),
                    Path = (string)cgi.Attribute("Path"),
                    Analyzer = analyzer,
                    Version = float.Parse((string)cgi.Attribute("Version") ?? "1", CultureInfo.InvariantCulture)
                };
                string id = (string)cgi.Attribute("Id");
                List<CgiDefinition> list;
                // A row with no Id attribute gives a null key, which the dictionary rejects with
                // an exception.
                if (!this._table.TryGetValue(id, out list))
                {
                    this._table[id] = list = new List<CgiDefinition>();
                }
                list.Add(definition);
            }
        }

        /// <summary>インスタンス</summary>
        public static CgiSender Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// キャッシュ回避用の乱数 (CGIの最後の引数)
        /// </summary>
        public static string GetRandomValue
        {
            get
            {
                lock (_random)
                {
                    // Gives a value from 0 to int.MaxValue - 1, formatted without culture-specific
                    // characters.
                    return _random.Next(0, int.MaxValue).ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// CGIを送り, 解析結果を返す
        /// </summary>
        /// <param name="conn">接続先</param>
        /// <param name="cgiId">CGI-ID</param>
        /// <param name="args">引数 (パスの {n} にそのまま入る)</param>
        /// <returns>解析クラスの結果 (解析クラスが無ければ応答本文)</returns>
        public object CallCgi(HttpConnection conn, string cgiId, params string[] args)
        {
            // This overload always selects the version-1 row.
            return this.CallCgi(conn, cgiId, 1f, args);
        }

        /// <summary>
        /// CGIテーブルの版を指定してCGIを送り, 解析結果を返す
        /// </summary>
        public object CallCgi(HttpConnection conn, string cgiId, float version, params string[] args)
        {
            // The timeout comes from the CgiTimeout constant, and no extra headers are sent.
            return this.Call(conn, cgiId, version, ConstantManager.Instance.GetAsInt("CgiTimeout"), null, args);
        }

        /// <summary>
        /// ダウンロード (画像, ファイル) のCGIを送り, 解析結果 (Bitmap, SDDlData ...) を返す
        /// </summary>
        /// <param name="conn">接続先</param>
        /// <param name="cgiId">CGI-ID</param>
        /// <param name="version">CGIテーブルの版</param>
        /// <param name="timeout">タイムアウト (ms)</param>
        /// <param name="headers">追加の要求ヘッダ (null 可)</param>
        /// <param name="args">引数</param>
        public dynamic CallDlCgi(HttpConnection conn, string cgiId, float version, int timeout, Dictionary<string, string> headers, params string[] args)
        {
            return this.Call(conn, cgiId, version, timeout, headers, args);
        }

        /// <summary>
        /// CGIのパスを作り, 別のCGIの引数に入れられるようにエスケープする (レコーダー経由のカメラCGI)
        /// </summary>
        public string MaskCgiString(string cgiId, params string[] args)
        {
            // The whole path is escaped, slashes and query characters included: "/a?b=1" becomes
            // "%2Fa%3Fb%3D1". The version-1 row is always used.
            return Uri.EscapeDataString(BuildPath(this.Find(cgiId, 1f), args));
        }

        private CgiDefinition Find(string cgiId, float version)
        {
            List<CgiDefinition> list;
            // An empty or unknown ID throws before any network work.
            if (string.IsNullOrEmpty(cgiId) || !this._table.TryGetValue(cgiId, out list))
            {
                throw new ArgumentException("CGI-ID not in " + TableFileName + ": " + cgiId, "cgiId");
            }
            // The version must match exactly; otherwise the first row in file order is used. With
            // rows for 1 and 2, asking for 1.5 gives whichever of those rows is listed first.
            return list.FirstOrDefault(d => d.Version == version) ?? list[0];
        }

        private static string BuildPath(CgiDefinition definition, string[] args)
        {
            // Null args are treated as no arguments.
            args = args ?? new string[0];
            return _placeholder.Replace(definition.Path, m =>
            {
                int index = int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
                // Missing or null arguments become empty, and values are inserted without
                // escaping: "/x?a={0}&b={2}" with args ["u"] gives "/x?a=u&b=".
                return index < args.Length ? args[index] ?? string.Empty : string.Empty;
            });
        }

        private object Call(HttpConnection conn, string cgiId, float version, int timeout, Dictionary<string, string> headers, string[] args)
        {
            APLog.Print("CgiLib", APLog.LogLevel.Debug, "CgiSender.Call() " + cgiId);
            if (conn == null)
            {
                throw new ArgumentNullException("conn");
            }
            CgiDefinition definition = this.Find(cgiId, version);
            // The path is appended straight after the port, so table paths must begin with "/".
            var uri = new Uri((conn.Ssl ? "https://" : "http://") + conn.HostName + ":" + conn.Port.ToString(CultureInfo.InvariantCulture)
                + BuildPath(definition, args));

            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = definition.Method;
            request.Timeout = timeout;
            // The same limit applies to connecting and to each read or write of the streams.
            request.ReadWriteTimeout = timeout;
            request.KeepAlive = conn.KeepAlive;
            // Redirects are not followed, so a 3xx response reaches the analyzer.
            request.AllowAutoRedirect = false;
            request.Proxy = conn.ProxySetting ? new WebProxy(conn.ProxyName, conn.ProxyPort) : null;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // The indexer overwrites an existing value. Restricted headers such as
                    // Content-Length cannot be set this way and throw.
                    request.Headers[header.Key] = header.Value;
                }
            }
            bool credentialsSent = false;
            // Credentials are added only when the connection has an authentication type and a user
            // name. credentialsSent lets a later 401 count as an authentication error.
            if (conn.Authentication != HttpConnection.AuthenticationType.none && !string.IsNullOrEmpty(conn.UserName))
            {
                string password = SecureStringConverter.Decode(conn.Password);
                if (conn.Authentication == HttpConnection.AuthenticationType.digest)
                {
                    // For Digest, the framework answers the server's challenge. Basic, below, is
                    // sent up front with the first request.
                    request.Credentials = new CredentialCache { { uri, "Digest", new NetworkCredential(conn.UserName, password) } };
                }
                else
                {
                    request.Headers[HttpRequestHeader.Authorization] = "Basic "
                        + Convert.ToBase64String(Encoding.UTF8.GetBytes(conn.UserName + ":" + password));
                }
                credentialsSent = true;
            }
            // Captured by the callback and set for this request only. It stays 0 for plain HTTP.
            int certificateError = 0;
            if (conn.Ssl)
            {
                request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                {
                    certificateError = CheckCertificate(conn, certificate, errors);
                    return certificateError == 0;
                };
            }
            if (definition.Method == "POST")
            {
                // A POST with no body still needs ContentLength 0.
                request.ContentLength = 0;
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // HTTP error statuses such as 401, 403 or 404 arrive as a WebException with a
                // response and are handled like any other reply below.
                response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    APLog.Print("CgiLib", APLog.LogLevel.Debug, "CgiSender.Call() " + cgiId + " " + ex.Status + " " + ex.Message);
                    if (conn.Ssl)
                    {
                        // A recorded certificate reason takes priority. Otherwise a timeout gives
                        // 0x08, and any other failure gives 0x10: an expired certificate gives
                        // 0x02 even though the failure is not a timeout.
                        ex.Data["errcode"] = certificateError != 0 ? certificateError
                            : ex.Status == WebExceptionStatus.Timeout ? (int)CgiHelper.WebExceptionErrorCode.SSLErrorTimeOut
                            : (int)CgiHelper.WebExceptionErrorCode.HttpsProtocolError;
                    }
                    // A bare throw keeps the original stack trace.
                    throw;
                }
            }

            byte[] body;
            HttpStatusCode statusCode;
            using (response)
            using (var buffer = new MemoryStream())
            {
                statusCode = response.StatusCode;
                using (Stream stream = response.GetResponseStream())
                {
                    // The whole body is read into memory before the response is disposed,
                    // downloads included.
                    stream.CopyTo(buffer);
                }
                body = buffer.ToArray();
            }
            // The body is decoded as UTF-8 even when it is binary; download analyzers also receive
            // the raw bytes.
            string text = Encoding.UTF8.GetString(body);
            bool authenticationErr = statusCode == HttpStatusCode.Unauthorized && credentialsSent;
            APLog.Print("CgiLib", APLog.LogLevel.Debug, "CgiSender.Call() " + cgiId + " " + (int)statusCode);

            if (definition.Analyzer == null)
            {
                return text;
            }
            // A new analyzer is created for each call, so analyzers keep no state between calls.
            object analyzer = CreateAnalyzer(definition.Analyzer);
            var dlAnalyzer = analyzer as ICgiDlRetAnalyzer;
            if (dlAnalyzer != null)
            {
                return dlAnalyzer.Analyze(text, body, statusCode, authenticationErr);
            }
            // A type implementing neither analyzer interface makes this cast throw
            // InvalidCastException.
            return ((ICgiRetAnalyzer)analyzer).Analyze(text, statusCode, authenticationErr);
        }

        private static object CreateAnalyzer(string typeName)
        {
            // This assembly is searched first. Type.GetType is told to throw if the name is still
            // not found, and nonPublic true allows a private parameterless constructor.
            Type type = typeof(CgiSender).Assembly.GetType(typeName) ?? Type.GetType(typeName, true);
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// 機器の証明書を調べ, 受け入れるなら 0, 拒否するなら errcode を返す (信頼された証明書チェーンのものだけを受け入れる)。
        /// 期限が近ければ接続先の UntilCertificateExpirationDate に期限を入れる。
        /// </summary>
        private static int CheckCertificate(HttpConnection conn, X509Certificate certificate, SslPolicyErrors errors)
        {
            // The first failing check decides the code. A certificate is accepted only when the
            // validity window, the name and the chain all pass.
            if (certificate == null || (errors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {
                return (int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate;
            }
            var certificate2 = new X509Certificate2(certificate);
            DateTime now = DateTime.Now;
            if (now < certificate2.NotBefore || certificate2.NotAfter < now)
            {
                return (int)CgiHelper.WebExceptionErrorCode.SSLCertExpired;
            }
            if ((errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
            {
                return ErrCodeNameMismatch;
            }
            if ((errors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                return (int)CgiHelper.WebExceptionErrorCode.SSLErrorCertificate;
            }
            int noticeDays = ConstantManager.Instance.GetAsInt("CertificateExpirationNoticeDays");
            // This is set only for accepted certificates. With 30 notice days, a NotAfter 20 days
            // away is stored, while one 40 days away clears the value to null.
            conn.UntilCertificateExpirationDate = certificate2.NotAfter <= now.AddDays(noticeDays) ? certificate2.NotAfter : (DateTime?)null;
            return 0;
        }

        /// <summary>CGIテーブルの1行</summary>
        private sealed class CgiDefinition
        {
            public string Method { get; set; }

            public string Path { get; set; }

            public string Analyzer { get; set; }

            public float Version { get; set; }
        }
    }
}
