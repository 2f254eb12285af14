using Lorvolin.Bus.Asx.FW.CgiLib;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 機器情報の取得 (POS プラグインなど, GetInfoCgiSender が名前で読み込む)
    /// </summary>
    public interface IGetInfo
    {
        /// <summary>
        /// 機器情報を取得する
        /// </summary>
        GetInfoData GetInfo(HttpConnection conn);
    }
}
