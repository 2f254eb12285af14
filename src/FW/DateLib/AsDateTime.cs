/*
 * Holds a moment as UTC plus a zone offset in minutes and a summer-time flag. It can be built from
 * the machine clock or from a local wall time, and it also parses digit strings into a DateTime.
 */
using System;
using System.Globalization;

namespace Lorvolin.Bus.Asx.FW.DateLib
{
    /// <summary>
    /// GMT時刻とタイムゾーン(分)、サマータイムを持つ日時
    /// </summary>
    public class AsDateTime
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="gmt">GMT時刻</param>
        /// <param name="timeZone">タイムゾーン(分)</param>
        /// <param name="summertime">サマータイム</param>
        public AsDateTime(DateTime gmt, int timeZone, bool summertime)
        {
            // SpecifyKind relabels the value as Utc without shifting it, so the caller must
            // already pass UTC.
            this.Gmt = DateTime.SpecifyKind(gmt, DateTimeKind.Utc);
            this.TimeZone = timeZone;
            this.Summertime = summertime;
        }

        /// <summary>GMT時刻</summary>
        public DateTime Gmt { get; private set; }

        /// <summary>タイムゾーン(分)</summary>
        public int TimeZone { get; private set; }

        /// <summary>サマータイム</summary>
        public bool Summertime { get; private set; }

        /// <summary>
        /// 端末の現在時刻
        /// </summary>
        public static AsDateTime FromNow()
        {
            DateTime now = DateTime.Now;
            bool dst = TimeZoneInfo.Local.IsDaylightSavingTime(now);
            // BaseUtcOffset leaves out summer time, which is carried separately in the flag.
            int zone = (int)TimeZoneInfo.Local.BaseUtcOffset.TotalMinutes;
            return new AsDateTime(now.ToUniversalTime(), zone, dst);
        }

        /// <summary>
        /// 現地時刻から作成
        /// </summary>
        public static AsDateTime FromLocalTime(DateTime localTime, int timeZone, bool summertime)
        {
            // UTC is the local time minus the zone, minus 60 more in summer: 12:00 with zone 540
            // and no summer time gives 03:00, and 12:00 with zone 60 in summer gives 10:00.
            return new AsDateTime(localTime.AddMinutes(-(timeZone + (summertime ? 60 : 0))), timeZone, summertime);
        }

        /// <summary>
        /// "yyyyMMddHHmmss" 形式(区切り文字可)の文字列を日時に変換
        /// </summary>
        /// <param name="value">日時文字列</param>
        /// <param name="utc">UTCとして扱う</param>
        public static DateTime GetDateTimeFromString(string value, bool utc)
        {
            // Separators are dropped by keeping only digits. The first 14 digits are parsed, so
            // extra digits are ignored, and fewer than 14 make Substring throw.
            string digits = new string(Array.FindAll((value ?? string.Empty).ToCharArray(), char.IsDigit));
            DateTime dt = DateTime.ParseExact(digits.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            return DateTime.SpecifyKind(dt, utc ? DateTimeKind.Utc : DateTimeKind.Local);
        }
    }
}
