/*
 * Sends JSON requests to the face-matching server and turns transport failures into the same
 * header fields that the server's replies use. SetCheckKey must run first: it stores in a static
 * field an HMAC-SHA256 of the server address, keyed with a configured constant, and
 * CreateJsonOnlyAuth puts that value into the request body. PostJson posts the body, copies
 * x-status and x-errorcode into the caller's InterfaceHeader, and returns the response text. Its
 * certificate callback records a reason through CheckCertificate, and the catch block uses that
 * reason to report a rejected certificate separately from a refused HTTPS connection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;

namespace ASM970.control.GUI.FMPanel.FaceMatching.Utilitys
{
    /// <summary>
    /// 顔照合サーバーへの JSON 要求。認証キーは接続先アドレスの HMAC-SHA256 (鍵は定数 "FMServerAuthKey")。
    /// </summary>
    public class JsonUtil
    {
        /// <summary>
        /// This field is static, so all instances share it. It stays empty until SetCheckKey runs,
        /// and bodies built before then carry an empty key.
        /// </summary>
        private static string _checkKey = string.Empty;

        /// <summary>
        /// 接続先サーバーのアドレスから認証キーを作る
        /// </summary>
        public static void SetCheckKey(string ipAddress)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ConstantManager.Instance.GetAsString("FMServerAuthKey"))))
            {
                // Each hash byte becomes two lowercase hex digits, so the 32-byte digest gives a
                // 64-character key.
                _checkKey = string.Concat(hmac.ComputeHash(Encoding.UTF8.GetBytes(ipAddress)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// 認証情報だけの要求本文
        /// </summary>
        public string CreateJsonOnlyAuth()
        {
            // The key is inserted without JSON escaping; it holds only hex digits.
            return "{\"auth\":{\"key\":\"" + _checkKey + "\"}}";
        }

        /// <summary>
        /// JSON を POST し, 応答ヘッダ (x-status, x-errorcode) を header に入れて応答本文を返す。
        /// HTTPS で接続できないときは x-status に REG_FACE_HTTPS_CONNECTION_REFUSED, 証明書エラーは x-errorcode に入れる。
        /// それ以外の通信エラーは WebException。
        /// </summary>
        /// <param name="url">URL</param>
        /// <param name="body">要求本文</param>
        /// <param name="header">応答ヘッダ</param>
        /// <param name="keepAlive">接続を維持する</param>
        public string PostJson(string url, string body, InterfaceHeader header, bool keepAlive)
        {
            APLog.Print("FaceMatching", APLog.LogLevel.Debug, "JsonUtil.PostJson() " + url);

            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            request.KeepAlive = keepAlive;
            // A null proxy makes the request go directly to the server.
            request.Proxy = null;
            // The timeout in milliseconds comes from the same CgiTimeout constant that CgiSender
            // uses.
            request.Timeout = ConstantManager.Instance.GetAsInt("CgiTimeout");
            string certificateError = null;
            request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
            {
                // The reason is kept in a local variable captured by the lambda, so the catch
                // block below can read it after GetResponse fails.
                certificateError = CheckCertificate(certificate, errors);
                return certificateError == null;
            };
            byte[] data = Encoding.UTF8.GetBytes(body);
            // ContentLength is the UTF-8 byte count, not the character count; for example, "é"
            // counts as 2.
            request.ContentLength = data.Length;

            HttpWebResponse response;
            try
            {
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                // HTTP error statuses still carry a response, so they fall through and have their
                // headers and body read like a success.
                response = ex.Response as HttpWebResponse;
                if (response == null)
                {
                    if (certificateError != null)
                    {
                        // A certificate reason leaves XStatus empty, puts the reason in
                        // XErrorCode, and returns an empty body.
                        header.XStatus = new[] { string.Empty };
                        header.XErrorCode = new[] { certificateError };
                        return string.Empty;
                    }
                    if (request.RequestUri.Scheme == Uri.UriSchemeHttps)
                    {
                        // Only XStatus is set here, so XErrorCode keeps whatever the caller's
                        // header already held.
                        header.XStatus = new[] { FaceMatchingConst.REG_FACE_HTTPS_CONNECTION_REFUSED };
                        return string.Empty;
                    }
                    // Failures on a plain HTTP URL with no response are rethrown unchanged.
                    throw;
                }
            }

            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // GetValues returns null when a header is absent, and the defaults then match
                // those of the InterfaceHeader constructor.
                header.XStatus = response.Headers.GetValues("x-status") ?? new[] { string.Empty };
                header.XErrorCode = response.Headers.GetValues("x-errorcode") ?? new string[0];
                return reader.ReadToEnd();
            }
        }

        private static string CheckCertificate(X509Certificate certificate, SslPolicyErrors errors)
        {
            // The checks run in a fixed order, and the first match wins. A certificate that is
            // both out of date and for the wrong name gives EXPIRED_DATE. Null means the
            // certificate is accepted.
            if (certificate == null || (errors & SslPolicyErrors.RemoteCertificateNotAvailable) != 0)
            {
                return FaceMatchingConst.REG_FACE_CERTIFICATION_ERROS;
            }
            var certificate2 = new X509Certificate2(certificate);
            // The validity window is compared in local time.
            if (DateTime.Now < certificate2.NotBefore || certificate2.NotAfter < DateTime.Now)
            {
                return FaceMatchingConst.REG_FACE_EXPIRED_DATE;
            }
            if ((errors & SslPolicyErrors.RemoteCertificateNameMismatch) != 0)
            {
                return FaceMatchingConst.REG_FACE_NAME_MISMATCH;
            }
            if ((errors & SslPolicyErrors.RemoteCertificateChainErrors) != 0)
            {
                return FaceMatchingConst.REG_FACE_CERTIFICATION_ERROS;
            }
            return null;
        }
    }
}
