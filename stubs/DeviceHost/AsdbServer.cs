// Stand-in for the ASDB server (the client's database server): publishes the ASDB remote object (IASDBRemoteObject)
// over .NET Remoting TCP on 127.0.0.1 and keeps its tables in memory: network and system error logs, the cameras of
// each equipment, the directory-service (AD) connection settings, the users, and the IE-mode site list (XML).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Xml.Linq;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.DataModel.SettingDataModel;

namespace DeviceHost
{
    /// <summary>
    /// The ASDB server: one per process (the object URI is per process). Tests share <see cref="Shared"/> and point
    /// ASDBRemoteObjectWrapper.ServerPort at its Port.
    /// </summary>
    public sealed class AsdbServer
    {
        private static readonly object _sharedLock = new object();
        private static AsdbServer _shared;
        private readonly AsdbRemoteObject _object = new AsdbRemoteObject();
        private TcpServerChannel _channel;

        /// <param name="port">TCP port on 127.0.0.1; 0 = a free port.</param>
        public AsdbServer(int port = 0)
        {
            this.Port = port;
        }

        /// <summary>The process's server, started on a free port at first use.</summary>
        public static AsdbServer Shared
        {
            get
            {
                lock (_sharedLock)
                {
                    if (_shared == null)
                    {
                        _shared = new AsdbServer();
                        _shared.Start();
                    }
                    return _shared;
                }
            }
        }

        public int Port { get; private set; }

        /// <summary>Network error log rows, oldest first.</summary>
        public IList<AsdbLogEntry> NetworkErrorLogs
        {
            get { return this._object.Snapshot(this._object.NetworkErrorLogs); }
        }

        /// <summary>Directory-service (AD) connection settings (directory service off until set).</summary>
        public ADConnectModel ADConnect
        {
            get { lock (this._object) { return this._object.ADConnect; } }
            set { lock (this._object) { this._object.ADConnect = value; } }
        }

        /// <summary>The IE-mode site list as stored ("" until written).</summary>
        public string SiteListXml
        {
            get { return this._object.GetEnterpriseModeSiteList(); }
        }

        /// <summary>The sites (url attributes) of the stored IE-mode site list.</summary>
        public string[] SiteUrls
        {
            get
            {
                string xml = this.SiteListXml;
                return xml.Length == 0
                    ? new string[0]
                    : XDocument.Parse(xml).Root.Elements("site").Select(site => (string)site.Attribute("url")).ToArray();
            }
        }

        public void Start()
        {
            if (this.Port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                this.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            IDictionary properties = new Hashtable();
            properties["name"] = "AsdbServer:" + this.Port;
            properties["port"] = this.Port;
            properties["bindTo"] = "127.0.0.1";
            properties["machineName"] = "127.0.0.1";
            this._channel = new TcpServerChannel(properties, null);
            ChannelServices.RegisterChannel(this._channel, false);
            RemotingServices.Marshal(this._object, ASDBRemoteObjectWrapper.ObjectUri, typeof(IASDBRemoteObject));
        }

        public void Stop()
        {
            RemotingServices.Disconnect(this._object);
            this._channel.StopListening(null);
            ChannelServices.UnregisterChannel(this._channel);
        }

        /// <summary>Sets the cameras of an equipment (replacing its former ones).</summary>
        public void SetCameras(int equipmentId, params int[] cameraIds)
        {
            lock (this._object)
            {
                this._object.Cameras[equipmentId] = cameraIds.ToList();
            }
        }
    }

    /// <summary>One row of a log table.</summary>
    public sealed class AsdbLogEntry
    {
        public string MessageId { get; set; }
        public int EquipmentId { get; set; }
        public int CameraId { get; set; }
    }

    /// <summary>
    /// The remote object: answers from the tables (all access under lock(this)).
    /// </summary>
    public sealed class AsdbRemoteObject : MarshalByRefObject, IASDBRemoteObject
    {
        internal readonly List<AsdbLogEntry> NetworkErrorLogs = new List<AsdbLogEntry>();
        internal readonly List<AsdbLogEntry> SystemErrorLogs = new List<AsdbLogEntry>();
        internal readonly Dictionary<int, List<int>> Cameras = new Dictionary<int, List<int>>();
        internal ADConnectModel ADConnect = new ADConnectModel { Port = "389", BaseDN = "" };
        internal readonly List<UserDataModel> Users = new List<UserDataModel>();
        private string _siteList = "";

        public override object InitializeLifetimeService()
        {
            return null;
        }

        internal IList<AsdbLogEntry> Snapshot(List<AsdbLogEntry> table)
        {
            lock (this)
            {
                return table.ToList();
            }
        }

        public void AddNetworkErrorLog(DateTime gmt, string messageId, int equipmentId, int cameraId, bool summertime, int timeZone)
        {
            lock (this)
            {
                this.NetworkErrorLogs.Add(new AsdbLogEntry { MessageId = messageId, EquipmentId = equipmentId, CameraId = cameraId });
            }
        }

        public void AddSystemErrorLog(DateTime gmt, string messageId, int equipmentId, int cameraId, bool summertime, int timeZone, string userName)
        {
            lock (this)
            {
                this.SystemErrorLogs.Add(new AsdbLogEntry { MessageId = messageId, EquipmentId = equipmentId, CameraId = cameraId });
            }
        }

        public Collection<CameraModel> GetCameraList(int equipmentId)
        {
            lock (this)
            {
                List<int> ids;
                this.Cameras.TryGetValue(equipmentId, out ids);
                return new Collection<CameraModel>((ids ?? new List<int>()).Select(id => new CameraModel { CameraId = id }).ToList());
            }
        }

        public ADConnectModel GetADConnectInfo()
        {
            lock (this)
            {
                return this.ADConnect;
            }
        }

        public List<UserDataModel> GetAllUserInfo()
        {
            lock (this)
            {
                return this.Users.ToList();
            }
        }

        public string GetEnterpriseModeSiteList()
        {
            lock (this)
            {
                return this._siteList;
            }
        }

        public void SetEnterpriseModeSiteList(string siteListXml)
        {
            XDocument.Parse(siteListXml);
            lock (this)
            {
                this._siteList = siteListXml;
            }
        }
    }
}
