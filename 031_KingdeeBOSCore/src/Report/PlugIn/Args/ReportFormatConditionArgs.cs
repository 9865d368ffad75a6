/*
 * Carries one report row to format-condition handlers; the constructor starts an empty
 * FormatConditions list for each handler to add to and for the caller to read afterwards.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Core.Report.PlugIn.Args
{
    public class ReportFormatConditionArgs : EventArgs
    {
        public List<FormatCondition> FormatConditions { get; set; }

        public DataTableDataRow DataRow { get; set; }

        public ReportFormatConditionArgs(DataTableDataRow dataRow)
        {
            this.DataRow = dataRow;
            this.FormatConditions = new List<FormatCondition>();
        }
    }
}
