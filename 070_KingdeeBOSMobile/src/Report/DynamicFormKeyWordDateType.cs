namespace Kingdee.BOS.Mobile.Report
{
    /// <summary>
    /// How a date keyword of a mobile report is written into its query (the int ValueType of the
    /// keyword): the date only, the date and time, or the time of day. The numbers are the first
    /// free ones in this order, chosen without evidence.
    /// </summary>
    public enum DynamicFormKeyWordDateType
    {
        DateFomat = 0,
        DateTimeFormat = 1,
        TimeFormat = 2
    }
}
