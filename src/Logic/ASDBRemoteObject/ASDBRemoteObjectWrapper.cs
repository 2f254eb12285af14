/*
 * Gives static, status-returning access to the ASDB server's remote object over a .NET Remoting
 * TCP channel. Every remote operation goes through Call, which registers the client channel once
 * and builds the tcp URL from the lazily loaded address and port. Call then runs the given
 * delegate on a proxy and turns any exception into Failed. Getters copy results into their ref
 * arguments only on success. The site list lives in memory from a load, through local edits, to a
 * write, guarded by the same lock as the settings and the channel setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Xml.Linq;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.Logic.DataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;

namespace Lorvolin.Bus.Asx.Logic.ASDBRemoteObject
{
    /// <summary>
    /// ASDBサーバーのリモートオブジェクト (IASDBRemoteObject) を .NET Remoting (TCP) で呼ぶラッパー。
    /// サーバーの場所は定数 ASDBServerAddress / ASDBServerPort (ServerAddress / ServerPort で変更可)。
    /// IEモードのサイトリストは Load で読み込み、Add / Del で編集し、Write で保存する。
    /// </summary>
    public static class ASDBRemoteObjectWrapper
    {
        /// <summary>リモートオブジェクトの URI</summary>
        public const string ObjectUri = "ASDBRemoteObject";

        /// <summary>
        /// Name used to find an already registered client channel, so the channel is registered
        /// only once per process.
        /// </summary>
        private const string ClientChannelName = "ASDBRemoteObjectWrapper";

        private static readonly object _lock = new object();

        private static string _serverAddress;

        private static int _serverPort;

        /// <summary>
        /// Set once the constants have been read, so they are read at most once.
        /// </summary>
        private static bool _settingsLoaded;

        /// <summary>
        /// Null until the site list is loaded or first edited; SiteListRoot then supplies an empty
        /// list.
        /// </summary>
        private static XDocument _siteList;

        /// <summary>ASDBサーバーのアドレス (既定は定数 ASDBServerAddress)</summary>
        public static string ServerAddress
        {
            get { LoadSettings(); return _serverAddress; }
            // Loading first keeps a later first read from overwriting the value set here.
            set { LoadSettings(); _serverAddress = value; }
        }

        /// <summary>ASDBサーバーのポート (既定は定数 ASDBServerPort)</summary>
        public static int ServerPort
        {
            get { LoadSettings(); return _serverPort; }
            set { LoadSettings(); _serverPort = value; }
        }

        /// <summary>
        /// ネットワークエラーログを追加する (発生日時は現在)
        /// </summary>
        public static ASDBRemoteObjectStatusKind AddNetworkErrorLog(string messageId, int equipmentId, int cameraId)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.AddNetworkErrorLog() " + messageId);
            // Taking the time once keeps the GMT, the summer-time flag and the zone from the same
            // moment.
            AsDateTime now = AsDateTime.FromNow();
            return Call(remote => remote.AddNetworkErrorLog(now.Gmt, messageId, equipmentId, cameraId, now.Summertime, now.TimeZone));
        }

        /// <summary>
        /// ネットワークエラーログを追加する
        /// </summary>
        public static ASDBRemoteObjectStatusKind AddNetworkErrorLog(DateTime gmt, string messageId, int equipmentId, int cameraId, bool summertime, int timeZone)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.AddNetworkErrorLog() " + messageId);
            return Call(remote => remote.AddNetworkErrorLog(gmt, messageId, equipmentId, cameraId, summertime, timeZone));
        }

        /// <summary>
        /// システムエラーログを追加する (発生日時は現在)
        /// </summary>
        public static ASDBRemoteObjectStatusKind AddSystemErrorLogExt(string messageId, int equipmentId, int cameraId, string userName)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.AddSystemErrorLogExt() " + messageId);
            AsDateTime now = AsDateTime.FromNow();
            return Call(remote => remote.AddSystemErrorLog(now.Gmt, messageId, equipmentId, cameraId, now.Summertime, now.TimeZone, userName));
        }

        /// <summary>
        /// 機器のカメラ一覧を取得する
        /// </summary>
        public static ASDBRemoteObjectStatusKind GetCameraList(int equipmentId, ref Collection<CameraModel> cameraList)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.GetCameraList() " + equipmentId);
            Collection<CameraModel> list = null;
            // The lambda stores the result in a local, and the ref argument is written only on
            // success, so on failure the caller keeps its old list. A null returned on success is
            // passed through.
            ASDBRemoteObjectStatusKind ret = Call(remote => list = remote.GetCameraList(equipmentId));
            if (ret == ASDBRemoteObjectStatusKind.Succeeded)
            {
                cameraList = list;
            }
            return ret;
        }

        /// <summary>
        /// ディレクトリサービス接続設定を取得する
        /// </summary>
        public static ASDBRemoteObjectStatusKind GetADConnectInfo(ref ADConnectModel adConnect)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.GetADConnectInfo()");
            ADConnectModel model = null;
            // As with the camera list, adConnect is left unchanged unless the call succeeds.
            ASDBRemoteObjectStatusKind ret = Call(remote => model = remote.GetADConnectInfo());
            if (ret == ASDBRemoteObjectStatusKind.Succeeded)
            {
                adConnect = model;
            }
            return ret;
        }

        /// <summary>
        /// 全ユーザーを取得する
        /// </summary>
        public static ASDBRemoteObjectStatusKind GetAllUserInfo(ref List<UserDataModel> users)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.GetAllUserInfo()");
            List<UserDataModel> list = null;
            ASDBRemoteObjectStatusKind ret = Call(remote => list = remote.GetAllUserInfo());
            if (ret == ASDBRemoteObjectStatusKind.Succeeded)
            {
                users = list;
            }
            return ret;
        }

        /// <summary>
        /// IEモードのサイトリストを読み込む (失敗時は空のリスト)
        /// </summary>
        public static ASDBRemoteObjectStatusKind LoadEnterpriseModeSiteList()
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.LoadEnterpriseModeSiteList()");
            string xml = null;
            // The remote call runs outside the lock; only the swap of _siteList is locked.
            ASDBRemoteObjectStatusKind ret = Call(remote => xml = remote.GetEnterpriseModeSiteList());
            lock (_lock)
            {
                // A failed or empty reply still replaces the list with an empty one at version 0,
                // dropping unsaved edits. Malformed XML makes Parse throw to the caller, because
                // the parse runs outside Call.
                _siteList = string.IsNullOrEmpty(xml)
                    ? new XDocument(new XElement("site-list", new XAttribute("version", 0)))
                    : XDocument.Parse(xml);
            }
            return ret;
        }

        /// <summary>
        /// IEモードのサイトリストにサイトを加える
        /// </summary>
        /// <param name="url">サイト (ホスト名)</param>
        /// <param name="compatMode">互換モード (Default、IE11 など)</param>
        /// <param name="openIn">開くブラウザ (IE11 など)</param>
        /// <returns>加えたら true (既にあれば false)</returns>
        public static bool AddEnterpriseModeSiteList(string url, string compatMode, string openIn)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.AddEnterpriseModeSiteList() " + url);
            lock (_lock)
            {
                XElement root = SiteListRoot();
                // Duplicates are found by exact, case-sensitive comparison of the url attribute:
                // adding "host1" twice returns true, then false.
                if (root.Elements("site").Any(site => (string)site.Attribute("url") == url))
                {
                    return false;
                }
                // The new site is appended as a site element with url, compat-mode and open-in
                // children; nothing is saved until Write.
                root.Add(new XElement("site", new XAttribute("url", url),
                    new XElement("compat-mode", compatMode),
                    new XElement("open-in", openIn)));
                return true;
            }
        }

        /// <summary>
        /// IEモードのサイトリストからサイトを外す
        /// </summary>
        /// <param name="url">サイト (ホスト名)</param>
        /// <returns>外したら true</returns>
        public static bool DelEnterpriseModeSiteList(string url)
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.DelEnterpriseModeSiteList() " + url);
            lock (_lock)
            {
                // ToList collects the matches before removal, because removing while the lazy
                // query is enumerated would disturb it. All duplicates are removed, and finding
                // none gives false.
                List<XElement> sites = SiteListRoot().Elements("site").Where(site => (string)site.Attribute("url") == url).ToList();
                sites.ForEach(site => site.Remove());
                return sites.Count > 0;
            }
        }

        /// <summary>
        /// IEモードのサイトリストを保存する (版数を1つ上げる)
        /// </summary>
        /// <returns>保存できたら true</returns>
        public static bool WriteEnterpriseModeSiteList()
        {
            APLog.Print("ASDBRemoteObject", APLog.LogLevel.DEBUG, "ASDBRemoteObjectWrapper.WriteEnterpriseModeSiteList()");
            string xml;
            lock (_lock)
            {
                XElement root = SiteListRoot();
                // The version goes up in memory before sending, so version 3 is sent as 4 and
                // stays 4 even if the send fails. A missing attribute counts as 0, and a
                // non-integer one throws.
                root.SetAttributeValue("version", ((int?)root.Attribute("version") ?? 0) + 1);
                // The document is serialized inside the lock and sent outside it, so edits made
                // during the send are not included.
                xml = _siteList.ToString();
            }
            return Call(remote => remote.SetEnterpriseModeSiteList(xml)) == ASDBRemoteObjectStatusKind.Succeeded;
        }

        /// <summary>
        /// Callers hold _lock; this creates an empty list at version 0 when nothing has been
        /// loaded.
        /// </summary>
        private static XElement SiteListRoot()
        {
            if (_siteList == null)
            {
                _siteList = new XDocument(new XElement("site-list", new XAttribute("version", 0)));
            }
            return _siteList.Root;
        }

        private static void LoadSettings()
        {
            lock (_lock)
            {
                // ASDBServerAddress and ASDBServerPort are read together, once; after that the
                // fields change only through the setters.
                if (!_settingsLoaded)
                {
                    _serverAddress = ConstantManager.Instance.GetAsString("ASDBServerAddress");
                    _serverPort = ConstantManager.Instance.GetAsInt("ASDBServerPort");
                    _settingsLoaded = true;
                }
            }
        }

        /// <summary>
        /// リモートオブジェクトを呼ぶ (例外はログに残して Failed)
        /// </summary>
        private static ASDBRemoteObjectStatusKind Call(Action<IASDBRemoteObject> call)
        {
            try
            {
                lock (_lock)
                {
                    // Registration happens under the lock, so concurrent first calls do not
                    // register the same channel name twice.
                    if (ChannelServices.GetChannel(ClientChannelName) == null)
                    {
                        IDictionary properties = new Hashtable();
                        properties["name"] = ClientChannelName;
                        ChannelServices.RegisterChannel(new TcpClientChannel(properties, null), false);
                    }
                }
                string url = "tcp://" + ServerAddress + ":" + ServerPort + "/" + ObjectUri;
                // GetObject only builds a proxy. Network failures appear when the delegate calls
                // through it and land in the catch below, as do exceptions from the delegate
                // itself.
                call((IASDBRemoteObject)Activator.GetObject(typeof(IASDBRemoteObject), url));
                return ASDBRemoteObjectStatusKind.Succeeded;
            }
            catch (Exception ex)
            {
                APLog.Print("ASDBRemoteObject", APLog.LogLevel.ERROR, "ASDBRemoteObjectWrapper ★" + ex.GetType().Name + " " + ex.Message);
                // Every exception becomes Failed after its type and message are logged, so callers
                // see only the status.
                return ASDBRemoteObjectStatusKind.Failed;
            }
        }
    }
}
