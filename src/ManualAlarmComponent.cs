/*
 * Sends a manual alarm to one recorder channel by posting a named CGI request through the shared
 * ControlCgiSender. Connection, proxy, health-check and authentication settings are read from the
 * wrapped equipment on each call.
 */
using System;


using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;

using Lorvolin.Bus.Asx.Logic.Equipments;


namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    public class ManualAlarmComponent : IManualAlarm, ICommand
    {
        private ExistingRecorder _equipment;

        public ManualAlarmComponent(IEquipment equipment)
        {
            if (equipment == null)
            {
                throw new ArgumentNullException("equipment");
            }
            // The cast throws InvalidCastException for any equipment that is not an
            // ExistingRecorder.
            _equipment = (ExistingRecorder)equipment;
        }

		/// <summary>
		/// The channel goes as text, e.g. 3 becomes "3", as the request's only parameter.
		/// </summary>
		public void Send( int ch )
        {
            // Logic層ログ出力
            APLog.Print("Common", APLog.LogLevel.DEBUG, "ManualAlarmComponent.Send()");

			int rstSendCGI = 0;
			// ManualAlarm CGI発行
            ControlCgiSender.Instance.PostEquipmentCgi(
				this._equipment.HostName,
				this._equipment.HttpPort,
				this._equipment.UserName,
				this._equipment.Password,
				this._equipment.ProxySetting,
				this._equipment.ProxyName,
				this._equipment.ProxyPort,
				this._equipment.HealthCheckResult,
				"ManualAlarm_Cgi",
				new string[] { ch.ToString() },
				_equipment.SslFlag, _equipment.Authentication,
				out rstSendCGI);
        }

    }
}
