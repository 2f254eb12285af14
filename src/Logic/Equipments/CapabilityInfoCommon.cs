/*
 * Reads camera capability entries from an equipment type's info: the numbered stream types, the
 * privacy-mode number and the next-generation flag. Each public method resolves the type through
 * FindType, which turns a KeyNotFoundException into null. An unknown catalog name therefore yields
 * an empty collection, 0 or false instead of an exception. Stream type strings are converted
 * through CatalogInfoHelper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorvolin.Bus.Asx.FW.APLogLib;
using Lorvolin.Bus.Asx.FW.Equipments;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// カメラ制御能力情報 (機器種別の情報 "CapabilityStreamType1.." と "CapabilityPrivacyMode")
    /// </summary>
    public static class CapabilityInfoCommon
    {
        /// <summary>最大ストリーム数</summary>
        private const int MaxStreamTypes = 100;

        /// <summary>
        /// 能力情報のストリーム種別 (機種が無ければ空)
        /// </summary>
        /// <param name="dispCatalogName">表示用カタログ名</param>
        /// <param name="version">バージョン</param>
        public static Collection<StreamType> GetStreamTypes(string dispCatalogName, string version)
        {
            APLog.Print("Equipments", APLog.LogLevel.Trace, "CapabilityInfoCommon.GetStreamTypes() " + dispCatalogName + " " + version);

            var streamTypes = new Collection<StreamType>();
            EquipmentType type = FindType(dispCatalogName, version);
            string value;
            // Entries are read in order from CapabilityStreamType1, and the loop stops at the
            // first missing key or after 100 entries. A gap therefore ends the list: with entries
            // 1, 2 and 4 present, only the first two are returned.
            for (int i = 1; type != null && i <= MaxStreamTypes && type.TryGetInfo("CapabilityStreamType" + i, out value); i++)
            {
                // An unparsable value makes ToStreamType throw FormatException, which propagates
                // out of this method.
                streamTypes.Add(CatalogInfoHelper.ToStreamType(value));
            }
            return streamTypes;
        }

        /// <summary>
        /// プライバシーモードの種類 (0 対象外, 1 モードA, 2 モードB)
        /// </summary>
        /// <param name="dispCatalogName">表示用カタログ名</param>
        /// <param name="version">バージョン</param>
        public static int CheckPrivacyMode(string dispCatalogName, string version)
        {
            APLog.Print("Equipments", APLog.LogLevel.Trace, "CapabilityInfoCommon.CheckPrivacyMode() " + dispCatalogName + " " + version);

            EquipmentType type = FindType(dispCatalogName, version);
            string value;
            int mode;
            // A missing type, a missing entry and a non-integer value all give 0. Any other
            // integer is returned as it is, without being limited to the 0–2 range.
            if (type == null || !type.TryGetInfo("CapabilityPrivacyMode", out value) || !int.TryParse(value, out mode))
            {
                return 0;
            }
            return mode;
        }

        /// <summary>
        /// 次世代カメラか (機器種別の情報 "NextGenerationCamera" が "1"; マルチブラウザ対応)
        /// </summary>
        /// <param name="dispCatalogName">表示用カタログ名</param>
        public static bool CheckNextGenerationCamera(string dispCatalogName)
        {
            APLog.Print("Equipments", APLog.LogLevel.Trace, "CapabilityInfoCommon.CheckNextGenerationCamera() " + dispCatalogName);

            EquipmentType type = FindType(dispCatalogName, null);
            string value;
            // The type is looked up with a null version. Only the exact string "1" counts, so "01"
            // or " 1" give false.
            return type != null && type.TryGetInfo("NextGenerationCamera", out value) && value == "1";
        }

        private static EquipmentType FindType(string catalogName, string version)
        {
            try
            {
                return EquipmentManager.Instance.GetEquipmentType(catalogName, version);
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }
    }
}
