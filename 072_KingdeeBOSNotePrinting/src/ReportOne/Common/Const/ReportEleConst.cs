using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Const
{
    /// <summary>
    /// Cell value type codes of report elements (the same codes as CellValueType).
    /// </summary>
    public static class ReportEleConst
    {
        public const int CELLTYPE_TEXT = CellValueType.TEXT;
        public const int CELLTYPE_CELL_FIELD = CellValueType.FIELD;
        public const int CELLTYPE_STAT = CellValueType.STAT_FIELD;
        public const int CELLTYPE_DYNAMIC_FIELD = CellValueType.DYNAMIC_FIELD;
    }
}
