namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue
{
    /// <summary>
    /// Codes of a designer grid cell's value (ICellValue.getCellType): text 1, field 2, statistic 3,
    /// dynamic field 4, group column 5, computation 11 (GridCompute.CELL_COMPUTE); and the kinds
    /// of a statistic (StatField.getType) as the template file stores them: sum 1, avg 2, max 3,
    /// min 4, count 5.
    /// </summary>
    public static class CellValueType
    {
        public const int TEXT = 1;
        public const int FIELD = 2;
        public const int STAT_FIELD = 3;
        public const int DYNAMIC_FIELD = 4;
        public const int GROUP_COL = 5;
        public const int COMPUTE = 11;

        public const int SUM = 1;
        public const int AVG = 2;
        public const int MAX = 3;
        public const int MIN = 4;
        public const int COUNT = 5;
    }
}
