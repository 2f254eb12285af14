using ST = System.Threading;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using System.Security;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// 既存レコーダーを表すクラス。
	/// </summary>
	public abstract class ExistingRecorder: IndependEquipment
	{
		/// <summary>UID</summary>
		protected string _uid = string.Empty;
        /// <summary>FTPポート番号</summary>
        protected int _ftpPort;
		/// <summary>FTP接続モードフラグ</summary>
		protected bool _ftpActionMode;
		/// <summary>FTP接続OK時のユーザ名</summary>
		protected string _ftpUserName;
        /// <summary>FTP接続OK時のパスワード</summary>
        protected SecureString _ftpPassword;

		/// <summary>
		/// 構築用のコンストラクタ。
		/// </summary>
		protected ExistingRecorder()
			: base()
		{
		}

        /// <summary>
        /// FTPポートを取得するプロパティ
        /// </summary>
        public int FtpPort
        {
            get { return _ftpPort; }
        }

		/// <summary>
		/// UIDを取得／設定する
		/// </summary>
		public string Uid
		{
			get { return this._uid; }
			// Null is accepted here and is treated the same as empty by the CGI senders.
			set { _uid = value; }
		}

		/// <summary>
		/// FTP接続モードフラグを取得する。
		/// </summary>
		public bool FtpActionMode
		{
			get { return _ftpActionMode; }
		}

        /// <summary>
        /// FTP接続OK時のユーザ名を取得する。
        /// </summary>
        public string FtpUserName
        {
            get { return _ftpUserName; }
        }

        /// <summary>
		/// FTP接続OK時のパスワードを取得する。
		/// </summary>
        public SecureString FtpPassword
		{
			get { return _ftpPassword; }
		}

		#region レコーダー操作系メソッド

        /// <summary>
		/// レコーダーのログオンを実施する。
		/// </summary>
		/// <param name="condition">レコーダーログオン条件</param>
		/// <returns>レコーダーログオン結果</returns>
		public abstract LogOnResult RecorderLogOn(LogOnCondition condition);

		/// <summary>
		/// レコーダーのログオフを実施する。
		/// </summary>
        /// <param name="networkErrorStatus">通信警告の状態</param>
		public abstract void RecorderLogOff(NetworkErrorStatus networkErrorStatus);

		#endregion レコーダー操作系メソッド
	}
}
