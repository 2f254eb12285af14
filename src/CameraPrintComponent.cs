/*
 * Captures the frame currently shown by a video ActiveX control and pairs it with a timestamp for
 * printing. Each of the four public methods logs and then forwards to one shared routine with its
 * own image type. That routine casts the control host to the web-media ActiveX, calls the matching
 * capture method and wraps the image. If the frame comes with a date, the date is read as UTC,
 * moved forward an hour in daylight-saving mode and converted with a zero time-zone offset;
 * otherwise the current time is used.
 */
using System;
using System.Drawing;

using  Lorvolin.Bus.Asx.FW.Equipments;
using  Lorvolin.Bus.Asx.FW.DateLib;
using FW = Lorvolin.Bus.Asx.FW;
using FWEquipments = Lorvolin.Bus.Asx.FW.Equipments;
namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public class CameraPrintComponent : IPrint
	{
		#region 列挙体
		/// <summary>
		/// Selects which capture call GetImageCommon makes on the ActiveX control; only
		/// FishEyeDecodeImage makes use of the size argument.
		/// </summary>
		private enum GetImageType
		{
			Image,
			DecodeImage,
			FishEyeDecodeImage,
			VisibilityEnhancementDecodeImage
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="equipment"></param>
		public CameraPrintComponent(FWEquipments.IEquipment equipment)
		{
			if (equipment == null)
			{
				throw new ArgumentNullException("equipment");
			}
		}
		#endregion

		#region publicメソッド
		/// <summary>
		/// 現状日時・表示画像取得
		/// </summary>
		/// <param name="activeX">AxWebMedia</param>
		/// <param name="playState">playState</param>
		/// <returns>現状日時・表示画像</returns>
		public VideoImage GetImageData(FWEquipments.IVideoActiveX activeX, int playState)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetImageData()");

			return this.GetImageCommon(activeX, GetImageType.Image, 0);
		}
		
		/// <summary>
		/// アバンデコード付き画像データを取得
		/// </summary>
		/// <param name="activeX">AxWebMedia</param>
		/// <param name="playState">playState</param>
		/// <returns>アバンデコード付き画像データ</returns>
		public VideoImage GetDecodeImageData(FWEquipments.IVideoActiveX activeX, int playState)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetDecodeImageData()");

			return this.GetImageCommon(activeX, GetImageType.DecodeImage, 0);
		}
		
		/// <summary>
		/// 魚眼アバンデコード付き画像データを取得
		/// </summary>
		/// <param name="activeX">AxWebMedia</param>
		/// <param name="size">取得する画像一辺のサイズ</param>
		/// <param name="playState">playState</param>
		/// <returns>魚眼アバンデコード付き画像データ</returns>
		public VideoImage GetFishEyeDecodeImageData(FWEquipments.IVideoActiveX activeX, int size, int playState)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetFishEyeDecodeImageData()");

			// The single size value is later passed as both width and height, so the fisheye image
			// is square.
			return this.GetImageCommon(activeX, GetImageType.FishEyeDecodeImage, size);
		}

		/// <summary>
		/// 見やすさ重視アバンデコード付き画像データを取得
		/// </summary>
		/// <param name="activeX">AxWebMedia</param>
		/// <param name="playState">playState</param>
		/// <returns>アバンデコード付き画像データ</returns>
		public VideoImage GetVisibilityEnhancementDecodeImageData(FWEquipments.IVideoActiveX activeX, int playState)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetVisibilityEnhancementDecodeImageData()");

			return this.GetImageCommon(activeX, GetImageType.VisibilityEnhancementDecodeImage, 0);
		}

		#endregion

		#region privateメソッド
		/// <summary>
		/// 画像データを取得（共通）
		/// </summary>
		/// <param name="activeX">AxWebMedia</param>
		/// <param name="type">GetImageType</param>
		/// <param name="size">画像サイズ</param>
		/// <returns>画像データ</returns>
		private VideoImage GetImageCommon(FWEquipments.IVideoActiveX activeX, GetImageType type, int size)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetImageCommon()");

			if (activeX == null)
			{
				throw new ArgumentNullException("activeX");
			}
			// The cast throws InvalidCastException if the control's host is not an AxWebMedia.
			AxWEBMEDIALib.AxWebMedia axWebMedia = (AxWEBMEDIALib.AxWebMedia)activeX.AxHost;

			// Both values need to be initialised because the visibility-enhancement capture takes
			// them by ref. They stay at these defaults if a capture call leaves them unset.
			string frameDate = string.Empty;
			int frameLocalTime = 0;
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetImageCommon() ActiveX GetImage Start");
			Image image = null;
			switch (type)
			{
				case GetImageType.Image:
					image = axWebMedia.GetImageData(out frameDate, out frameLocalTime);
					break;
				case GetImageType.DecodeImage:
					image = axWebMedia.GetDecodeImageData(out frameDate, out frameLocalTime);
					break;
				case GetImageType.FishEyeDecodeImage:
					// The same size is passed as width and height; for example, a size of 480 asks
					// for a 480 by 480 image.
					image = axWebMedia.GetFishEyeDecodeImageData(out frameDate, out frameLocalTime, size, size);
					break;
				case GetImageType.VisibilityEnhancementDecodeImage:
					image = axWebMedia.GetDecodeImageData2(ref frameDate, ref frameLocalTime);
					break;
				default:
					image = null;
					break;
			}
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.GetImageCommon() ActiveX GetImage End");

			//画像が無い場合はnull
			if (image == null)
			{
				// A missing frame gives null instead of an empty VideoImage, so callers must check
				// for null.
				return null;
			}

			//画像データ作成
			VideoImage videoImage = new VideoImage();
			videoImage.Image = image;

			//日付が取れない場合は現状の日時を設定（カメラがPCと時刻合わせしていない場合を考慮）
			if (!string.IsNullOrEmpty(frameDate))
			{
				// frameLocalTime is passed as the time-mode flag, and the time-zone offset is
				// fixed at 0.
				videoImage.PrintDateTime = CameraPrintComponent.ChangeAsDateTime(0, frameDate, frameLocalTime);
			}
			else
			{
				videoImage.PrintDateTime = AsDateTime.FromNow();
			}

			return videoImage;
		}
		/// <summary>
		/// String(UTC)をAsDateTime形式(端末時刻)に変換
		/// </summary>
		/// <param name="timeZone"></param>
		/// <param name="frameDate"></param>
		/// <param name="timeMode"></param>
		/// <returns>AsDateTime(端末時刻に変換済み)</returns>
		private static AsDateTime ChangeAsDateTime(int timeZone, string frameDate, int timeMode)
		{
			FW.APLogLib.APLog.Print(FW.APLogLib.APLog.LogFunction.Common, FW.APLogLib.APLog.LogLevel.Normal, "CameraPrintComponent.ChangeAsDateTime()");

			// Stays null when frameDate is empty; GetImageCommon calls this method only with a
			// non-empty date.
			AsDateTime asDT = null;
			if (!string.IsNullOrEmpty(frameDate))
			{
				//DateTime(UTCなのでKindはUTCになっている)
				DateTime dtime = AsDateTime.GetDateTimeFromString(frameDate, true);
				// Example: a frame date of 10:00 UTC with timeMode 1 becomes 11:00 and is passed
				// with the DST flag set. Any other timeMode keeps 10:00 and leaves the flag clear.
				bool DSTflg = false;
				//タイムラグモードが夏時間なら
				if (timeMode == 1)
				{
					//Kindは端末時刻
					dtime = dtime.AddHours(1);
					DSTflg = true;
				}
				asDT = AsDateTime.FromLocalTime(dtime, timeZone, DSTflg);
			}
			return asDT;
		}
		#endregion
	}
}
