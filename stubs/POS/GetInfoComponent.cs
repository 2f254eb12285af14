// Stand-in for the POS plug-in (POS.dll, a module of the transaction DB server's that the project does not hold):
// GetInfoCgiSender creates this class by name and asks it for the information of the server at a connection.
using System.Net;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments.POS
{
    /// <summary>
    /// POS の機器情報取得: サーバーの getinfo を CGI 層で呼び、その解析結果を返す
    /// </summary>
    public class GetInfoComponent : IGetInfo
    {
        /// <summary>
        /// 機器情報を取得する (接続できなければ OtherError)
        /// </summary>
        public GetInfoData GetInfo(HttpConnection conn)
        {
            APLog.Print("POS", APLog.LogLevel.Information, "GetInfoComponent.GetInfo()");

            try
            {
                return (GetInfoData)CgiSender.Instance.CallCgi(conn, "Camera_GetInfo_Cgi", CgiSender.GetRandomValue);
            }
            catch (WebException ex)
            {
                APLog.Print("POS", APLog.LogLevel.Information, "GetInfoComponent.GetInfo() ★WebException ex=" + ex.Message);
                return new GetInfoData(CatalogInfoCallCgiResult.OtherError, null);
            }
        }
    }
}
