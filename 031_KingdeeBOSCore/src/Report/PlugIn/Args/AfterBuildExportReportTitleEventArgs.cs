/*
 * Event data for after export report title rows are built: a Position and a dictionary of DataRows
 * keyed by int. The parameterless constructor leaves ReportTitleRows null.
 */
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class AfterBuildExportReportTitleEventArgs
    {
        public AfterBuildExportReportTitleEventArgs()
        {
        }

        public AfterBuildExportReportTitleEventArgs(int position, System.Collections.Generic.Dictionary<int, DataRow> reportTitleRows)
        {
            this.Position = position;
            this.ReportTitleRows = reportTitleRows;
        }

        public int Position { get; set; }

        public System.Collections.Generic.Dictionary<int, DataRow> ReportTitleRows { get; set; }
    }
}
