using Lorvolin.Bus.Asx.FW.Common;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラのパン・チルトコマンド
    /// </summary>
    public interface ICameraPanTilt : ICommand
    {
        /// <summary>指定座標へパン・チルトを始める</summary>
        void Start(int chNo, int coordinatesX, int coordinatesY, int fourPtzNo);

        /// <summary>下へ</summary>
        void Down(int chNo, int fourPtzNo);

        /// <summary>左へ</summary>
        void Left(int chNo, int fourPtzNo);

        /// <summary>左下へ</summary>
        void LeftDown(int chNo, int fourPtzNo);

        /// <summary>右下へ</summary>
        void RightDown(int chNo, int fourPtzNo);

        /// <summary>右へ</summary>
        void Right(int chNo, int fourPtzNo);

        /// <summary>上へ</summary>
        void Up(int chNo, int fourPtzNo);

        /// <summary>左上へ</summary>
        void LeftUp(int chNo, int fourPtzNo);

        /// <summary>右上へ</summary>
        void RightUp(int chNo, int fourPtzNo);

        /// <summary>パン・チルトを止める</summary>
        void End(int chNo);

        /// <summary>PTパッド操作を止める</summary>
        void PtPadEnd(int chNo);

        /// <summary>ドラッグ範囲へズームする</summary>
        void DragAndZoom(int chNo, int sx, int sy, int ex, int ey);

        /// <summary>画面クリック位置へパン・チルトする</summary>
        void ScreenPt(int chNo, int coordinatesX, int coordinatesY, int coordinatesX_org, int coordinatesY_org, int fourPtzNo);

        /// <summary>ASR500 パン・チルト待機</summary>
        void Asr500PanTiltStandby(int chNo);

        /// <summary>ASR500 パン・チルト待機終了</summary>
        void Asr500PanTiltStandbyEnd();

        /// <summary>ASR500 直接移動</summary>
        void ASR500DirectStart(int chNo, int pan, int tilt, int zoom, string direct, int fourPtzNo);

        /// <summary>ASR500 プリセット登録要求</summary>
        void ASR500PresetRegRequest(uint chNo, int presetNo, string presetName);

        /// <summary>ASR500 プリセット移動要求</summary>
        void ASR500PresetSetRequest(uint chNo, uint presetNo);

        /// <summary>ASR500 プリセット削除要求</summary>
        void ASR500PresetDelRequest(uint chNo, uint presetNo);

        /// <summary>ASR500 パン・チルト画面が開いているか</summary>
        bool Asr500PanTiltOpenCheck();
    }
}
