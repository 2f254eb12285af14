/*
 * Works out how many video streams a camera model can deliver at once. GetMaxStreamCount chooses a
 * source by the equipment type's CapabilityInfo value. When that value is "True", it asks
 * GetStreamCount for the display catalog and, if that yields nothing, for the base catalog.
 * Otherwise it takes the catalog's stream types and drops Default and Jpeg. The class holds no
 * state and is used only through its static methods.
 */
#region Using Directives

using System;
using System.Collections.ObjectModel;

using Lorvolin.Bus.Asx.FW.Common;
using Lorvolin.Bus.Asx.FW.Equipments;
using Lorvolin.Bus.Asx.FW.APLogLib;

#endregion

namespace Lorvolin.Bus.Asx.Logic.Equipments.Common
{
    /// <summary>
    /// カメラ情報の取得を行うクラスです。
    /// カタログファイルのカメラ設定、カメラ制御能力情報を取得を取得します。
    /// </summary>
    public sealed class CameraInfoCommon
    {
        #region == コンストラクタ ==

        /// <summary>
        /// The private constructor stops instances from being created, so callers use the static
        /// methods only.
        /// </summary>
        private CameraInfoCommon() { }

        #endregion

        #region == 機種情報取得 ==

        /// <summary>
        /// 最大同時配信数を取得します。
        /// </summary>
        /// <param name="catalogName">カタログ名</param>
        /// <param name="dispCatalogName">表示用カタログ名</param>
        /// <param name="baseCatalogName">基本カタログ名</param>
        /// <param name="version">バージョン</param>
        /// <returns>最大同時配信数</returns>
        public static int GetMaxStreamCount(string catalogName, string dispCatalogName, string baseCatalogName, string version)
        {
            APLog.PrintEx("Equipments.Common", APLog.LogLevel.Regular, "");

            // ストリーム数の抽出
            int maxStreamCount = 1;
            // If any of these three names is null, no lookup happens and the method returns 1.
            if (dispCatalogName != null && baseCatalogName != null && version != null)
            {
                Collection<StreamType> streamItems = null;

                // The comparison is exact and case-sensitive, so any other value, including null,
                // takes the catalog branch.
                if ("True" == EquipmentManager.Instance.GetEquipmentType(catalogName, version).GetInfo("CapabilityInfo"))
                {
                    // カメラ制御能力情報から取得
                    streamItems = GetStreamCount(dispCatalogName, version);

                    if (streamItems == null || streamItems.Count == 0)
                    {
                        // An empty or null result for the display catalog falls back to the base
                        // catalog; if that is empty too, the result stays at 1.
                        streamItems = GetStreamCount(baseCatalogName, version);
                    }
                }
                else
                {
                    // Codec および Header に ストリームがある場合は Viewer のストリームを抽出
                    streamItems = CatalogInfoCommon.GetStreamTypes(catalogName, version);
                    if (streamItems != null)
                    {
                        // Only the remaining entries are counted, so {Default, VIEWER, REC} gives
                        // 2.
                        if (streamItems.Contains(StreamType.Default))
                        {
                            streamItems.Remove(StreamType.Default);
                        }
                        if (streamItems.Contains(StreamType.Jpeg))
                        {
                            streamItems.Remove(StreamType.Jpeg);
                        }
                    }
                }

                // A count of 0 or 1 leaves the default of 1, so the result is never below 1.
                if (streamItems != null && streamItems.Count > 1)
                {
                    maxStreamCount = streamItems.Count;
                }
            }
            return maxStreamCount;
        }

        private static Collection<StreamType> GetStreamCount(string dispCatalogName, string version)
        {
            Collection<StreamType> streamItems = CapabilityInfoCommon.GetStreamTypes(dispCatalogName, version);

            if (streamItems == null || streamItems.Count == 0)
            {
                // カメラ制御能力情報にカメラ設定から取得した 最大ストリーム を設定
                streamItems = new Collection<StreamType>();
                // The camera setting's maximum is used only when capability info gives no stream
                // types.
                int maxStreamCount = CameraSettingManager.Instance.GetMaxStreamCount(dispCatalogName, null);

                // The thresholds add entries in a fixed order and stop at four. A maximum of 3
                // gives VIEWER, REC and STREAM3, 7 still gives four entries, and 0 or less gives
                // an empty collection.
                if (1 <= maxStreamCount)
                {
                    streamItems.Add(StreamType.VIEWER);
                }
                if (2 <= maxStreamCount)
                {
                    streamItems.Add(StreamType.REC);
                }
                if (3 <= maxStreamCount)
                {
                    streamItems.Add(StreamType.STREAM3);
                }
                if (4 <= maxStreamCount)
                {
                    streamItems.Add(StreamType.STREAM4);
                }
            }
            return streamItems;
        }

        #endregion
    }
}
