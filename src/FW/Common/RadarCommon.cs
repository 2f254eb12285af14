/*
 * Decides whether a model name is a millimetre-wave radar. The comma-separated constant is read
 * again on each call and tested as substrings of the name; a null name is never a radar.
 */
using System;
using System.Linq;

namespace Lorvolin.Bus.Asx.FW.Common
{
    /// <summary>
    /// レーダー共通処理 (ミリ波レーダーの機種名は定数 "MillimeterWaveRadars", カンマ区切り)
    /// </summary>
    public static class RadarCommon
    {
        /// <summary>
        /// ミリ波レーダーか (機種名が一覧の名前を含む)
        /// </summary>
        public static bool IsMillimeterWaveRadar(string name)
        {
            return name != null && ConstantManager.Instance.GetAsString("MillimeterWaveRadars")
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Any(n => name.Contains(n.Trim()));
        }
    }
}
