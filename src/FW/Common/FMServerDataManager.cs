/*
 * Builds the URL of a face-matching server's interface from a host, a port and a path stored in
 * the constants file, with a debug log line for each call.
 */
using System;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// 顔照合 (FM) サーバー情報管理: インターフェースのURLは定数 "FMServerCGI_{製品}_{キー}" のパス
    /// </summary>
    public class FMServerDataManager
    {
        private static readonly Lazy<FMServerDataManager> _instance = new Lazy<FMServerDataManager>(() => new FMServerDataManager());

        private FMServerDataManager()
        {
        }

        /// <summary>インスタンス</summary>
        public static FMServerDataManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// FMサーバーのインターフェースURLを返す
        /// </summary>
        /// <param name="product">製品 (例 "ASF900")</param>
        /// <param name="ipAddress">サーバーのアドレス</param>
        /// <param name="port">サーバーのポート</param>
        /// <param name="key">インターフェース (例 "ifurl-paraminfo")</param>
        /// <returns>URL</returns>
        public string GetFMServerCGIInfo(string product, string ipAddress, int port, string key)
        {
            APLog.Print("Common", APLog.LogLevel.Debug, "FMServerDataManager.GetFMServerCGIInfo() " + product + " " + key);
            // For example, product "ASF900" and key "ifurl-paraminfo" look up
            // "FMServerCGI_ASF900_ifurl-paraminfo"; an absent key throws KeyNotFoundException from
            // ConstantManager.
            string path = ConstantManager.Instance.GetAsString("FMServerCGI_" + product + "_" + key);
            // GetLeftPart(Authority) yields scheme, host and port with no trailing slash (port 80
            // is left out as the http default), and the stored path is appended as it stands, so
            // it needs its own leading slash.
            return new UriBuilder(Uri.UriSchemeHttp, ipAddress, port).Uri.GetLeftPart(UriPartial.Authority) + path;
        }
    }
}
