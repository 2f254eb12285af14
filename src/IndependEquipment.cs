/*
 * Abstract base for a connected device: derived classes fill its protected connection,
 * authentication and display fields, and mostly read-only properties expose them. A Load overload
 * fixes the identity (ID, EquipmentType, version and, optionally, a child type and ID).
 * QueryCommand then asks that EquipmentType to build commands by name and caches each CommandInfo
 * per instance. ConvertHostNameToIpAddress fills the Converted* values by DNS lookup, and the
 * child type decides whether SslFlag and SSLString read _ssl or _sslFlag.
 */
using System.Collections.Generic;
using System;
using System.Security;
using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.CgiLib;
using static Lorvolin.Bus.Asx.FW.CgiLib.HttpConnection;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// 従属機器クラスの抽出クラス
    /// </summary>
    public abstract class IndependEquipment : IEquipment
    {
        /// <summary>
        /// Per-instance cache keyed by command name; QueryCommand adds an entry on the first
        /// request for a name and returns that same CommandInfo object on every later call.
        /// </summary>
        private Dictionary<string, CommandInfo> _commandInfo = new Dictionary<string, CommandInfo>();
        /// <summary>
        /// The VIIsCameraEnable setter replaces this whole dictionary reference rather than copying
        /// entries into it.
        /// </summary>
        protected Dictionary<uint, bool> _viIsCameraEnableList = new Dictionary<uint, bool>();

        protected int _equipmentId;
        protected string _childType;
        protected int _childId;
        protected EquipmentType _equipmentType;
        protected string _hostName;
        protected int _httpPort;
        protected bool _proxySetting;
        protected string _proxyName;
        protected int _proxyPort;
        protected bool _internetModeSetting;
        protected bool _sslFlag;
        protected bool _ssl;
        protected AuthenticationType _authentication;
        protected bool _cipher;
        protected string _cipherKey;
        protected string _userName;
        protected SecureString _password;
        protected HealthCheckStatus _healthCheckStatus;
        protected int _allFrameRate;
        protected string _version;
        protected string _dispCatalogName;
        protected string _convertedHostName;
        protected string _convertedProxyName;
        private string _connection = "";
        protected string _baseCatalogName = "";
        protected int _autoTracking;
        protected int _fourStreamMode;
        protected MikamiType _mikami;
        protected bool _pcMOREnableFlag;
        protected int _aiPrivacyGuard;
        protected int _aiPrivacyGuardCH;
        protected bool _isNotifyUntilCertificateExpirationDate;
        protected bool _multiBrowser;

        public abstract IVideoActiveX NewVideoActiveX(int cameraId, string type, bool dewarpCheckResult);

        public abstract void DeleteActiveXEvent(IVideoActiveX activeX, int cameraId);

        public abstract void AddActiveXEvent(IVideoActiveX activeX, int cameraId);

        public Dictionary<string, CommandInfo> CommandInfo
        {
            get { return this._commandInfo; }
        }

        public string HostName
        {
            get { return this._hostName; }
        }

        public int HttpPort
        {
            get { return this._httpPort; }
        }

        public bool ProxySetting
        {
            get { return this._proxySetting; }
        }

        public string ProxyName
        {
            get { return this._proxyName; }
        }

        public int ProxyPort
        {
            get { return this._proxyPort; }
        }

        public bool InternetModeSetting
        {
            get { return this._internetModeSetting; }
        }

        public HealthCheckStatus HealthCheckResult
        {
            get { return this._healthCheckStatus; }
            set { this._healthCheckStatus = value; }
        }

        public int EquipmentId
        {
            get { return this._equipmentId; }
        }

        public string ChildType
        {
            get { return this._childType; }
        }

        public int ChildId
        {
            get { return this._childId; }
        }

        public string UserName
        {
            get { return this._userName; }
        }

        public SecureString Password
        {
            get { return this._password; }
        }

        public int AllFrameRate
        {
            get { return this._allFrameRate; }
        }

        /// <summary>カメラのバージョンを取得する</summary>
        public string Version
        {
            get { return this._version; }
        }

        /// <summary>カメラのカタログ名を取得する</summary>
        public string DispCatalogName
        {
            get { return this._dispCatalogName; }
        }

        /// <summary>カメラのホスト名をIPアドレスに変換した値を取得する</summary>
        public string ConvertedHostName
        {
            get { return this._convertedHostName; }
        }

        /// <summary>カメラのプロキシー名をIPアドレスに変換した値を取得する</summary>
        public string ConvertedProxyName
        {
            get { return this._convertedProxyName; }
        }

        public int FourStreamMode
        {
            get { return this._fourStreamMode; }
        }

        /// <summary>ミカミタイプを取得する</summary>
        public MikamiType Mikami
        {
            get { return this._mikami; }
        }

        public bool PCMOREnableFlag
        {
            get { return this._pcMOREnableFlag; }
        }

        public Dictionary<uint, bool> VIIsCameraEnable
        {
            get { return this._viIsCameraEnableList; }
            set { this._viIsCameraEnableList = value; }
        }
        public AuthenticationType Authentication
        {
            get { return this._authentication; }
        }
        /// <summary>カメラのSSLを取得する</summary>
        public bool SslFlag
        {
            get
            {
                // A "Camera" child uses _ssl; any other child type, including the null left by the
                // non-child Load overloads, falls back to _sslFlag.
                if (this._childType == "Camera")
                {
                    return this._ssl;
                }

                return this._sslFlag;
            }
        }

        /// <summary>カメラのSSLを取得する 従属機器で返り値を変更するために使用する</summary>
        public bool Ssl
        {
            get { return this._ssl; }
        }

        /// <summary>カメラのSSLをString型で取得する</summary>
        public string SSLString
        {
            get
            {
                // Same choice as SslFlag, turned into a URI scheme; startOperatingWindow puts this
                // text in front of "://".
                if (_childType == "Camera")
                {
                    if (this._ssl)
                    {
                        return "https";
                    }
                    return "http";
                }
                if (this._sslFlag)
                {
                    return "https";
                }
                return "http";
            }
        }

        public bool Cipher
        {
            get { return this._cipher; }
        }

        public string CipherKey
        {
            get { return this._cipherKey; }
        }

        public string BaseCatalogName
        {
            get { return this._baseCatalogName; }
            set { this._baseCatalogName = value; }
        }

        public int AIPrivacyGuard
        {
            get { return this._aiPrivacyGuard; }
            set { this._aiPrivacyGuard = value; }
        }

        public int AIPrivacyGuardCH
        {
            get { return this._aiPrivacyGuardCH; }
            set { this._aiPrivacyGuardCH = value; }
        }

        public bool IsNotifyUntilCertificateExpirationDate
        {
            get { return this._isNotifyUntilCertificateExpirationDate; }
            set { this._isNotifyUntilCertificateExpirationDate = value; }
        }


        /// <summary>
        /// マルチブラウザの有効/無効を取得、設定する
        /// </summary>
        public bool MultiBrowser
        {
            get { return this._multiBrowser; }
            set { this._multiBrowser = value; }
        }

        #region IEquipment メンバ
        /// <summary>
        /// 従属機器クラスのロード
        /// </summary>
        /// <param name="id">従属機器ID</param>
        /// <param name="equipmentType">従属機器種別</param>
        /// <param name="version">従属機器バージョン情報</param>
        public virtual void Load(int id, EquipmentType equipmentType, string version)
        {
            // Clearing the child type makes SslFlag and SSLString read _sslFlag, and makes
            // OperatingWindow.Prepare ask EquipmentManager for the type instead of using
            // ChildType.
            this._equipmentId = id;
            this._equipmentType = equipmentType;
            this._version = version;
            _childType = null;
            _childId = 0;
        }

        public virtual void Load(int id, EquipmentType equipmentType, string version, string connection)
        {
            // Identical to the three-argument overload except that the connection text is also
            // kept in _connection.
            this._connection = connection;
            this._equipmentId = id;
            this._equipmentType = equipmentType;
            this._version = version;
            _childType = null;
            _childId = 0;
        }

        /// <summary>
        /// 従属機器クラスのロード
        /// </summary>
        /// <param name="id">従属機器ID</param>
        /// <param name="equipmentType">従属機器種別</param>
        /// <param name="version">従属機器バージョン情報</param>
        /// <param name="childType">子IFの種別</param>
        /// <param name="childId">子ID</param>
        public virtual void Load(int id, EquipmentType equipmentType, string version, string childType, int childId)
        {
            this._equipmentId = id;
            this._equipmentType = equipmentType;
            this._version = version;
            // A childType of "Camera" switches SslFlag and SSLString to the _ssl field.
            _childType = childType;
            _childId = childId;
        }

        /// <summary>
        /// ログオン成功後にイベントを登録する
        /// </summary>
        /// <param name="allFrameRate">フレームレート32/16/4</param>
        public virtual void AfterLogOn(int allFrameRate)
        {
            // AllFrameRate returns the value stored here.
            this._allFrameRate = allFrameRate;
        }

        /// <summary>
        /// コマンド情報取得
        /// </summary>
        /// <param name="name">コマンド名</param>
        /// <param name="queryParameter">コマンドパラメータ</param> 
        /// <returns>コマンド情報</returns> 
        public virtual CommandInfo QueryCommand(string name, IQueryParameter queryParameter)
        {
            //コマンド情報定義
            ICommand command = null;
            CommandStatus status = CommandStatus.Unknown;
            object result = null;

            // Each name is resolved once: a name the EquipmentType does not know is still cached,
            // with status Unknown and a null command, so later calls return that entry without
            // asking again.
            if (!_commandInfo.ContainsKey(name))
            {
                if (_equipmentType.ContainsCommandName(name))
                {
                    // The command gets this instance as its equipment; OperatingWindow, for one,
                    // casts it back to IndependEquipment in its constructor.
                    command = _equipmentType.NewCommand(name, this);
                    // A known command starts with status None, which keeps it apart from the
                    // Unknown status given to names the type lacks.
                    status = CommandStatus.None;
                    result = null;
                }

                _commandInfo.Add(name, new CommandInfo(status, command, result));
            }
            return _commandInfo[name];
        }

        /// <summary>
        /// コマンド情報存在チェック
        /// </summary>
        /// <param name="name">コマンド名</param>
        /// <param name="queryParameter">コマンドパラメータ</param> 
        /// <returns>true:コマンド情報存在あり。 false:コマンド情報存在なし。</returns> 
        public virtual bool IsQueryCommand(string name,IQueryParameter queryParameter)
        {
            // Answers only from the EquipmentType's command names and neither reads nor fills the
            // cache, so it can be true for a name QueryCommand has not built yet.
            if (_equipmentType.ContainsCommandName(name))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 従属機器クラスが管理するｼｽﾃﾑ定数などを取得する
        /// </summary>
        /// <param name="name">情報名</param>
        /// <param name="additionalInfo">追加情報</param>
        /// <returns>値</returns>
        public virtual string GetInfo(string name, object additionalInfo)
        {
            // Delegates to the EquipmentType given to Load, so instances loaded with the same type
            // answer the same value for a name.
            return this._equipmentType.GetInfo(name);
        }

        /// <summary>
        /// ホスト名またはプロキシ名をIPアドレスに変換する。（スレッドへ送る用途）
        /// </summary>
        /// <returns>成功/失敗</returns>
        public virtual bool ConvertHostNameToIpAddress()
        {
            // Returns false when any step throws; nothing reports which name failed.
            bool ret = true;

            try
            {
                // A null or empty host name leaves _convertedHostName untouched and still counts
                // as success.
                if (!string.IsNullOrEmpty(_hostName))
                {
                    System.Net.IPAddress hostIpAddress;
                    bool isIp = System.Net.IPAddress.TryParse(_hostName, out hostIpAddress);
                    // Stored before any lookup, so a literal IP address is kept as given and, if
                    // the lookup below throws, the raw name stays in place.
                    this._convertedHostName = _hostName;

                    if (isIp.Equals(false))
                    {
                        // Only the first address the resolver returns is kept; a name that cannot
                        // be resolved makes GetHostEntry throw, which lands in the catch below.
                        System.Net.IPAddress resolvedHostIpAddress =
                            System.Net.Dns.GetHostEntry(_hostName).AddressList[0];
                        this._convertedHostName = resolvedHostIpAddress.ToString();
                    }
                }

                // The proxy is handled after the host; if the host lookup throws, this block is
                // skipped and _convertedProxyName keeps its earlier value.
                if (!string.IsNullOrEmpty(_proxyName))
                {
                    System.Net.IPAddress proxyIpAddress;
                    this._convertedProxyName = _proxyName;
                    if (System.Net.IPAddress.TryParse(_proxyName, out proxyIpAddress).Equals(false))
                    {
                        System.Net.IPAddress resolvedProxyIpAddress = System.Net.Dns.GetHostEntry(_proxyName).AddressList[0];
                        this._convertedProxyName = resolvedProxyIpAddress.ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any failure of either lookup ends here as false.
                ret = false;
            }

            return ret;
        }
        #endregion IEquipment メンバ

        public virtual int ConvertAuthentication(AuthenticationType auth)
        {
            // digest gives 1 and none gives 2; any other value gives 0 and writes a trace line
            // naming the unmapped type.
            int authNo = 0;
            switch(auth)
                {
                    case AuthenticationType.digest:
                        authNo = 1;
                        break;
                    case AuthenticationType.none:
                        authNo = 2;//CAMERA.AUTHEN_NONE
                        break;
                    default:
                        APLog.Print("IndependEquipment", APLog.LogLevel.Trace, "★★★ConvertAuthentication() 未定義の認証方式の為、定義を追加してください。AuthenticationType=" + auth.ToString());
                        authNo = 0;
                        break;
                }
            return authNo;
        }
    }
}
