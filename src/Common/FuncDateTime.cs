using System;
using System.Globalization;


namespace PelteLin.Common
{
    /// <summary>
    /// Date and time conversions. The parsers never throw: text that does not parse gives
    /// default(DateTime), which callers (DMLCheck) treat as "no time".
    /// </summary>
    public static class FuncDateTime
    {
        public const string DATE_TIME_FORMAT = "yyyy-MM-dd HH:mm:ss";

        static readonly string[] mCompactFormats = { "yyyyMMddHHmmss", "yyyyMMddHHmm", "yyyyMMddHH", "yyyyMMdd", "yyMMddHHmmss", "yyMMddHHmm", "yyMMddHH", "yyMMdd" };

        /// <summary>
        /// Server time text, "yyyy-MM-dd HH:mm:ss" (other invariant forms such as "yyyy-MM-dd",
        /// and "yyyyMMddHHmmss", are accepted too).
        /// </summary>
        public static DateTime getDateTime(this string pDateTime)
        {
            DateTime dt;
            if (string.IsNullOrWhiteSpace(pDateTime)) return default(DateTime);
            if (DateTime.TryParseExact(pDateTime.Trim(), DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            if (DateTime.TryParseExact(pDateTime.Trim(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt; // the entry codes' extras (EnterManagement)
            if (DateTime.TryParse(pDateTime.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            return default(DateTime);
        }

        /// <summary>
        /// Time-bucket text of the history data: digits only, "yyyyMMdd[HH[mm[ss]]]" or the same
        /// without the century ("yyMMdd..."); separated forms go through getDateTime.
        /// </summary>
        public static DateTime getDateTime2(string pTimeDivision)
        {
            DateTime dt;
            if (string.IsNullOrWhiteSpace(pTimeDivision)) return default(DateTime);
            if (DateTime.TryParseExact(pTimeDivision.Trim(), mCompactFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out dt)) return dt;
            return getDateTime(pTimeDivision);
        }

        public static long DateTimeToUnixTimeStamp1000milisecond(DateTime pDateTime)
        {
            return (long)(pDateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalMilliseconds;
        }

        public static long DateTimeToUnixTimeStampSecond(DateTime pDateTime)
        {
            return (long)(pDateTime.ToUniversalTime() - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>
        /// The current local time as "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        public static string DateTimeNow()
        {
            return DateTime.Now.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture);
        }
    }
}
