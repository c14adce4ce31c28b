/*
 * Holds custom date and time format strings, and maps each EnumDateTimeFormat value to one of them
 * through the FormatString extension method.
 */
namespace DorroNo
{
    public static class DateTimeFormat
    {
        /// <summary>
        /// The trailing Z is not a custom specifier, so it is copied literally into the output. The
        /// format does no UTC conversion of the value itself.
        /// </summary>
        public const string UTC_DATE_DEFAULT = @"yyyy-MM-dd HH:mm:ssZ";
        /// <summary>
        /// FFF writes milliseconds without trailing zeros. For example, 120 ms is written as ".12",
        /// and a zero fraction writes nothing.
        /// </summary>
        public const string UTC_DATE_DETAILS = @"yyyy-MM-dd HH:mm:ss.FFFZ";
        public const string UTC_TIME_DEFAULT = @"HH:mm:ssZ";
        public const string UTC_TIME_DETAILS = @"HH:mm:ss.FFFZ";

        /// <summary>
        /// These are the same layouts as the UTC ones, but without the literal Z suffix.
        /// </summary>
        public const string DATE_DEFAULT = @"yyyy-MM-dd HH:mm:ss";
        public const string DATE_DETAILS = @"yyyy-MM-dd HH:mm:ss.FFF";
        public const string TIME_DEFAULT = @"HH:mm:ss";
        public const string TIME_DETAILS = @"HH:mm:ss.FFF";

        public static string FormatString(this EnumDateTimeFormat format)
        {
            switch (format)
            {
                case EnumDateTimeFormat.UTC_DATE_DEFAULT:
                    return UTC_DATE_DEFAULT;

                case EnumDateTimeFormat.UTC_DATE_DETAILS:
                    return UTC_DATE_DETAILS;

                case EnumDateTimeFormat.UTC_TIME_DEFAULT:
                    return UTC_TIME_DEFAULT;

                case EnumDateTimeFormat.UTC_TIME_DETAILS:
                    return UTC_TIME_DETAILS;

                case EnumDateTimeFormat.DATE_DEFAULT:
                    return DATE_DEFAULT;

                case EnumDateTimeFormat.DATE_DETAILS:
                    return DATE_DETAILS;

                case EnumDateTimeFormat.TIME_DEFAULT:
                    return TIME_DEFAULT;

                case EnumDateTimeFormat.TIME_DETAILS:
                    return TIME_DETAILS;

                // Any enum value not listed above falls back to the plain HH:mm:ss layout.
                default:
                    return TIME_DEFAULT;
            }
        }
    }
}
