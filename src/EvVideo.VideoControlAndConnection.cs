/*
 * Provides playback control, still-frame capture, display settings, connection settings and the
 * BlackImage event for EvVideo on top of the inherited UserEvAPI player. StartLive, Play,
 * StopPlay, StopLive and PlayControl each call svOpen first, which opens the server on first use.
 * StartLive and Play set _status only when the base call returns 0, while StopPlay and StopLive
 * set it after their base call. HttpURL packs and unpacks the device address, _uid and _cameraCh,
 * and StartLive and Play derive the player channel from _cameraCh. GetImageData copies the current
 * snapshot and converts its frame time from UTC to local time.
 */
using System;
using System.Drawing;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// ビデオActiveX
    /// 
    /// 映像制御 / 接続設定 / イベント
    /// </summary>
    public partial class EvVideo : IVideoActiveX
    {
        #region 映像制御

        /// <summary>デコードメモリ設定</summary>
        public void SetDecodeMemory(int lDecodeSize, int lVideoType)
        {
        }

        /// <summary>ライブ表示開始</summary>
        /// <returns>0：成功、-1：サーバー未オープン</returns>
        public int StartLive(int lGetInterval, int lShowInterval)
        {
            int ret = -1;
            // If the server cannot be opened, -1 is returned and the player is not touched.
            if (svOpen())
            {
                // _cameraCh holds the POS number parsed by HttpURL, and the player channel is one
                // less. The guard keeps the uint subtraction from wrapping: _cameraCh 3 gives
                // channel 2, while both 0 and 1 give channel 0 instead of 0 - 1 wrapping to
                // 4294967295.
                uint channel = 0;
                if (_cameraCh > 0)
                {
                    channel = _cameraCh - 1;
                }
                // A non-zero return leaves _status unchanged, so a failed start does not mark the
                // control as live.
                ret = base.StartLive(channel);
                if (ret == 0)
                {
                    _status = VideoActiveXStatus.Live;
                }
            }
            return ret;
        }

        /// <summary>再生停止</summary>
        public void StopPlay()
        {
            // svOpen opens a closed server, so calling this on a closed control first attempts a
            // connection; if that fails, nothing else happens.
            if (svOpen())
            {
                // Command 0 with speed 0 is what this method sends to stop, and _status becomes
                // Stop whatever the base call returned.
                base.PlayControl(0, 0);
                _status = VideoActiveXStatus.Stop;
            }
        }

        /// <summary>ライブ表示停止</summary>
        public void StopLive()
        {
            // As with StopPlay, a closed server is opened first; if opening fails, neither the
            // player nor _status is touched.
            if (svOpen())
            {
                base.StopLive();
                _status = VideoActiveXStatus.Stop;
            }
        }

        /// <summary>日時指定再生</summary>
        /// <param name="start">再生開始日時</param>
        /// <returns>0：成功、-1：サーバー未オープン</returns>
        public int Play(string start)
        {
            int ret = -1;
            if (svOpen())
            {
                uint channel = 0;
                if (_cameraCh > 0)
                {
                    channel = _cameraCh - 1;
                }
                // start is passed to the player unchanged, with the same channel derivation as
                // StartLive.
                ret = base.Play(channel, start);
                if (ret == 0)
                {
                    _status = VideoActiveXStatus.Play;
                }
            }
            return ret;
        }

        /// <summary>再生操作</summary>
        /// <returns>-1：サーバー未オープン</returns>
        public int PlayControl(int CommandB, int speed)
        {
            int ret = -1;
            if (svOpen())
            {
                // Returns the base result unmodified, and unlike Play it never changes _status.
                ret = base.PlayControl(CommandB, speed);
            }
            return ret;
        }

        /// <summary>バッファクリア</summary>
        public void ClearBuffer()
        {
        }

        #endregion

        #region レンズ情報ビューインターフェイス実装

        /// <summary>
        /// レンズ情報ビューの表示フレームを変更します。
        /// </summary>
        /// <param name="lpctFrameDate">照合基準時刻</param>
        /// <param name="lFrameNo">フレーム番号</param>
        /// <returns>常に0</returns>
        public int ShowImage(string lpctFrameDate, int lFrameNo)
        {
            //C/S版EV－カメラ操作ビューの実装がないため実装しない
            return 0;
        }
        #endregion

        #region 静止画取得

        /// <summary>フレーム取得開始</summary>
        public int StartGetFrame(string lpctFrameDate, int lFrameNo)
        {
            // Returns 0 without requesting any frame.
            return 0;
        }

        /// <summary>表示中の画像を取得する</summary>
        /// <param name="bstrFrameDate">フレーム日時(ローカル時刻)</param>
        /// <param name="lTimeMode">タイムゾーンフラグ</param>
        /// <returns>画像。取得できない場合はnull</returns>
        public Image GetImageData(out string bstrFrameDate, out int lTimeMode)
        {
            bstrFrameDate = "";
            lTimeMode = 0;
            // Without a snapshot the method returns null with an empty date and lTimeMode 0.
            Image image = null;
            Bitmap snapShot = base.SnapShot();
            if (snapShot != null)
            {
                // The snapshot is copied into a new Bitmap before the original is disposed, so the
                // returned image stays usable and belongs to the caller.
                image = new Bitmap(snapShot);
                snapShot.Dispose();
                string frameTime = base.FrameTime;
                if (!string.IsNullOrEmpty(frameTime))
                {
                    // The character at index 19 is replaced by a period so that DateTime.Parse
                    // reads the trailing digits as fractional seconds. A string shorter than 20
                    // characters makes Substring throw, and text that Parse rejects throws
                    // FormatException.
                    frameTime = frameTime.Substring(0, 19) + "." + frameTime.Substring(20);
                    DateTime utcFrameDate = DateTime.Parse(frameTime);
                    TimeZoneInfo localZone = TimeZoneInfo.Local;
                    // The parsed value is treated as UTC and converted to the machine's local
                    // zone, including any daylight-saving offset that zone applies.
                    DateTime localFrameDate = TimeZoneInfo.ConvertTimeFromUtc(utcFrameDate, localZone);
                    bstrFrameDate = localFrameDate.ToString("yyyy/MM/dd HH:mm:ss:fff");
                }
                else
                {
                    bstrFrameDate = "";
                }
                lTimeMode = 0;
            }
            return image;
        }

        #endregion

        #region 表示設定

        /// <summary>エリアレイアウト</summary>
        public AreaLayoutType LayoutType
        {
            get;
            set;
        }

        /// <summary>サイズ比率</summary>
        public SizeRateType RateType
        {
            get;
            set;
        }

        /// <summary>エリア区切り</summary>
        public AreaQuoridorType QuoridorType
        {
            get;
            set;
        }

        /// <summary>歪み補正有無</summary>
        public bool DistortionCorrectionEnable
        {
            get;
            set;
        }

        /// <summary>電子ズーム表示</summary>
        public int EleZoomView(int sx, int sy, int width, int height)
        {
            // Forwards to the base player and returns its result unchanged.
            return base.EleZoomView(sx, sy, width, height);
        }

        /// <summary>タイトル削除</summary>
        public int DeleteTitle(int id)
        {
            // Returns 0 for any id; no title is removed.
            return 0;
        }

        /// <summary>タイトル設定</summary>
        public int SetTitle(int id, string text, int x, int y, int align, string font, int size, int foreColor, int borderColor, int style)
        {
            // Returns 0 and keeps none of the title settings.
            return 0;
        }

        /// <summary>映像表示部の横</summary>
        public int ViewWidth
        {
            get
            {
                return _viewWidth;
            }
            set
            {
                _viewWidth = value;
            }
        }

        /// <summary>映像表示部の高さ</summary>
        public int ViewHeight
        {
            get
            {
                return _viewHeight;
            }
            set
            {
                _viewHeight = value;
            }
        }

        /// <summary>ストリーム種別の表示／非表示設定</summary>
        public int ShowStreamStatus
        {
            get
            {
                return _showStreamStatus;
            }
            set
            {
                _showStreamStatus = value;
            }
        }

        #endregion

        #region 接続設定

        /// <summary>アクセス種別</summary>
        public int AccessType
        {
            get
            {
                return _accessType;
            }
            set
            {
                _accessType = value;
            }
        }

        /// <summary>プロクシ名</summary>
        public string ProxyName
        {
            get
            {
                return _proxyName;
            }
            set
            {
                _proxyName = value;
            }
        }

        /// <summary>プロクシポート</summary>
        public int ProxyPort
        {
            get
            {
                return _proxyPort;
            }
            set
            {
                _proxyPort = value;
            }
        }

        /// <summary>JPG/HTTP接続先URL</summary>
        /// <remarks>「http://IPアドレス/cgi-bin/camera.cgi?UID=保守用ID&amp;POS=チャネル番号」の形式</remarks>
        public string HttpURL
        {
            get
            {
                // A zero _uid or _cameraCh is written as an empty UID or POS value, which the
                // setter maps back to 0, so getter and setter round-trip. For example, _uid 12 and
                // _cameraCh 3 give UID=12&POS=3 after the camera.cgi path.
                string uid;
                if (_uid == 0)
                {
                    uid = "";
                }
                else
                {
                    uid = _uid.ToString();
                }
                string pos;
                if (_cameraCh == 0)
                {
                    pos = "";
                }
                else
                {
                    pos = _cameraCh.ToString();
                }
                return "http://" + base.IPAddr + "/cgi-bin/camera.cgi?UID=" + uid + "&POS=" + pos;
            }
            set
            {
                string url = value;
                string uid, pos;
                int start = 0;
                int end = 0;
                start = url.IndexOf("http://") + 7;
                end = url.IndexOf("/cgi-bin/camera.cgi?");
                base.IPAddr = url.Substring(start, end - start);
                start = url.IndexOf("UID=") + 4;
                // When no & follows, IndexOf returns -1 and the value runs to the end of the
                // string. UID and POS can therefore come in either order, as long as both keys are
                // present.
                end = url.IndexOf("&", start);
                if (end > 0)
                {
                    uid = url.Substring(start, end - start);
                }
                else
                {
                    uid = url.Substring(start);
                }
                start = url.IndexOf("POS=") + 4;
                end = url.IndexOf("&", start);
                if (end > 0)
                {
                    pos = url.Substring(start, end - start);
                }
                else
                {
                    pos = url.Substring(start);
                }
                if (uid == "")
                {
                    _uid = 0;
                }
                else
                {
                    // uint.Parse throws FormatException for non-numeric text and OverflowException
                    // for negative or oversized numbers. A failure on UID leaves IPAddr updated
                    // but both numbers unchanged, and a failure on POS leaves _uid updated as
                    // well.
                    _uid = uint.Parse(uid);
                }
                if (pos == "")
                {
                    _cameraCh = 0;
                }
                else
                {
                    _cameraCh = uint.Parse(pos);
                }
            }
        }

        /// <summary>アクセス先のサーバーのHTTPポート</summary>
        public int HttpPort
        {
            get
            {
                return base.Port;
            }
            set
            {
                // The int is cast to ushort, so in the default unchecked context values outside 0
                // to 65535 wrap: 65536 becomes 0 and 65537 becomes 1.
                base.Port = (ushort)value;
            }
        }

        /// <summary>視聴モード</summary>
        public int ShowMode
        {
            get
            {
                return _showMode;
            }
            set
            {
                _showMode = value;
            }
        }

        /// <summary>フレーム番号</summary>
        public int FrameNo
        {
            get
            {
                return _frameNo;
            }
            set
            {
                _frameNo = value;
            }
        }

        /// <summary>次頁表示開始フレームのタイムゾーン</summary>
        public int NextFrameTimeZone
        {
            get
            {
                return _nextFrameTimeZone;
            }
            set
            {
                _nextFrameTimeZone = value;
            }
        }

        /// <summary>次頁表示開始フレーム位置（記録時刻）</summary>
        public string NextFrameDate
        {
            get
            {
                return _nextFrameDate;
            }
            set
            {
                _nextFrameDate = value;
            }
        }

        /// <summary>次頁表示開始フレーム位置（フレーム番号）</summary>
        public int NextFrameNo
        {
            get
            {
                return _nextFrameNo;
            }
            set
            {
                _nextFrameNo = value;
            }
        }

        /// <summary>SXF記録番号</summary>
        public string RecordNo
        {
            get
            {
                return _recordNo;
            }
            set
            {
                _recordNo = value;
            }
        }

        /// <summary>カメラチャネル番号</summary>
        public uint CameraCh
        {
            get
            {
                // Read-only; the HttpURL setter is the only place that changes _cameraCh.
                return _cameraCh;
            }
        }

        #endregion

        #region イベント

        // 日付指定再生及びSXF再生に失敗したことを通知するイベント
        public event EventHandler BlackImage;

        /// <summary>
        /// Reports an exception asynchronously through ThrowException and then raises BlackImage
        /// with this control as sender.
        /// </summary>
        private void BlackImageEvent()
        {
            ThrowException.BeginInvoke(new Exception("呼ばれるはずのないBlackImageEvent関数が呼ばれました。"), null, null);
            BlackImage(this, new EventArgs());
        }


        #endregion

    }
}
