/*
 * Downloads one still image from a camera over an existing HTTP connection and returns it as a
 * Bitmap, picking one of two image CGIs by the privacy-guard flag; a WebException during the
 * download is logged and becomes a null result instead of propagating.
 */
using System;
using System.Drawing;
using System.Net;

using  Lorvolin.Bus.Asx.FW.CgiLib;
namespace  Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public class CameraImageComponent : ICameraImage
	{
		public Bitmap GetCameraImage(HttpConnection connection, int ch, bool privacyGuard , int recCh)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraImageComponent.GetCameraImage()");

			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}

			try
			{
				string cgi = privacyGuard ? "CommonAICameraGetImage_Cgi"  : "CommonGetImage_Cgi"; 	//プライバシーガード GetImage
				// Only the non-guarded request sends a width of 640; the privacy-guard request
				// sends no size.
				string size = privacyGuard ? null : "640"; // プライバシーガード機能 w=640固定
				return (Bitmap)(CgiSender.Instance.CallDlCgi(connection, cgi, 1.0F, 30*1000, null, size));
			}
			catch (WebException exp)
			{
				FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraImageComponent.GetCameraImage() ★WebException ex=" + exp.Message);

				return null;
			}
		}
	}
}
