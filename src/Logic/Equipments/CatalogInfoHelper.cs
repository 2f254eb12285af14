/*
 * Converts equipment-type info strings into the catalog's enums and a frame rate. Null or empty
 * input gives the default value, and an unreadable value throws FormatException. All enum
 * conversions share ToEnum.
 */
using System;
using System.Globalization;

namespace Lorvolin.Bus.Asx.Logic.Equipments
{
    /// <summary>
    /// 機器種別の情報 (文字列) をカタログ情報の型に変換する。値は列挙子の名前または数値; 未設定 (null, 空) は既定値 (0)。
    /// </summary>
    public static class CatalogInfoHelper
    {
        /// <summary>パン・チルト種別に変換する</summary>
        public static PanTiltType ToPanTiltType(string value)
        {
            return ToEnum<PanTiltType>(value);
        }

        /// <summary>圧縮方式に変換する</summary>
        public static CompressType ToCompressType(string value)
        {
            return ToEnum<CompressType>(value);
        }

        /// <summary>解像度に変換する</summary>
        public static ResolutionType ToResolutionType(string value)
        {
            return ToEnum<ResolutionType>(value);
        }

        /// <summary>ストリーム種別に変換する</summary>
        public static StreamType ToStreamType(string value)
        {
            return ToEnum<StreamType>(value);
        }

        /// <summary>インターネットモードに変換する</summary>
        public static InternetModeType ToInternetModeType(string value)
        {
            return ToEnum<InternetModeType>(value);
        }

        /// <summary>フレームレート (fps) に変換する</summary>
        public static float ToFrameRate(string value)
        {
            // Parsed with invariant culture, so "29.97" gives 29.97f whatever the machine's
            // decimal separator is. An empty value gives 0.
            return string.IsNullOrEmpty(value) ? 0f : float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        private static T ToEnum<T>(string value) where T : struct
        {
            if (string.IsNullOrEmpty(value))
            {
                return default(T);
            }
            T result;
            // The value is trimmed and matched case-insensitively, so " abc " matches a member
            // named Abc. Enum.TryParse also accepts numeric strings, including numbers that match
            // no member, so "99" returns (T)99 instead of failing.
            if (!Enum.TryParse(value.Trim(), true, out result))
            {
                throw new FormatException(typeof(T).Name + ": " + value);
            }
            return result;
        }
    }
}
