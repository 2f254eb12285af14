using System.Security;
using DeviceHost;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Xunit;

// One test class at a time: the components raise their events through hidden controls on the test's thread, Mono's
// WinForms driver serves the windows of every thread from one X connection, and some tests hold device requests open
// on the shared thread pool that the device stand-ins and the components also use.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common.Tests
{
    /// <summary>
    /// A concrete camera of a stand-in device, loaded with its type from the shipped
    /// EquipmentTypes.xml and registered with EquipmentManager (with one camera key, camera id = id * 10 + 1).
    /// </summary>
    internal class TestCamera : IndependEquipment
    {
        /// <summary>
        /// The camera key's id is id * 10 + 1: camera 603 gets 6031 and 604 gets 6041, the ids the
        /// operation tests pass to Prepare. Tests pass "wrong" when the device must refuse the
        /// log-on.
        /// </summary>
        public TestCamera(int id, DeviceServer device, string catalog = "WV-S1136", string password = "password", bool ssl = false)
        {
            this.Load(id, EquipmentManager.Instance.GetEquipmentType(catalog, device.Identity.Version), device.Identity.Version);
            this._dispCatalogName = catalog;
            this._hostName = "127.0.0.1";
            this._httpPort = device.Port;
            this._userName = "admin";
            this._password = TestDevices.Secure(password);
            this._authentication = HttpConnection.AuthenticationType.basic;
            this._ssl = ssl;
            this._sslFlag = ssl;
            EquipmentManager.Instance.AddEquipment(id, this, new CameraKey(id, id * 10 + 1, 1));
        }

        public MikamiType MikamiMount
        {
            set { this._mikami = value; }
        }

        public string Proxy
        {
            set { this._proxyName = value; }
        }

        public HttpConnection Connection()
        {
            return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this.SslFlag, this._authentication, false);
        }

        public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult)
        {
            // No test here needs a video control of this equipment.
            return null;
        }

        public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId)
        {
        }

        public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId)
        {
        }
    }

    /// <summary>
    /// A concrete recorder ("WJ-NX400") of a stand-in device; log-on and log-off through the
    /// recorder's login/logout CGIs, keeping the UID the recorder hands out.
    /// </summary>
    internal sealed class TestRecorder : ExistingRecorder
    {
        public TestRecorder(int id, DeviceServer device, string password = "password", bool ssl = false)
        {
            this.Load(id, EquipmentManager.Instance.GetEquipmentType("WJ-NX400", device.Identity.Version), device.Identity.Version);
            this._dispCatalogName = "WJ-NX400";
            this._hostName = "127.0.0.1";
            this._httpPort = device.Port;
            this._userName = "admin";
            this._password = TestDevices.Secure(password);
            this._authentication = HttpConnection.AuthenticationType.basic;
            this._sslFlag = ssl;
            EquipmentManager.Instance.AddEquipment(id, this);
        }

        public override LogOnResult RecorderLogOn(LogOnCondition condition)
        {
            var info = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
            // A reply without a UID leaves an empty string, so RecorderLogOff's Length check never
            // meets null.
            this.Uid = info.RecUID ?? string.Empty;
            return info.LoginResult;
        }

        public override void RecorderLogOff(NetworkErrorStatus networkErrorStatus)
        {
            // Log-off runs only while a UID is held, and clearing it makes a second call do
            // nothing.
            if (this.Uid.Length > 0)
            {
                CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Logout_Cgi", this.Uid, CgiSender.GetRandomValue);
                this.Uid = string.Empty;
            }
        }

        public HttpConnection Connection()
        {
            return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this._sslFlag, this._authentication, false);
        }

        public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult)
        {
            return null;
        }

        public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId)
        {
        }

        public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId)
        {
        }
    }

    /// <summary>The process's ASDB server stand-in, with the library's ASDB wrapper pointed at it.</summary>
    internal static class TestAsdb
    {
        public static AsdbServer Server
        {
            get
            {
                // Every read re-points the ASDB wrapper at the shared server's port. Tests read
                // this before acting so that the components' ASDB calls reach it.
                AsdbServer server = AsdbServer.Shared;
                ASDBRemoteObjectWrapper.ServerPort = server.Port;
                return server;
            }
        }
    }
}
