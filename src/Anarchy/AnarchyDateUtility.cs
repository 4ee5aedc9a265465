/*
 * Turns a month number into its invariant-culture month name, so 3 gives March.
 */
using System.Globalization;

public static class AnarchyDateUtility
{
    /// <summary>
    /// 1 is January.
    /// </summary>
    public static string MonthNameFromNumber(int month)
    {
        return CultureInfo.InvariantCulture.DateTimeFormat.GetMonthName(month);
    }
}
