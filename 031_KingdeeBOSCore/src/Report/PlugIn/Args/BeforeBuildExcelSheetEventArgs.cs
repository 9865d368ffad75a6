/*
 * Event data for before an Excel sheet is built, holding a Position and a sheet name. Both have
 * public setters, and the parameterless constructor leaves them at 0 and null.
 */
namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class BeforeBuildExcelSheetEventArgs
    {
        public BeforeBuildExcelSheetEventArgs()
        {
        }

        public BeforeBuildExcelSheetEventArgs(int position, string sheetName)
        {
            this.Position = position;
            this.SheetName = sheetName;
        }

        public int Position { get; set; }
        public string SheetName { get; set; }
    }
}
