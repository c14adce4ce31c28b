namespace DorroNo
{
    /// <summary>
    /// Selects one of the DateTimeFormat strings (DateTimeFormat.FormatString).
    /// </summary>
    public enum EnumDateTimeFormat
    {
        UTC_DATE_DEFAULT,
        UTC_DATE_DETAILS,
        UTC_TIME_DEFAULT,
        UTC_TIME_DETAILS,
        DATE_DEFAULT,
        DATE_DETAILS,
        TIME_DEFAULT,
        TIME_DETAILS,
    }
}
