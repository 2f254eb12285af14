/*
 * Holds the results of a disk health and recording query. A manager object carries a key code, a
 * key code error flag, a camera CSID, S.M.A.R.T. item lists grouped under integer keys, per-disk
 * recording data and an overall result. The item and recording types are set only through their
 * constructors and expose read-only properties. All of the manager's properties can be read and
 * replaced. No parsing or validation happens here, so whoever fills the manager decides what the
 * values mean.
 */
using Lorvolin.Bus.Asx.FW.APLogLib;
using System;
using System.Collections.Generic;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
	public class HDDSmartInfoCgiManager
	{
		/// <summary>
		/// Key code and CSID start as empty strings, not null.
		/// </summary>
		private string _keyCode = string.Empty;
		private bool _isKeyCode = false;
		private string _csid = string.Empty;
		/// <summary>
		/// Both collections stay null until assigned, so readers must check for null before using
		/// them.
		/// </summary>
		private Dictionary<int, List<HDDSmartInfoCGIData>> _hddSmartInfoCgiDataDic = null;
		private List<HDDRecordingInfoData> _hddRecordingInfoDataList = null;
		/// <summary>
		/// Result defaults to ConnectionError, so a manager that is never updated reports a
		/// connection error.
		/// </summary>
		private HDDSmartResult _result = HDDSmartResult.ConnectionError;

		/// <summary>
		/// キーコード
		/// </summary>
		public string KeyCode
		{
			get { return _keyCode; }
			set { _keyCode = value; }
		}

		/// <summary>
		/// キーコード取得エラー
		/// </summary>
		public bool IsKeyCode
		{
			// Defaults to false until a caller sets it.
			get { return _isKeyCode; }
			set { _isKeyCode = value; }
		}

		/// <summary>
		/// カメラCSID
		/// </summary>
		public string CSID
		{
			set { _csid = value; }
			get { return _csid; }
		}

		/// <summary>
		/// S.M.A.R.T.情報リスト
		/// </summary>
		public Dictionary<int, List<HDDSmartInfoCGIData>> HddSmartInfoCgiDataDic
		{
			get { return _hddSmartInfoCgiDataDic; }
			set { _hddSmartInfoCgiDataDic = value; }
		}

		/// <summary>
		/// 記録情報リスト
		/// </summary>
		public List<HDDRecordingInfoData> HddRecordingInfoDataList
		{
			get { return _hddRecordingInfoDataList; }
			set { _hddRecordingInfoDataList = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public HDDSmartInfoCgiManager()
		{
		}

		/// <summary>
		/// 結果
		/// </summary>
		public HDDSmartResult Result
		{
			set { _result = value; }
			get { return _result; }
		}
	}

	/// <summary>
	/// One S.M.A.R.T. item held as three strings. The values are stored exactly as passed, and
	/// there is no way to change them afterwards.
	/// </summary>
	public class HDDSmartInfoCGIData
	{
		/// <summary>
		/// アイテム名
		/// </summary> 
		private string _itemName;
		public string ItemName
		{
			get { return this._itemName; }
		}
		/// <summary>
		/// ID
		/// </summary> 
		private string _id;
		public string ID
		{
			get { return this._id; }
		}
		/// <summary>
		/// アイテム値
		/// </summary> 
		private string _itemValue;
		public string ItemValue
		{
			get { return this._itemValue; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="itemName">アイテム名</param>
		/// <param name="id">ID</param>
		/// <param name="itemValue">アイテム値</param>         
		public HDDSmartInfoCGIData(string itemName, string id, string itemValue)
		{
			this._itemName = itemName;
			this._id = id;
			this._itemValue = itemValue;
		}
	}

	/// <summary>
	/// Capacity and date values for one disk. The only constructor overwrites every field
	/// initializer, so each value comes from its arguments and cannot change afterwards.
	/// </summary>
	public class HDDRecordingInfoData
	{
		private string _diskName = string.Empty;

		/// <summary>
		/// ディスク名
		/// </summary>
		public string DiskName
		{
			get { return this._diskName; }
		}

		/// <summary>
		/// Sizes are plain ints with no unit conversion or range check here, and the remaining
		/// capacity is not compared with the total.
		/// </summary>
		private int _diskSize = 0;

		/// <summary>
		/// 総容量
		/// </summary>
		public int DiskSize
		{
			get { return this._diskSize; }
		}

		private int _remainingCapacity = 0;

		/// <summary>
		/// 残容量
		/// </summary>
		public int RemainingCapacity
		{
			get { return this._remainingCapacity; }
		}

		private DateTime _recordingStartTime = DateTime.MinValue;

		/// <summary>
		/// 記録開始日時
		/// </summary>
		public DateTime RecordingStartTime
		{
			get { return this._recordingStartTime; }
		}

		private DateTime _recordingEndTime = DateTime.MinValue;

		/// <summary>
		/// 記録終了日時
		/// </summary>
		public DateTime RecordingEndTime
		{
			get { return this._recordingEndTime; }
		}

		private DateTime _actualRecordingStartTime = DateTime.MinValue;

		/// <summary>
		/// 実録開始日時
		/// </summary>
		public DateTime ActualRecordingStartTime
		{
			get { return this._actualRecordingStartTime; }
		}

		private DateTime _actualRecordingEndTime = DateTime.MinValue;

		/// <summary>
		/// 実録終了日時
		/// </summary>
		public DateTime ActualRecordingEndTime
		{
			get { return this._actualRecordingEndTime; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="diskName">ディスク名</param>
		/// <param name="diskSize">総容量</param>
		/// <param name="remainingCapacity">残容量</param>
		/// <param name="recordingStartTime">記録開始日時</param>
		/// <param name="recordingEndTime">記録終了日時</param>
		/// <param name="actualRecordingStartTime">実録開始日時</param>
		/// <param name="actualRecordingEndTime">実録終了日時</param>
		public HDDRecordingInfoData(
			string diskName,
			int diskSize,
			int remainingCapacity,
			DateTime recordingStartTime,
			DateTime recordingEndTime,
			DateTime actualRecordingStartTime,
			DateTime actualRecordingEndTime
			)
		{
			this._diskName = diskName;
			this._diskSize = diskSize;
			this._remainingCapacity = remainingCapacity;
			this._recordingStartTime = recordingStartTime;
			this._recordingEndTime = recordingEndTime;
			this._actualRecordingStartTime = actualRecordingStartTime;
			this._actualRecordingEndTime = actualRecordingEndTime;
		}
	}
}
