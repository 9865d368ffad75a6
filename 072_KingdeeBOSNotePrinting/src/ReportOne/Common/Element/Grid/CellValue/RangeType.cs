namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// Designer statistic ranges the import maps to engine ranges: the cumulation range (rows up to
    /// here) and the area range.
    /// </summary>
    public static class RangeType
    {
        public const int RANGE_BEFORE = StatField.Range.SUM;
        public const int RANGE_AFTER = StatField.Range.ZONE;
    }
}
