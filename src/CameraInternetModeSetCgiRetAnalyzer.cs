/*
 * Interprets the HTTP status of an internet-mode set request: 401 Unauthorized gives false, and
 * every other status, including other error codes, gives true.
 */
using System.Net;

using  Lorvolin.Bus.Asx.FW.CgiLib;

using  FW = Lorvolin.Bus.Asx.FW;
namespace  Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public class CameraInternetModeSetCgiRetAnalyzer : ICgiRetAnalyzer
	{
		public object Analyze(string cgi, HttpStatusCode statusCode, bool authenticationErr)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraInternetModeSetCgiRetAnalyzer.Analyze() statusCode=" + statusCode.ToString());
			if (statusCode == HttpStatusCode.Unauthorized)
			{
				return false;
			}
			return true;
		}
	}
}
