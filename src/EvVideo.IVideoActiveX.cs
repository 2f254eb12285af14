/*
 * Supplies the IVideoActiveX members of EvVideo that are answered locally instead of through the
 * inherited UserEvAPI player. Settings are either kept in private fields declared alongside the
 * other EvVideo state, or accepted and dropped. Most queries and commands return a fixed value
 * such as 0, 1, -1, -9999, false or null, whatever the arguments. Only a few members reach the
 * base control: VolumeLevel and MuteLevel feed the inherited Volume and Mute members,
 * ClearVideoImage calls ClearImage, ResetMouseState writes a log entry, and the explicit Parent
 * implementation forwards to the control's own parent.
 */
using System;
using Lorvolin.Bus.Asx.FW.Equipments;
using System.Windows.Forms;
using Lorvolin.Bus.Asx.FW.DateLib;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin360UnWarpWpfControl;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ビデオActiveX
    /// 
    /// メソッド(IVideoActiveXインターフェイス)
    /// </summary>
    public partial class EvVideo : IVideoActiveX
    {
        public void ResetMouseState()
        {
            // Writes one Debug entry tagged Equipments.Common with the text Start and changes no
            // field, so calling it has no effect beyond the log.
            APLog.PrintEx("Equipments.Common", Lorvolin.Bus.Asx.FW.APLogLib.APLog.LogLevel.Debug, "Start");
        }

        /// <summary>
        /// 人物枠のパターン指定
        /// </summary>
        public int FaceFrameValid
        {
            set 
            {
                // Write-only: the value is only stored in _faceFrameValid, and with no getter it
                // cannot be read back through this property.
                _faceFrameValid = value; 
            } 
        }

        /// <summary>音声の音量プロパティ 設定(注意事項:画面上は0〜10だが、本体の仕様0〜100)</summary>
        public Int32 VolumeLevel
        {
            get
            {
                // Returns the screen-scale value last written, not the device volume derived from
                // it.
                return _volumeLevel;
            }
            set
            {
                // The raw screen value is kept so the getter returns exactly what was set, even
                // though only three values produce sound.
                _volumeLevel = value;

                // Only the top three screen levels are audible, and every other value drives the
                // inherited Volume to 0; this includes 1 to 7 and out-of-range input such as 11 or
                // -1. For example, VolumeLevel = 9 stores 9 and sets Volume to 25, while
                // VolumeLevel = 7 stores 7 and sets Volume to 0.
                switch (_volumeLevel)
                {
                    case 8:
                        Volume = 10;//百分の１0 %
                        break;
                    case 9:
                        Volume = 25;//百分の２5 %
                        break;
                    case 10:
                        Volume = 50;//百分の5０ %
                        break;
                    default:
                        Volume = 0;//百分の０ %
                        break;
                }
            }
        }
        /// <summary>音声のon/off 設定</summary>
        public Int32 MuteLevel
        {
            get
            {
                return _muteLevel;
            }
            set
            {
                // The integer is kept for the getter and is also passed unchanged to the inherited
                // Mute member; no range check or mapping is applied.
                _muteLevel = value;

                Mute = value;
            }
        }
        /// <summary>音声対象画面かどうか</summary>
        public bool AudioPossibleScreen
        {
            // Plain field-backed flag that other code can query; setting it does not change audio
            // output here.
            get { return _audioPossibleScreen; }
            set { _audioPossibleScreen = value; }
        }

		/// <summary>モニター画面の音声アイコン表示が可能かどうか</summary>
		public bool AudioIconDisplayMonitor
		{
			// Held only so callers can read it back; nothing in this class acts on it.
			get { return _audioIconDisplayMonitor; }
			set { _audioIconDisplayMonitor = value; }
		}

        /// <summary>[AVMD]枠表示</summary>
        public int AvmdFrameValid
        {
            set
            {
                // Write-only storage in _avmdFrameValid; nothing is drawn or redrawn when the
                // value changes.
                _avmdFrameValid = value;
            }
        }

        /// <summary>軌跡表示</summary>
        public int TraceLineValid
        {
            set
            {
                // This trace-line property, like the colour and size properties below it, only
                // records its value in a field and forwards nothing to the base control.
                _traceLineValid = value;
            }
        }
        /// <summary>軌跡カラー</summary>
        public int TraceLineColor
        {
            set
            {
                _traceLineColor = value;
            }
        }

        /// <summary>軌跡サイズ</summary>
        public Int32 TraceLineSize
        {
            set
            {
                _traceLineSize = value;
            }
        }

        /// <summary>
        /// 人物枠パターンの表示色指定。
        /// </summary>
        public int SetAvmdFrameConfig(int lFrameType, int lID)
        {
            // Returns -1 for every frame type and ID and stores nothing.
            return -1;
        }

        /// <summary>
        /// 人物枠パターンの表示色指定。
        /// </summary>
        public int SetAiFrameConfig(int lFrameType, int lID)
        {
            // Gives the same fixed -1 as SetAvmdFrameConfig, and both arguments are ignored.
            return -1;
        }

        /// <summary>
        /// ２次元移動物体の名称設定。
        /// </summary>
        public int SetAiAlarmObjectName(int objectType, string name)
        {
            //HEVC対応カメラはサポート対象外
            return -1;
        }

        /// <summary>
        /// 人物枠パターンの表示色指定。
        /// </summary>
        public int SetAvmdFrameColor(int lFrameType, int lColor)
        {
            // Returns -1 without recording the colour, so no later call can retrieve it.
            return -1;
        }

        /// <summary>
        /// ２次元移動物体枠パターンの表示色指定。
        /// </summary>
        public int SetAiFrameColor(int lFrameType, int lColor)
        {
            // Fixed -1 for every frame type; the colour is not stored.
            return -1;
        }

        /// <summary>
        /// 混雑枠パターンの表示色指定。
        /// </summary>
        public int SetCongestionFrameEdgeColor(int lFrameType, int lColor)
        {
            // Fixed -1; the edge colour is discarded.
            return -1;
        }

        /// <summary>
        /// 移動物体認識枠パターンの表示線幅を指定する。
        /// </summary>
        public int SetAvmdFrameEdgeSize(int lFrameType, int lWidth)
        {
            // Fixed -1; the width is not stored, so no query can recover it afterwards.
            return -1;
        }

        /// <summary>
        /// 移動物体認識枠パターンの表示線幅を指定する。
        /// </summary>
        public int SetAiFrameEdgeSize(int lFrameType, int lWidth)
        {
            // Fixed -1 for every frame type and width.
            return -1;
        }

        /// <summary>
        /// 混雑枠パターンの表示線幅を指定する。
        /// </summary>
        public int SetCongestionFrameEdgeSize(int lFrameType, int lWidth)
        {
            // Fixed -1; neither argument is kept.
            return -1;
        }

        /// <summary>乱視補正の位置取得</summary>
        public bool GetPosition(ref int sx, ref int sy, ref int ex, ref int ey)
        {
            // All four outputs are forced to 0 and true is still returned, so a caller that relies
            // on the flag receives a zero-size rectangle at the origin.
            sx = sy = ex = ey = 0;
            return true;
        }

        /// <summary>乱視補正の位置Clear</summary>
        public void ClearPosition()
        {
        }

        /// <summary>表示中画像の表示クリア（黒塗り処理ではない）</summary>
        public void ClearVideoImage()
        {
            // Delegates to the inherited ClearImage, one of the few members of this file that acts
            // on the player.
            this.ClearImage();
        }

        /// <summary>動体検知フレーム表示</summary>
        public int DisplayAvmdSensingFrame(int color, bool selectFrameMove)
        {
            // Returns 0, the code StartLive uses for success, but draws nothing; color and
            // selectFrameMove are ignored.
            return (0);
        }

        /// <summary>動体検知フレーム削除</summary>
        public int DeleteAvmdSensingFrame()
        {
            // Returns 0 whether or not any frame was drawn.
            return (0);
        }

        /// <summary>全方位切り出しの切り出しサイズの指定(カメラ名指定)</summary>
        public int SetFishEyeCropSize(int id, int width, int height)
        {
            // Returns -1 for every id, width and height.
            return -1;
        }

        /// <summary>全方位切り出しの切り出しサイズの取得</summary>
        public int GetFishEyeCropSize(int id, int sizeType)
        {
            // Returns -1 for every sizeType, so width and height queries give the same answer.
            return -1;
        }

        /// <summary>全方位切り出しの切り出し位置の指定（カメラ名指定）</summary>
        public int SetFishEyeCropPos(int cropNumber, int x, int y, int mode)
        {
            // Fixed -1; the position and mode are not stored.
            return -1;
        }

        /// <summary>全方位切り出しの切り出し位置の取得（カメラ名指定）</summary>
        public int GetFishEyeCropPos(int cropNumber, int xyType, int mode)
        {
            // Returns -9999 rather than the -1 used by the setters, so code checking both kinds of
            // result needs two different sentinels.
            return -9999;
        }

        /// <summary>移動物体認識枠の最大範囲を指定する</summary>
        public int SetVMDScaleMAX(int minX, int minY, int maxX, int maxY)
        {
            // Fixed -1; the rectangle is ignored.
            return -1;
        }

        /// <summary>全方位切り出しの切り出し角度指定（カメラ名指定）</summary>
        public int SetFishEyeCropPitching(int cropNumber, double roll, double pitch, double yaw)
        {
            // Fixed -1; roll, pitch and yaw are not stored.
            return -1;
        }

        /// <summary>全方位切り出しの切り出し角度取得（カメラ名指定）</summary>
        public Double GetFishEyeCropPitching(int cropNumber, int getType)
        {
            // Returns -9999 as a Double for every getType, matching GetFishEyeCropPos rather than
            // the -1 of the setters.
            return -9999;
        }

        /// <summary>全方位切り出しのズーム倍率指定</summary>
        public int SetFishEyeZoomRatio(int lID, Double dbRatio)
        {
            // Fixed -1; the ratio is ignored.
            return -1;
        }

        /// <summary>全方位切り出しのズーム倍率取得</summary>
        public Double GetFishEyeZoomRatio(int lID)
        {
            // Returns -1 converted to Double for every ID.
            return -1;
        }

        /// <summary>全方位切り出しのプリセット情報取得</summary>
        public PresetInfo GetFishEyePresetInfo(int presetNo)
        {
            // Returns null for every presetNo, so PresetInfo members must not be read from the
            // result without a null check.
            return (null);
        }

        /// <summary>全方位切り出しのPTZ情報取得（周期要求結果通知）</summary>
        public PtzInfo GetFishEyePtzInfo(int cropNo)
        {
            // Returns null for every cropNo; dereferencing the result throws
            // NullReferenceException.
            return (null);
        }

        /// <summary>全方位切り出しのプリセット情報設定</summary>
        public void SetFishEyePresetInfo(int presetNo, double roll, double pitch, double yaw, double zoom)
        {
        }

        /// <summary>全方位切り出しのPTZ情報設定</summary>
        public void SetFishEyePtzInfo(int cropNo, double pan, double tilt, double zoom)
        {
        }

        /// <summary>全方位切り出しのプリセット情報削除</summary>
        public void DeleteFishEyePresetInfo()
        {
        }

        /// <summary>全方位切り出しのPTZ情報削除</summary>
        public void DeleteFishEyePtzInfo()
        {
        }

        /// <summary>動体検知領域範囲色指定</summary>
        public int SetVMDAreaColor(int lAreaNo, int lColor)
        {
            // Returns 0 without storing the colour.
            return (0);
        }

        /// <summary>動体検知エリアのパターン表示指定</summary>
        public int SetVMDAreaPattern(int lAreaNo, int lPatternNo, int lOrder, int lReserved)
        {
            // Returns 0 for any area, pattern and order; no pattern is recorded.
            return (0);
        }

        /// <summary>動体検知エリア設定</summary>
        public int SetVMDArea(int lAreaNo, int lULX, int lULY, int lDRX, int lDRY, int ptn)
        {
            // Returns 0 although no area is created, so DeleteVMDArea has nothing to remove.
            return (0);
        }

        /// <summary>動体検知エリア設定削除</summary>
        public int DeleteVMDArea(int lAreaNo)
        {
            // Returns 0 for any area number, existing or not.
            return (0);
        }

        /// <summary>Dual4PtzView連携</summary>
        public void Draw4PtzFrame(int cropNo, bool fourPtzFrameDisp, bool selectFrameMove)
        {
        }

        /// <summary>Dual4PtzView連携</summary>
        public void Delete4PtzFrame()
        {
        }

        /// <summary>全方位切り出しのデコード最大レート設定(カメラ名指定)・全切り出しサイズ指定</summary>
        public bool SetFishEyeCropSizeAll(int cropType)
        {
            // Returns false for every cropType and changes no decode rate.
            return (false);
        }

        /// <summary>全方位切り出しのデコード最大レート設定(カメラ名指定)・切り出し種別指定</summary>
        public bool SetFishEyeDecodeMaxRateForType(int cropType)
        {
            // Returns false for every cropType.
            return (false);
        }

        /// <summary>全方位切り出しのデコード最大レート設定解除(カメラ名指定)</summary>
        public bool ClearFishEyeDecodeMaxRate()
        {
            // Returns false; there is no stored rate to clear.
            return (false);
        }

        /// <summary>全方位動画の切り出し位置、ズームを指定する（カメラ名指定）</summary>
        public int SetFishEyeCropPosAndZoom(int cropNumber, int x, int y, int mode, double rate)
        {
            // Returns -1 for every combination of position, mode and rate.
            return -1;
        }

        public int DrawFaceFrame(int color, int size, int shapenumber, int basicwidth, int basicheight, int x, int y, int width, int height)
        {
            // Returns 0 without drawing; all nine geometry and style arguments are ignored.
            return (0);
        }

        public int DeleteFaceFrame(int shapenumber)
        {
            // Returns 0 for any shapenumber.
            return (0);
        }

        #region プロパティ
        /// <summary>ドラッグズーム使用判別</summary>
        public bool DragZoomEnable
        {
            get
            {
                // Always false, and the setter below discards writes, so drag zoom cannot be
                // switched on through this property.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// SD記録状態
        /// </summary>
        public Int32 SDStatus
        {
            get
            {
                // Reads 0; writes are discarded.
                return (0);
            }
            set
            {
            }
        }
        /// <summary>
        /// ビデオ表示サイズに合わせて表示
        /// </summary>
        public Int32 ImageFitToControl
        {
            get
            {
                // Reads 0 whatever was written.
                return (0);
            }
            set
            {
            }
        }
        /// <summary>
        /// コマ送りの日時リセット
        /// </summary>
        public int SmoothFastPlayModeReg
        {
            get
            {
                // Fixed 0; the setter keeps nothing.
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// コマ早送りリセット
        /// </summary>
        public int SmoothFastPlaySkipModeReg
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 画像幅
        /// </summary>
        public int ImageDecodeWidth
        {
            get
            {
                // Fixed 640 regardless of the stream actually decoded; together with
                // ImageDecodeHeight it reports a 640 x 480 frame.
                return 640;
            }
        }
        /// <summary>
        /// 画像高さ
        /// </summary>
        public int ImageDecodeHeight
        {
            get
            {
                // Fixed 480; see ImageDecodeWidth.
                return 480;
            }
        }

        /// <summary>
        /// 右クリック位置X座標
        /// </summary>
        public int RightClickX
        {
            get
            {
                // Always 0, as is RightClickY below, so a right-click position read here is the
                // control's top-left corner.
                return 0;
            }
        }

        /// <summary>
        /// 右クリック位置Y座標
        /// </summary>
        public int RightClickY
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// マーカーボードアクションを行うモードを設定
        /// </summary>
        public int MarkerMode
        {
            get
            {
                // Reads 0; written modes are discarded.
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// マーカーボード サイズ
        /// </summary>
        public int MarkerSize
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// 右クリック時に、描画エリア上かどうか
        /// </summary>
        public bool RightClickOnDrawingArea
        {
            get
            {
                // Always false, so a right-click is never reported as landing on a drawing area.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// 移動物体追尾のオートトラック
        /// </summary>
        public int AutoTrackSetting
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// 全方位切り出し（フィッシュアイレンズ/仮想 PTZレンズのみ）有効フラグ
        /// </summary>
        public int FishEyeDecodeEnabled
        {
            get
            {
                // Reads 0 whatever was written, because the setter discards the value.
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 全方位切り出しデコードモード
        /// </summary>
        public int FishEyeCropMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 全方位カメラのデコードモードを指定
        /// </summary>
        public int FishEyeDecodeMode
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 全方位カメラの動画取得モードを指定
        /// </summary>
        public int FishEyeReceiveMode
        {
            get
            {
                // Read-only fixed -1.
                return -1;
            }
        }
        /// <summary>
        /// 全方位カメラの動画デコーダを指定
        /// </summary>
        public int FishEyeImageWidth
        {
            get
            {
                // Reads 0 and drops writes, as FishEyeImageHeight below does.
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 全方位カメラの動画デコーダを指定（高）
        /// </summary>
        public int FishEyeImageHeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// 移動物体認識枠有無フラグ
        /// </summary>
        public int VmdEnable
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// 移動物体認識領域最大数
        /// </summary>
        public int VMDAreaMax
        {
            get
            {
                // Reads 0 and drops writes, so the maximum area count seen by callers is 0.
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 切り出しタイプ
        /// </summary>
        public int FishCropType
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 設置方法
        /// </summary>
        public int FishEyeInstallationStyle
        {
            get
            {
                // Read-only -1; FishEyeInstallationStyle2 below returns the same value and also
                // drops writes.
                return -1;
            }
        }

        public int FishEyeImageDecodeWidth
        {
            get
            {
                // Fixed 0, whereas ImageDecodeWidth reports 640, so the fish-eye and plain size
                // getters disagree.
                return 0;
            }
        }

        public int FishEyeImageDecodeHeight
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// ドットバイドット表示
        /// </summary>
        public int DotByDotMode
        {
            get
            {
                // Reads 0; the setter stores nothing, so DotByDotMode is separate from the
                // field-backed DotByDot property.
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// 滑らかに表示
        /// </summary>
        public int SmoothView
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }
        /// <summary>
        /// ハーフトーネ-ション
        /// </summary>
        public int HalfTone
        {
            get
            {
                // Reads 0; writes are discarded.
                return 0;
            }
            set
            {
            }
        }

        #region 視認性向上設定
        /// <summary>
        /// The four visibility-enhancement flags are write-only and discard every value, so they
        /// hold no state between calls.
        /// </summary>
        public bool VisibilityEnhancementSettingMode
        {
            set
            {
            }
        }

        public bool VisibilityEnhancementSnowEnable
        {
            set
            {
            }
        }

        public bool VisibilityEnhancementDtccEnable
        {
            set
            {
            }
        }

        public bool VisibilityEnhancementFrmsynEnable
        {
            set
            {
            }
        }
        #endregion
        #region 視認性向上
        public int SetVisibilityEnhancementSnow(int mode, int level)
        {
            // The visibility-enhancement methods return 1 for every argument, unlike the 0 and -1
            // results elsewhere in this file, so a caller comparing against 0 sees a non-zero
            // code.
            return 1;
        }

        public int SetVisibilityEnhancementDtcc(int mode, int level, int brightness, int colorLevel, int size)
        {
            return 1;
        }

        public int SetVisibilityEnhancementFrmsyn(int type, int precision, int range, int detectMode, int detectLevel, int noiseLevel)
        {
            return 1;
        }

        public int VisibilityEnhancement(bool isStart, bool isReset)
        {
            // Returns 1 whether starting or resetting; no state changes.
            return 1;
        }

        /// <summary>
        /// 視認性向上【雪】、【霧】、【土煙】および【明るさ＆鮮やかさ】でマスク領域を設定
        /// </summary>
        /// <param name="sx"></param>
        /// <param name="sy"></param>
        /// <param name="ex"></param>
        /// <param name="ey"></param>
        /// <returns></returns>
        public int SetVisibilityEnhancementMaskArea(int sx, int sy, int ex, int ey)
        {
            // Returns 1 and keeps no mask rectangle, so ClearVisibilityEnhancementMaskArea has
            // nothing to clear.
            return 1;
        }
        /// <summary>
        /// 視認性向上【雪】、【霧】、【土煙】および【明るさ＆鮮やかさ】のマスク領域をクリア
        /// </summary>
        /// <returns></returns>
        public int ClearVisibilityEnhancementMaskArea()
        {
            return 1;
        }
        #endregion

        /// <summary>
        /// 転送速度
        /// </summary>
        public Int32 SDSpeed
        {
            // Field-backed, so unlike most properties in this file it reads back what was written.
            get { return _SDSpeed; }
            set { _SDSpeed = value; }
        }
        /// <summary>
        /// 高画質キット接続有無
        /// </summary>
        public bool UsedNetworkMic
        {
            // Reads return false whatever was written; the written value is kept in
            // _usedNetworMic, which the getter does not consult.
            get { return false; }
            set { _usedNetworMic = value; }
        }

        /// <summary>表示アイコン設定</summary>
        public Boolean ExtractionAudioIconMode
        {
            // Same pattern as UsedNetworkMic: reads give false and the written value goes only to
            // _extractionAudioIconMode.
            get { return false; }
            set { _extractionAudioIconMode = value; }
        }

        /// <summary>枠線表示</summary>
        public Boolean FrameBorder
        {
            // Field-backed, so the last written value reads back.
            get { return _frameBorder; }
            set { _frameBorder = value; }
        }

        #region マウス操作

        /// <summary>
        /// 移動物体追尾移動エリアの範囲を指定するのに使用する
        /// </summary>
        public void SetVmdMovableArea()
        {
        }

        #endregion
        #region ダビング系
        /// <summary>H264の色域テーブル設定</summary>
        public int H264ColorRangeMode
        {
            get
            {
                // Reads 0; the colour-range setting is not kept.
                return 0;
            }
            set
            {
            }
        }
        #endregion

        /// <summary>切り出しモードのセット/取得</summary>
        public bool CroppingMode
        {
            get
            {
                // Reads false even after true is written, because the value goes to _croppingMode
                // and the getter returns a literal.
                return false;
            }
            set
            {
                _croppingMode = value;
            }
        }
        #region FORCE920向け機能
        /// <summary>PC MOR使用有無</summary>
        public bool PcMorEnable
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>H264デコード最大レート設定</summary>
        public int SetH264DecodeMaxRate(int no, int resolution, int limit)
        {
            // Returns 0 for any channel number, resolution and limit.
            return (0);
        }

        /// <summary>HEVCデコード最大レート設定</summary>
        public int SetHEVCDecodeMaxRate(int no, int resolution, int limit)
        {
            // Returns 0; no HEVC rate is applied.
            return (0);
        }

        /// <summary>切り出し画像サーバーにコマンドを送信</summary>
        /// <param name="id">ソケット識別ID</param>
        /// <param name="srcX">X座標の始点</param>
        /// <param name="srcY">Y座標の始点</param>
        /// <param name="srcWidth">画像切り出し領域の幅</param>
        /// <param name="srcHeight">画像切り出し領域の高さ</param>
        /// <param name="dstX">描画領域のX座標</param>
        /// <param name="dstY">描画領域のY座標</param>
        /// <param name="dstWidth">描画領域の幅</param>
        /// <param name="dstHeight">描画領域の高さ</param>
        /// <param name="showMode">ビューモード</param>
        /// <returns>0で正常、それ以外は異常</returns>
        public int CroppingView(int id, int srcX, int srcY, int srcWidth, int srcHeight, int dstX, int dstY, int dstWidth, int dstHeight, int showMode, int mode1, int mode2)
        {
            // Returns 0 without using any of its twelve arguments.
            return (0);
        }

        /// <summary>エリア選択枠を描画</summary>
        /// <param name="id">ソケット識別ID</param>
        /// <param name="x">座標</param>
        /// <param name="y">座標</param>
        /// <param name="w">幅</param>
        /// <param name="h">高さ</param>
        /// <param name="color">BGR形式の線の色</param>
        /// <param name="lineWeight">線の幅</param>
        /// <param name="circleLineColor">外周円の線の色</param>
        /// <param name="circleColor">外周円</param>
        /// <param name="dotWeight">対角線の大きさ</param>
        /// <param name="mode">モード:0→dotを描画しない、1→リサイズ方向の拡大化するdot、2→移動方向の拡大化するdot</param>
        /// <returns></returns>
        public int DrawCroppingRect(int id, int x, int y, int w, int h, int color, int lineWeight, int circleLineColor, int circleColor, int dotWeight, int mode)
        {
            // Returns 0 and draws no rectangle.
            return (0);
        }

        /// <summary>切り出し画像サーバーにコマンドを送信</summary>
        /// <param name="mode">切替モード 0：カメラの色で見たまま / リアルカラー 1：忠実な色で見る / HC-FW別カラー</param>
        /// <returns>実行結果</returns>
        public int SetCroppingMode(int mode)
        {
            // Returns 0 for any mode; the mode is not stored.
            return (0);
        }

        /// <summary>現在表示している画像でビューを更新</summary>
        /// <param name="mode">切替モード 0：カメラの色で見たまま / リアルカラー 1：忠実な色で見る / HC-FW別カラー</param>
        /// <returns>実行結果</returns>
        public int UpdateCroppingView(int mode)
        {
            // Returns 0 without refreshing the view.
            return (0);
        }

        /// <summary>MaxRate設定</summary>
        /// <param name="maxRate">64：64fps / 32：32fps / 16：16fps / 8：8fps</param>
        /// <returns>実行結果</returns>
        public int SetMaxDrawRate(int maxRate)
        {
            // Returns 0 for every maxRate, including values outside the documented 64, 32, 16 and
            // 8.
            return (0);
        }

        /// <summary>RawImage描画幅プロパティ</summary>
        public Int32 RawImageWidth{ get { return (0); } }

        /// <summary>RawImage描画高プロパティ</summary>
        public Int32 RawImageHeight { get { return (0); } }

        /// <summary>PC MORモード設定</summary>
        public int SetMORMode(int mode)
        {
            // Returns 0 for any mode.
            return (0);
        }

        /// <summary>PC MOR、MOR認識対象エリアの個数</summary>
        public int SetMORArea(int id, int type, int color, int imgWidth, int imgHeight, string figinfo)
        {
            // Returns 0; figinfo and the other area arguments are not kept.
            return (0);
        }

        /// <summary>PC MOR使用時のレートを設定</summary>
        public Int32 PCMORInputFramerate
        {
            get { return (0); }
            // Reads 0 whatever was written; the rate is kept only in _pcMORFrameRate.
            set { _pcMORFrameRate = value; }
        }

        /// <summary>PC MOR認識状態を取得</summary>
        public Int32 PCMORLearnStat
        {
            get 
            {
                // Read-only fixed -1.
                return (-1);
            }
        }

        /// <summary>MOR初期学習を行うか</summary>
        public Int32 MORInitialLearnMode
        {
            get
            {
                return (0);
            }
            set
            {
            }
        }

        /// <summary>MOR初期学習プロパティ</summary>
        public int StartMORInitialLearn()
        {
            // Returns 0 without starting any learning.
            return (0);
        }
        
        /// <summary>コマ送りの日時を保持する</summary>
        public AsDateTime LastTimePlay
        {
            // Field-backed AsDateTime; it is null until something assigns it, since _lastTimePlay
            // has no initialiser.
            get { return _lastTimePlay; }
            set { _lastTimePlay = value; }
        }
        #endregion

        /// <summary>MOR テキストを有効にするのか</summary>
        public bool MorTextEnable
        {
            get
            {
                // Always false; writes are discarded.
                return false;
            }
            set
            {
            }
        }

        /// <summary>MOR学習用画像のWidthプロパティ</summary>
        public Int32 prevMorLearnImageWidth
        {
            get
            {
                // Reads 0 and drops writes, as the matching height property below does.
                return 0;
            }
            set
            {
            }
        }

        /// <summary>MOR学習用画像のHeightプロパティ</summary>
        public Int32 prevMorLearnImageHeight
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>下部にデバッグ情報を出力する 0：非表示  1：表示</summary>
        public Int32 DebugOutputMode
        {
            get
            {
                // Reads 0, so the debug output stays reported as hidden whatever is written.
                return (0);
            }
            set
            {
            }
        }


        /// <summary>
        /// Performs no work.
        /// </summary>
        public void SetDragDrop()
        {
        }

        #endregion

        #region アフィン変換

        /// <summary>アフィン変換・映像のズーム表示(描画先コントロールはこのVideoActiveXを前提にしています。)</summary>
        /// <param name="posX">表示するイメージのX座標</param>
        /// <param name="posY">表示するイメージのY座標</param>
        /// <param name="width">表示する横幅</param>
        /// <param name="height">表示する縦幅</param>
        /// <returns>常に0</returns>
        public int SetEleZoomView(int posX, int posY, int width, int height)
        {
            // Returns 0 for every rectangle and leaves the view as it is, so GetViewPosition keeps
            // reporting zeros.
            return (0);
        }

        /// <summary>現在アフィン変換された映像の描画サイズ取得</summary>
        /// <param name="posX">X座標</param>
        /// <param name="posY">Y座標</param>
        /// <param name="width">幅</param>
        /// <param name="height">高さ</param>
        /// <returns></returns>
        public int GetViewPosition(out int posX, out int posY, out int width, out int height)
        {
            // Out parameters must be assigned on every path, so all four are set to 0 before the
            // fixed 0 result.
            posX = posY = width = height = 0;

            return (0);
        }

        #endregion

        #region Ajuster連携

        /// <summary>ドラッグドロップイベント</summary>
        public NotifyDragDropDelegate NotifyDragDrop
        {
            get
            {
                // Returns the stored delegate; this property never invokes it.
                return _notifyDragDrop;
            }
            set
            {
                _notifyDragDrop = value;
            }
        }

        /// <summary>アフィン変換・映像の固定倍率指定(倍率のみ指定有効）</summary>
        public bool FixedEleZoomEnable
        {
            get
            {
                // Always false; writes are discarded.
                return false;
            }
            set
            {
            }
        }

        /// <summary>電子ズーム最大倍率</summary>
        public int EleZoomMax
        {
            get
            {
                // Read-only 0.
                return 0;
            }
        }
        #endregion

        /// <summary>接続表示を制御するコンポーネント</summary>
        public int StreamStatusColor
        {
            // Auto-property with a compiler-provided backing field, starting at 0 and reading back
            // what was written.
            get;
            set;
        }

        #region 魚眼カメラ
        public PanoramaInfo GetFishEyePanoramaInfo()
        {
            // Returns null; PanoramaInfo members must not be read from the result without a null
            // check.
            return null;
        }
        public void SetFishEyePanoramaInfo(int panoramaStartAngle, int upsideDown, Double doublePanoramaStartAngle)
        {
        }

        /// <summary>
        /// This auto-property and the next one read back what was written, unlike
        /// FishEyePanoramaStartAngle below, which discards writes.
        /// </summary>
        public int FishEyeDoublePanoramaUpsideDown
        {
            get;
            set;
        }

        public Double FishEyeDoublePanoramaStartAngle
        {
            get;
            set;
        }
        
        public Double FishEyePanoramaStartAngle
        {
            get
            {
                // Reads 0 whatever was set.
                return 0;
            }
            set
            {
            }
        }

        public Double FishEyePanoramaCropPosUpDown
        {
            get
            {
                // Reads 0; writes are discarded.
                return 0;
            }
            set
            {
            }
        }

        public Double FishEyeDoublePanoramaCropPosUpDown
        {
            get
            {
                // Returns the fixed value 1.134464 on every read and discards writes.
                return 1.134464;
            }
            set
            {
            }
        }

        public int FisyEyeCropMoveMode
        {
            get
            {
                // Reads 0; writes are discarded.
                return 0;
            }
            set
            {
            }
        }

        public int FishEyeSmoothMoveTime
        {
            get
            {
                // Fixed 660 on every read; writes are discarded.
                return 660;
            }
            set
            {
            }
        }

        public int FishEyeSmoothMoveCount
        {
            get
            {
                // Fixed 20 on every read; writes are discarded.
                return 20;
            }
            set
            {
            }
        }

        public int FishEyeInstallationStyle2
        {
            get
            {
                // Matches FishEyeInstallationStyle: -1 on read, writes ignored.
                return -1;
            }
            set
            {
            }
        }

        #endregion

        #region 電子ズームに関連
        public int EleZoomCropMoveMode
        {
            get
            {
                // The three electronic-zoom move settings read -1 and drop writes, unlike their
                // fish-eye counterparts above, which read 0, 660 and 20.
                return -1;
            }
            set
            {
            }
        }

        public int EleZoomSmoothMoveTime
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        public int EleZoomSmoothMoveCount
        {
            get
            {
                return -1;
            }
            set
            {
            }
        }

        public bool FisheyeSmoothMoving
        {
            get
            {
                // Always false; writes are discarded.
                return false;
            }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// 全方位カメラ連携(2パン制御)操作
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        public int SetFishEyeDecodeModeAndInstallationStyle2(int mode, int style)
        {
            //魚眼デコードモードとセットで使用するメソッドのため、ここでは実装しない
            return (0);
        }

        public bool Fish3DVisible
        {
            // Always false; setting true does not show anything.
            get { return false; }
            set
            {
            }
        }

        public IMAGE_TYPES? DewarpImageType
        {
            // Returns null for the nullable IMAGE_TYPES, so callers see HasValue as false.
            get { return null; }
        }

        public void Fish3DPTZ(int pan, int tilt, int zoom)
        {
        }

        public void SetInstallationPositionForFish3D(int installationMethodDisplay)
        {
        }

        public void RegistDisplayStateInfo()
        {
        }

        public void SetDisplayStateInfo()
        {
        }

        public void GetDisplayStateInfo(out int cameraId, out double horizontalTransform, out double verticalTransform, out double horizontalTransformWall, out double verticalTransformWall, out double fieldOfView, out int viewMode, out int cameraModel, out int cameraMountingPosition)
        {
            // Every out value is set to 0 because C# requires out parameters to be assigned before
            // the method returns.
            cameraId = 0;
            horizontalTransform = 0;
            verticalTransform = 0;
            horizontalTransformWall = 0;
            verticalTransformWall = 0;
            fieldOfView = 0;
            viewMode = 0;
            cameraModel = 0;
            cameraMountingPosition = 0;
        }

        public void SetDisplayStateInfoPlayContinue(int cameraId, double horizontalTransform, double verticalTransform, double horizontalTransformWall, double verticalTransformWall, double fieldOfView, int viewMode, int cameraModel, int cameraMountingPosition)
        {
        }

        public void Fish3DPTZReset()
        {
        }

        public bool Thinning
        {
            get
            {
                // Always false; the empty setter drops writes.
                return false;
            }
            set
            {}
        }

        /// <summary>
        /// Explicit implementation: the interface's Parent is routed through base to the inherited
        /// Control.Parent, so setting it through IVideoActiveX reparents this control in the
        /// WinForms hierarchy.
        /// </summary>
        Control IVideoActiveX.Parent
        {
            get
            {
                return base.Parent;
            }
            set
            {
                base.Parent = value;
            }
        }
    }
}
