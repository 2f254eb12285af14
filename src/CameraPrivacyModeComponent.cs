/*
 * Switches a camera's privacy mode by posting a control CGI, then records any certificate or HTTPS
 * error reported by that request in the network error log. The equipment given to the constructor
 * is cast to IndependEquipment and supplies the host, port, credentials, proxy, SSL and
 * authentication settings for the request. The CGI is chosen from a privacy-mode capability
 * derived from the catalog name and version; for unsupported models the method only logs a
 * warning.
 */
using System.Collections.ObjectModel;

using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// プライバシーモードコンポーネント
	/// </summary>
	public class CameraPrivacyModeComponent : ICameraPrivacyMode
	{
		#region メンバ変数
		/// <summary>
		/// カメラ機器データ
		/// </summary>
		private IndependEquipment _equipment;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="equipment"></param>
		public CameraPrivacyModeComponent(IEquipment equipment)
		{
			APLog.Print(APLog.LogFunction.Equipments_Common, APLog.LogLevel.Normal, "CameraPrivacyModeComponent.CameraPrivacyModeComponent()");
			// The cast throws InvalidCastException for any other IEquipment type; a null argument
			// passes the cast and fails later, on the first member access.
			this._equipment = (IndependEquipment)equipment;
		}
		#endregion

		#region ICameraPrivacyModeメンバ
		/// <summary>
		/// プライバシーモード（電源ＯＮ　ＯＦＦ）
		/// </summary>
		/// <param name="chNo">チャンネル番号</param>
		/// <param name="action">0:電源ＯＦＦ 1:電源ＯＮ</param>
		public virtual void CameraPrivacyMode(int chNo, string action)
		{
			APLog.Print(APLog.LogFunction.Equipments_Common, APLog.LogLevel.StartEnd, "CameraPrivacyModeComponent.CameraPrivacyMode()");

			// Capability code 2 selects the mode B CGI and 1 the mode A CGI. Code 0, or any other
			// value, ends the call without sending anything.
			int result = CapabilityInfoCommon.CheckPrivacyMode(this._equipment.DispCatalogName, this._equipment.Version); 

			string cgi = string.Empty;
			switch (result)
			{
				//Mode B
				case 2:
					cgi = "Privacy_Mode_2_Cgi_Camera";
					break;
				//Mode A
				case 1:
					cgi = "Privacy_Mode_Cgi_Camera";
					break;
				//対象外
				case 0:
				default:
					APLog.Print(APLog.LogFunction.Equipments_Common, APLog.LogLevel.Warning, "CameraPrivacyModeComponent.CameraPrivacyMode() 機能なしの為CGI送信不可");

					return;
			}
			
			string[] args = new string[1];

			// The action string is the CGI's only argument; a null action throws
			// NullReferenceException here, before any request is posted.
			args[0] = action.ToString();

			int certStatus = 0;

			ControlCgiSender.Instance.PostEquipmentCgiRet(this._equipment.HostName, this._equipment.HttpPort, this._equipment.UserName,
				this._equipment.Password, this._equipment.ProxySetting, this._equipment.ProxyName, this._equipment.ProxyPort,
				this._equipment.HealthCheckResult, cgi, args, this._equipment.SslFlag, this._equipment.Authentication, out certStatus);

			// certStatus values 1 to 4 map to the four log keys below, and larger values log
			// nothing. An entry is written only when the camera lookup returns 0 with a non-empty
			// list. The entry is attributed to the first camera of the equipment.
			if(certStatus > 0)
			{
				Collection<CameraModel> cameraList = new Collection<CameraModel>();

				if (ASDBRemoteObjectWrapper.GetCameraList(this._equipment.EquipmentId, ref cameraList) == 0
					&& null != cameraList
					&& cameraList.Count > 0)
				{
					if (certStatus == 1)
					{
						ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR", this._equipment.EquipmentId, cameraList[0].CameraId);
					}
					else if (certStatus == 2)
					{
						ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR_EXPIRED_DATE", this._equipment.EquipmentId, cameraList[0].CameraId);
					}
					else if (certStatus == 3)
					{
						ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_CERTIFICATE_ERR_NAME_MISMATCH", this._equipment.EquipmentId, cameraList[0].CameraId);
					}
					else if (certStatus == 4)
					{
						ASDBRemoteObjectWrapper.AddNetworkErrorLog("NW_LOG_HTTPS_CONNECTION_REFUSED", this._equipment.EquipmentId, cameraList[0].CameraId);
					}
				}
			}
							
		}
		#endregion
	}
}
