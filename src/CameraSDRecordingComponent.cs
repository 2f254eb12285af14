/*
 * Turns SD recording on or off for a camera by posting the SD recording control CGI, with the
 * action as its only argument. The request uses the connection settings of the IndependEquipment
 * cast from the constructor argument. Unlike the privacy-mode component, it sends the CGI without
 * first checking a capability.
 */
using Lorvolin.Bus.Asx.Logic.DataModel.OperationDataModel;
using Lorvolin.Bus.Asx.Logic.ASDBRemoteObject;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	/// <summary>
	/// ＳＤ録画モードコンポーネント
	/// </summary>
	public class CameraSDRecordingComponent : ICameraSDRecording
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
		public CameraSDRecordingComponent(IEquipment equipment)
		{
			APLog.Print(APLog.LogFunction.Equipments_Common, APLog.LogLevel.Normal, "CameraSDRecordingComponent.CameraSDRecordingComponent()");
			// Throws InvalidCastException if the equipment is not an IndependEquipment; null
			// passes the cast and fails at the first member access.
			this._equipment = (IndependEquipment)equipment;
		}
		#endregion

		#region ICameraSDRecordingメンバ
		/// <summary>
		/// ＳＤ録画モード（電源ＯＮ　ＯＦＦ）
		/// </summary>
		/// <param name="chNo">チャンネル番号</param>
		/// <param name="action">0:電源ＯＦＦ 1:電源ＯＮ</param>
		public virtual void CameraSDRecording(int chNo, string action)
		{
			APLog.Print(APLog.LogFunction.Equipments_Common, APLog.LogLevel.Normal, "CameraSDRecordingComponent.CameraSDRecording()");

			string[] args = new string[1];

			// A null action throws NullReferenceException here, before the request is posted.
			args[0] = action.ToString();

			int certStatus = 0;

			ControlCgiSender.Instance.PostEquipmentCgiRet(this._equipment.HostName, this._equipment.HttpPort, this._equipment.UserName,
				this._equipment.Password, this._equipment.ProxySetting, this._equipment.ProxyName, this._equipment.ProxyPort,
				this._equipment.HealthCheckResult, "SD_Recording_Cgi", args, this._equipment.SslFlag, this._equipment.Authentication, out certStatus);
		}
		#endregion
	}
}
