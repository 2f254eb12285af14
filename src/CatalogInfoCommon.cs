/*
 * Provides static, read-only lookups of a camera model's catalog settings, identified by catalog
 * name and version, through EquipmentManager.Instance.GetEquipmentType. The Default getters read
 * one fixed key and convert it with the matching CatalogInfoHelper converter. The list getters
 * probe numbered keys such as "FrameRate1", "FrameRate2" and so on, and stop at the first missing
 * key or at a fixed cap. Every method throws ArgumentNullException for a null catalogName before
 * it checks version. The class has no state and cannot be instantiated.
 */
using System;
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.CgiLib;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// CatalogInfoのCommon操作クラス
    /// </summary>
    public sealed class CatalogInfoCommon
    {
        #region CatalogInformation:受渡し用情報取得最大数

        /// <summary>
        /// These caps limit how many numbered keys a list getter probes. Keys numbered above 100
        /// are never read, even if they exist.
        /// </summary>
        const int MaxCompressType = 100;
        const int MaxResolutionType = 100;
        const int MaxFrameRate = 100;

        /// <summary>
        /// This shared cap is used by GetStreamTypes and GetInternetModeTypes.
        /// </summary>
        const int MaxNumberCommon = 100;
        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor
        /// </summary>
        private CatalogInfoCommon() { }
        #endregion

        #region Methods

        #region CommonAccessor
        /// <summary>
        /// カメラ制御機器のデフォルトの首振りの取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>パン・チルト情報。</returns>
        public static PanTiltType GetDefaultPanTiltType(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultPanTiltType()");
            // When both arguments are null, the exception names catalogName, because that check
            // comes first.
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads the single key "DefaultPanTiltType" and converts its text with ToPanTiltType.
            // Unlike the list getters, this path does not use TryGetInfo.
            return CatalogInfoHelper.ToPanTiltType(
                EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultPanTiltType"));
        }

        /// <summary>
        /// カメラ制御機器のカメラのすべての圧縮形式の取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>圧縮形式のリスト。</returns>
        public static Collection<CompressType> GetCompressTypes(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetCompressTypes()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Keys are tried in order, starting at 1. The first missing number ends the loop, so
            // if CompressType1, CompressType2 and CompressType4 exist, the result holds only the
            // first two.
            Collection<CompressType> retItem = new Collection<CompressType>();
            EquipmentType mEquipment = EquipmentManager.Instance.GetEquipmentType(
                catalogName, version);
            // If no CompressType keys exist, the loop stops at i = 0 and an empty collection is
            // returned rather than null.
            for (int i = 0; i < MaxCompressType; ++i)
            {
                // i + 1 makes the key numbers start at 1: i = 0 reads "CompressType1" and i = 99
                // reads "CompressType100".
                string settings = "CompressType" + (i + 1).ToString();
                string valueString;
                if (!mEquipment.TryGetInfo(settings, out valueString))
                {
                    break;
                }
                // Items are added in key-number order, so index 0 of the collection holds
                // CompressType1.
                retItem.Add(CatalogInfoHelper.ToCompressType(valueString));
            }

            return retItem;
        }

        /// <summary>
        /// カメラ制御機器のカメラのデフォルトの圧縮形式の取得
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>圧縮形式情報を</returns>
        public static CompressType GetDefaultCompressType(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultCompressType()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads "DefaultCompressType" with GetInfo. This key is separate from the numbered
            // list and is not checked against it.
            return CatalogInfoHelper.ToCompressType(
                EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultCompressType"));
        }

        /// <summary>
        /// カメラ制御機器のカメラのすべての解像度の設定値の取得
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>解像度のリスト</returns>
        public static Collection<ResolutionType> GetResolutionTypes(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetResolutionTypes()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Uses the same numbered probing as the compression list, with keys "ResolutionType1",
            // "ResolutionType2" and so on, up to MaxResolutionType.
            Collection<ResolutionType> retItem = new Collection<ResolutionType>();
            EquipmentType mEquipment = EquipmentManager.Instance.GetEquipmentType(
                catalogName, version);

            for (int i = 0; i < MaxResolutionType; ++i)
            {
                string settings = "ResolutionType" + (i + 1).ToString();
                string valueString;
                // A missing key is the only stop condition besides the cap. A key that is present
                // is always converted, whatever its value.
                if (!mEquipment.TryGetInfo(settings, out valueString))
                {
                    break;
                }
                retItem.Add(CatalogInfoHelper.ToResolutionType(valueString));
            }

            return retItem;
        }

        /// <summary>
        /// カメラ制御機器のカメラのデフォルトの解像度の設定値の取得
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>解像度情報</returns>
        public static ResolutionType GetDefaultResolutionType(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultResolutionType()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads "DefaultResolutionType" and converts it with ToResolutionType, the same
            // converter the resolution list uses.
            return CatalogInfoHelper.ToResolutionType(
                EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultResolutionType")
            );
        }

        /// <summary>
        /// カメラ制御機器のカメラのすべてのフレームレートの取得
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>フレームレートのリスト</returns>
        public static Collection<float> GetFrameRates(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetFrameRates()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Each numbered FrameRate value is converted with ToFrameRate into a float, in key
            // order.
            Collection<float> retItem = new Collection<float>();
            EquipmentType mEquipment = EquipmentManager.Instance.GetEquipmentType(
                catalogName, version);
            // Stops at the first missing "FrameRate<n>" key, or after 100 keys.
            for (int i = 0; i < MaxFrameRate; ++i)
            {
                string settings = "FrameRate" + (i + 1).ToString();
                string valueString;
                if (!mEquipment.TryGetInfo(settings, out valueString))
                {
                    break;
                }
                retItem.Add(CatalogInfoHelper.ToFrameRate(valueString));
            }

            return retItem;
        }

        /// <summary>
        /// カメラ制御機器のカメラのデフォルトのフレームレートの取得
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>フレームレート情報</returns>
        public static float GetDefaultFrameRate(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultFrameRate()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads "DefaultFrameRate" and converts it with the same ToFrameRate call used for
            // each list entry.
            return CatalogInfoHelper.ToFrameRate(
                    EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultFrameRate")
            );
        }

        /// <summary>
        /// カメラ制御機器のカメラのすべてのストリームモードのモードの取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>ストリームモードのリスト</returns>
        public static Collection<StreamType> GetStreamTypes(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetStreamTypes()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Stream types are probed as "StreamType1", "StreamType2" and so on. The cap comes
            // from MaxNumberCommon, not from a dedicated constant.
            Collection<StreamType> retItem = new Collection<StreamType>();
            EquipmentType mEquipment = EquipmentManager.Instance.GetEquipmentType(
                catalogName, version);
            for (int i = 0; i < MaxNumberCommon; ++i)
            {
                string settings = "StreamType" + (i + 1).ToString();
                string valueString;
                if (!mEquipment.TryGetInfo(settings, out valueString))
                {
                    break;
                }
                // Each present key is converted with ToStreamType and appended in key order.
                retItem.Add(CatalogInfoHelper.ToStreamType(valueString));
            }

            return retItem;
        }

        /// <summary>
        /// カメラ制御機器のカメラのデフォルトのストリームモードの取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>ストリームモード情報を</returns>
        public static StreamType GetDefaultStreamType(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultStreamMode()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads the key "DefaultStreamType". Only the trace message uses the wording
            // "StreamMode".
            return CatalogInfoHelper.ToStreamType(
                EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultStreamType"));
        }

        /// <summary>
        /// カメラ制御機器のカメラのすべてのInternetModeのモードの取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>InternetModeのリスト。</returns>
        public static Collection<InternetModeType> GetInternetModeTypes(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetInternetModeTypes()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Internet modes are probed as "InternetModeType1" onward, with the shared cap of 100
            // and the same rule of stopping at the first gap.
            Collection<InternetModeType> retItem = new Collection<InternetModeType>();
            EquipmentType mEquipment = EquipmentManager.Instance.GetEquipmentType(
                catalogName, version);
            for (int i = 0; i < MaxNumberCommon; ++i)
            {
                string settings = "InternetModeType" + (i + 1).ToString();
                string valueString;
                if (!mEquipment.TryGetInfo(settings, out valueString))
                {
                    break;
                }
                // Each value is converted with ToInternetModeType. If no numbered keys exist, an
                // empty collection is returned.
                retItem.Add(CatalogInfoHelper.ToInternetModeType(valueString));
            }

            return retItem;

        }

        /// <summary>
        /// カメラ制御機器のカメラのデフォルトのInternetModeのモードの取得。
        /// </summary>
        /// <param name="catalogName">カメラカタログ名</param>
        /// <param name="version">versionの取得。</param>
        /// <returns>InternetMode情報を返します。</returns>
        public static InternetModeType GetDefaultInternetModeType(
            string catalogName, string version)
        {
            APLog.Print("TRACE", APLog.LogLevel.Trace, "CatalogInfoComponent.GetDefaultInternetModeType()");
            if (catalogName == null)
            {
                throw new ArgumentNullException("catalogName");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // Reads "DefaultInternetModeType" and converts it with ToInternetModeType.
            return CatalogInfoHelper.ToInternetModeType(
                EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("DefaultInternetModeType"));
        }
        #endregion

        #endregion
    }
}
