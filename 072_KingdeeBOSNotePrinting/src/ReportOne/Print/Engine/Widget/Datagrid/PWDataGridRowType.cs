namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid
{
    /// <summary>
    /// Row types of PWDataGrid.addRow / PWCustomDataGrid.addRow: a detail row is 2 (a group row 1).
    /// </summary>
    public static class PWDataGridRowType
    {
        public const int DETAIL = 2;
    }
}
