namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 操作ウィンドウ (機器の Web 画面をブラウザで開く) コマンド
    /// </summary>
    public interface IOperatingWindow
    {
        /// <summary>ブラウザ対応を判定し、必要なら Edge の IE モードを設定する</summary>
        int Prepare(int cameraID);

        /// <summary>IE モードのサイトリストから機器を外す</summary>
        void Delete(int cameraID);

        /// <summary>機器の Web 画面をブラウザで開く</summary>
        int startOperatingWindow(int cameraID, int selectBrowser);
    }
}
