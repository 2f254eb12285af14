/*
 * Opens an HTTP connection from the given host, proxy, credential, SSL and authentication
 * settings, then sends the internet-mode set CGI that matches the camera's compression format and
 * stream type. MPEG-4 has its own CGI family, and H.264 and H.265 share another. Each family maps
 * stream types 2 to 5 onto four numbered CGI names. MJPEG uses a single CGI whose reply does not
 * affect the result. The result is the CGI sender's boolean reply, or false after a WebException.
 */
using System;
using System.Security;
using System.Net;

using  Lorvolin.Bus.Asx.FW.CgiLib;

using FW = Lorvolin.Bus.Asx.FW;
namespace  Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public static class CameraInternetModeSetCgiSender
	{
		public static bool SendCgi(
			string hostName, int httpPort, string userName, System.Security.SecureString password
			, CompressType cameraImageFormat, StreamType streamType
			, string proxyName, int proxyPort, bool proxySetting, bool ssl
			, HttpConnection.AuthenticationType authentication)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraInternetModeSetCgiSender.SendCgi()");

			// Starts as true so the MJPEG branch, which ignores the reply, reports success unless
			// a WebException occurs.
			bool result = true;
			try
			{

				HttpConnection conn = new HttpConnection(
								hostName, httpPort, proxyName, proxyPort, proxySetting, userName, password, ssl, authentication, false);

				// Only the second slot is filled, with a random value from CgiSender; the first
				// stays null.
				string[] args = new string[2];
				args[1] = CgiSender.GetRandomValue;

				if (cameraImageFormat == CompressType.MPEG4)
				{
					switch(streamType)
					{
						case StreamType.STREAM_TYPE_2:
							// The reply is cast to bool, so a reply of another type throws
							// InvalidCastException, which the WebException handler does not catch.
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_Mpeg", args));
							break;
						case StreamType.STREAM_TYPE_3:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_Mpeg_2", args));
							break;
						case StreamType.STREAM_TYPE_4:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_Mpeg_3", args));
							break;
						case StreamType.STREAM_TYPE_5:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_Mpeg_4", args));
							break;
						default:
							// Stream types other than 2 to 5 end up here; this ArgumentException
							// is outside the WebException catch, so it reaches the caller.
							throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
					}
				}
				else if (cameraImageFormat == CompressType.H264 || cameraImageFormat == CompressType.H265)
				{
					switch(streamType)
					{
						case StreamType.STREAM_TYPE_2:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_H264", args));
							break;
						case StreamType.STREAM_TYPE_3:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_H264_2", args));
							break;
						case StreamType.STREAM_TYPE_4:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_H264_3", args));
							break;
						case StreamType.STREAM_TYPE_5:
							result = (bool)(CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_H264_4", args));
							break;
						default:
							throw new ArgumentException("ストリーム種別が1,2以外", "cameraImageFormat");
					}
				}
				else if (cameraImageFormat == CompressType.MJPEG)
				{
					CgiSender.Instance.CallCgi(conn, "SetInternetMode_Cgi_Mic", args);
				}
				else
				{
					// Any format other than MPEG-4, H.264, H.265 or MJPEG is rejected here, again
					// outside the WebException catch.
					throw new ArgumentException("カメラ圧縮方式がMPEG-4,H264以外", "cameraImageFormat");
				}
			}
			catch (WebException exp)
			{
				FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraInternetModeSetCgiSender.SendCgi() ★WebException ex=" + exp.Message);
				result = false;
			}
			return result;
		}
	}
}
