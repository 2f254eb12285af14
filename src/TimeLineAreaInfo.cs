/*
 * Holds plain data for a timeline view. TimeLineAreaInfo carries one camera's connection and
 * display details, and TimLineProgress ties such an entry to an area number, start and end times
 * and a completion flag. Neither class validates or computes anything: each property stores what
 * is assigned, so values stay at zero, null, false or DateTime.MinValue until they are set.
 */
using System;
using System.Windows.Media;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// 蝪∪圈???質??
    /// </summary>
    public class TimeLineAreaInfo
    {

        #region private 遖?

        private int _ftpPort;
        private int _cameraID;
        private string _cameraName;
        private string _ipAddress;
        private int _ch;
        /// <summary>
        /// Brush comes from System.Windows.Media, so using this class needs the WPF assemblies. A
        /// Brush that is not frozen can only be used on the thread that created it.
        /// </summary>
        private Brush _icon;
        private bool _timeLineFlg;

        /// <summary>
        /// FTP??膱o??
        /// </summary>
        public int FtpPort
        {
            get { return _ftpPort; }
            set { _ftpPort = value; }
        }
        /// <summary>
        /// ?霅瑁????ID
        /// </summary>
        public int CameraID
        {
            get { return _cameraID; }
            set { _cameraID = value; }
        }

        /// <summary>
        /// 蝣澆?憿柴€璅?
        /// </summary>
        public string CameraName
        {
            get { return _cameraName; }
            set { _cameraName = value; }
        }

        /// <summary>
        /// IP撘?
        /// </summary>
        public string IPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }

        /// <summary>
        /// 隤脫?
        /// </summary>
        public int Ch
        {
            // Ch accepts any int, including zero or negative values, since the setter stores the
            // value without checks.
            get { return _ch; }
            set { _ch = value; }
        }

        /// <summary>
        /// ??銵冽?
        /// </summary>
        public Brush Icon
        {
            get { return _icon; }
            set { _icon = value; }
        }

        /// <summary>
        /// ?????曉?鞎//?
        /// </summary>
        public bool TimeLineFlg
        {
            get { return _timeLineFlg; }
            set { _timeLineFlg = value; }
        }
        
        #endregion
    }
        
    /// <summary>
    /// 蝪∠???
    /// </summary>
    public class TimLineProgress
    {
        /// <summary>
        /// ?啣?
        /// </summary>
        public int areaNo
        {
            // areaNo is a lowercase auto-property, so code or bindings that refer to it must use
            // this exact casing.
            get;
            set;
        }

        /// <summary>
        /// 憪?
        /// </summary>
        public TimeLineAreaInfo Info
        {
            // Info holds a reference to a TimeLineAreaInfo, so changes made through one progress
            // entry are visible through any other entry sharing the same object.
            get;
            set;
        }

        /// <summary>
        /// ?楛牧??
        /// </summary>
        public DateTime Start
        {
            // Start and End are not checked against each other, so an End earlier than Start is
            // stored as given.
            get;
            set;
        }

        /// <summary>
        /// ?楛牧?蝯崆噢???
        /// </summary>
        public DateTime End
        {
            get;
            set;
        }

        /// <summary>
        /// ?鋡急宏???
        /// </summary>
        public bool Complete
        {
            get;
            set;
        }
    }
}
