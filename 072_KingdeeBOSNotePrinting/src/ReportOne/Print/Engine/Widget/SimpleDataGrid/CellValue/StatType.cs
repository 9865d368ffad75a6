namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue
{
    /// <summary>
    /// Flags of a runtime statistic (CellValueStat.setStatType / isContain): the kind
    /// (CellValueStat.TYPE_*), the area range, and the row-number, page and report flags; a
    /// statistic is its kind plus its range.
    /// </summary>
    public static class StatType
    {
        public const int STAT_TYPE_SUM = CellValueStat.TYPE_SUM;
        public const int STAT_TYPE_AVG = CellValueStat.TYPE_AVG;
        public const int STAT_TYPE_MAX = CellValueStat.TYPE_MAX;
        public const int STAT_TYPE_MIN = CellValueStat.TYPE_MIN;
        public const int STAT_TYPE_COUNT = CellValueStat.TYPE_COUNT;

        public const int STAT_SUM = STAT_TYPE_SUM;
        public const int STAT_AVG = STAT_TYPE_AVG;
        public const int STAT_MAX = STAT_TYPE_MAX;
        public const int STAT_MIN = STAT_TYPE_MIN;
        public const int STAT_COUNT = STAT_TYPE_COUNT;

        public const int AREA_STAT = CellValueStat.RANGE_AREA;
        /// <summary>A hidden per-level row counter (with STAT_COUNT).</summary>
        public const int ROW_NUM = 1 << 3;
        public const int PAGE_STAT = 1 << 9;
        public const int REPORT_STAT = 1 << 10;
    }

    /// <summary>
    /// Range of a runtime statistic: the current group, the area, or accumulated (added up) rows.
    /// </summary>
    public static class StatRangeType
    {
        public const int RANGE_CUR_GROUP = CellValueStat.RANGE_GROUP;
        public const int RANGE_AFTER = CellValueStat.RANGE_AREA;
        public const int RANGE_BEFORE = CellValueStat.RANGE_ADD;
    }
}
