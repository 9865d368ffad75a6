namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    /// <summary>
    /// Row types the import asks PWSimpleDataGrid.addRow for: a plain row is printed once, as the
    /// engine's group row (1); a detail row repeats per record (2).
    /// </summary>
    public static class PWSimpleDataGridRowType
    {
        public const int NORMAL = AbstractPWSimpleDataGridRow.ROWTYPE_GROUP;
        public const int DETAIL = AbstractPWSimpleDataGridRow.ROWTYPE_DETAIL;
    }
}
