/*
 * Defines concrete recorder and camera classes for devices on the local host. Each constructor
 * asks EquipmentManager for the equipment type by catalog and version, hands it to Load, and then
 * fills the protected host, port, user, password and authentication fields. Connection() turns
 * those fields into a new HttpConnection on every call. Recorder overrides log-on and log-off to
 * send the login and logout CGIs through CgiSender, keeping the UID in Uid between the two calls.
 * The ActiveX members return null or do nothing.
 */
using System.Security;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments;
using Lorvolin.Bus.Asx.Logic.Equipments.Common;

namespace Example
{
    /// <summary>Credentials for the stand-ins.</summary>
    internal static class Credentials
    {
        /// <summary>The text as a SecureString.</summary>
        public static SecureString Secure(string text)
        {
            // Characters are copied one at a time. An empty string gives an empty SecureString,
            // and the result is not made read-only.
            var secure = new SecureString();
            foreach (char c in text)
            {
                secure.AppendChar(c);
            }
            return secure;
        }
    }

    /// <summary>
    /// A concrete recorder on 127.0.0.1 (admin/password, Basic), loaded with its type from EquipmentTypes.xml:
    /// log-on/off through the recorder's login/logout CGIs.
    /// </summary>
    internal sealed class Recorder : ExistingRecorder
    {
        public Recorder(int id, string catalog, int port, string version, bool https = false)
        {
            // The type found for this catalog and version is passed to Load together with the id
            // and version.
            this.Load(id, EquipmentManager.Instance.GetEquipmentType(catalog, version), version);
            this._dispCatalogName = catalog;
            this._hostName = "127.0.0.1";
            this._httpPort = port;
            this._userName = "admin";
            // Each instance gets its own SecureString built from the literal.
            this._password = Credentials.Secure("password");
            this._authentication = HttpConnection.AuthenticationType.basic;
            // _sslFlag is the only field the optional https argument changes; Connection() reads
            // it to choose the scheme.
            this._sslFlag = https;
        }

        public override LogOnResult RecorderLogOn(LogOnCondition condition)
        {
            // The only argument is the random value. The result is cast to RecorderLogOnInfoData,
            // so the table's analyzer for this CGI must return that type, or the cast throws
            // InvalidCastException.
            var info = (RecorderLogOnInfoData)CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Login_Cgi", CgiSender.GetRandomValue);
            // A null RecUID is turned into an empty string, so Uid is never null after a log-on.
            this.Uid = info.RecUID ?? string.Empty;
            return info.LoginResult;
        }

        public override void RecorderLogOff(NetworkErrorStatus networkErrorStatus)
        {
            // Uid is argument 0 and the random value is argument 1 for the path's {n}
            // placeholders.
            CgiSender.Instance.CallCgi(this.Connection(), "iPRORec_Logout_Cgi", this.Uid, CgiSender.GetRandomValue);
            // Uid is cleared only after the logout CGI returns; if CallCgi throws, the old Uid is
            // kept.
            this.Uid = string.Empty;
        }

        /// <summary>A connection to the recorder (HTTPS when made so).</summary>
        public HttpConnection Connection()
        {
            // A fresh connection is built on each call, so changes to the fields take effect on
            // the next call.
            return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this._sslFlag, this._authentication, false);
        }

        public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

        public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

        public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
    }

    /// <summary>
    /// A concrete camera on 127.0.0.1 (admin/password, Basic), loaded with its type from EquipmentTypes.xml;
    /// a child type ("Camera": GetInfo asks the device itself) and channel when given.
    /// </summary>
    internal sealed class Camera : IndependEquipment
    {
        public Camera(int id, string catalog, int port, string version, string childType = null, int childId = 0)
        {
            // The optional child type and child id are passed to Load unchanged; with the defaults
            // they are null and 0.
            this.Load(id, EquipmentManager.Instance.GetEquipmentType(catalog, version), version, childType, childId);
            this._dispCatalogName = catalog;
            this._hostName = "127.0.0.1";
            this._httpPort = port;
            this._userName = "admin";
            this._password = Credentials.Secure("password");
            this._authentication = HttpConnection.AuthenticationType.basic;
        }

        /// <summary>A connection to the camera.</summary>
        public HttpConnection Connection()
        {
            // The scheme comes from the SslFlag property, which this constructor never sets.
            return new HttpConnection(this._hostName, this._httpPort, null, 0, false, this._userName, this._password, this.SslFlag, this._authentication, false);
        }

        public override IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult) { return null; }

        public override void AddActiveXEvent(IVideoActiveX activeX, int cameraId) { }

        public override void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId) { }
    }
}
