/*
 * Provides one shared instance that calls the GetSecureInfo_Cgi CGI for a uid over a given
 * connection and returns the cast GetSecureInfoData.
 */
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.APLogLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public class GetSecureInfoCgiSender
	{
		private static GetSecureInfoCgiSender _getSecureInfoCgiSender;

		private static readonly object _syncRoot = new object();

		public static GetSecureInfoCgiSender Instance
		{
			get
			{
				if (_getSecureInfoCgiSender == null)
				{
					lock (_syncRoot)
					{
						// The null check is repeated inside the lock so a thread that waited on
						// the lock does not create a second instance.
						if (_getSecureInfoCgiSender == null)
						{
							_getSecureInfoCgiSender = new GetSecureInfoCgiSender();
						}
					}
				}
				return _getSecureInfoCgiSender;
			}
		}

		public GetSecureInfoData GetSecureInfo(HttpConnection conn, string uid)
		{
			GetSecureInfoData ret = null;
			try
			{
				ret = (GetSecureInfoData)CgiSender.Instance.CallCgi(conn, "GetSecureInfo_Cgi", uid);
			}
			catch (System.Net.WebException ex)
			{
				APLog.Print(APLog.Category.Common, APLog.LogLevel.Debug, "GetInfoCgiSender.GetSecureInfo() ★WebException ex=" + ex.Message);
				ret = new GetSecureInfoData(CatalogInfoCallCgiResult.ServerTimeout, null);
			}
			return ret;
		}
	}

}
