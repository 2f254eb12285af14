/*
 * Reads the "MaxStreamCount" info entry of an equipment type through the EquipmentManager
 * singleton and parses it as an integer. An unknown type or a missing entry gives 1. One lazily
 * created instance serves every caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラ設定 (機器種別の情報 "MaxStreamCount")
    /// </summary>
    public class CameraSettingManager
    {
        private static readonly Lazy<CameraSettingManager> _instance = new Lazy<CameraSettingManager>(() => new CameraSettingManager());

        private CameraSettingManager()
        {
        }

        /// <summary>インスタンス</summary>
        public static CameraSettingManager Instance
        {
            get { return _instance.Value; }
        }

        /// <summary>
        /// 最大同時配信数 (設定が無ければ 1)
        /// </summary>
        /// <param name="catalogName">カタログ名</param>
        /// <param name="version">バージョン (null はバージョンを問わない設定)</param>
        public int GetMaxStreamCount(string catalogName, string version)
        {
            APLog.Print("Equipments", APLog.LogLevel.Trace, "CameraSettingManager.GetMaxStreamCount() " + catalogName);
            try
            {
                string value;
                // Any KeyNotFoundException thrown in this block falls through to the default of 1.
                if (EquipmentManager.Instance.GetEquipmentType(catalogName, version).TryGetInfo("MaxStreamCount", out value))
                {
                    // Parsed with invariant culture, so "16" gives 16. A non-numeric entry throws
                    // FormatException, which is not caught here and reaches the caller.
                    return int.Parse(value, CultureInfo.InvariantCulture);
                }
            }
            catch (KeyNotFoundException)
            {
            }
            return 1;
        }
    }
}
