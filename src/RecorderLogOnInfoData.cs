using Lorvolin.Bus.Asx.Logic.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// ログオンCGI返り値
	/// </summary>
    public class RecorderLogOnInfoData
	{
		#region メンバ変数の宣言
		/// <summary>
		/// 録画機UID 
		/// ※レコーダで使用しているSIP IDから'@***.***.***.***'の部分を差し引いた値を格納
		/// </summary>
		private string _recUId;
		/// <summary>
		/// 認証使用フラグ
		/// </summary>
		private bool _attestationFlg;
		/// <summary>
		/// キーコード
		/// </summary>
		private string _keyCode;
		/// <summary>
		/// ログオン結果
		/// </summary>
		private LogOnResult _loginResult;
		#endregion
		#region プロパティの宣言
		/// <summary>
		/// 録画機UIDを取得/設定を行う
		/// </summary>
		public string RecUID
		{
			// No check is made here; stripping the '@' part described above is up to whoever sets
			// the value.
			get { return _recUId; }
			set { _recUId = value; }
		}
		/// <summary>
		/// 認証使用フラグを取得/設定を行う
		/// </summary>
		public bool AttestationFlg
		{
			get { return _attestationFlg; }
			set { _attestationFlg = value; }
		}
		/// <summary>
		/// キーコードを取得/設定を行う
		/// </summary>
		public string KeyCode
		{
			get { return _keyCode; }
			set { _keyCode = value; }
		}
		/// <summary>
		/// ログオン結果を取得/設定を行う
		/// </summary>
		public LogOnResult LoginResult
		{
			get { return _loginResult; }
			set { _loginResult = value; }
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public RecorderLogOnInfoData()
		{
			// Starts as NG so an unfilled logon result reads as a failure. RecUID and KeyCode stay
			// null until set.
			LoginResult = LogOnResult.NG;
		}
        #endregion
	}
}
