/*
 * Report data that also keeps a condition table, a list count, an export summary flag, and the
 * condition row currently selected as a name-to-value map.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class MoveReport : ReportData, IMoveReport
    {
        public int ListCount { get; set; }

        public DataTable ConditionTable { get; set; }

        public Dictionary<string, object> CurrentConditionData { get; set; }

        /// <summary>
        /// Copies every column of the row at position into a new case-insensitive dictionary,
        /// replacing the previous one; a position missing from obj throws KeyNotFoundException.
        /// </summary>
        public void SetCondition(Dictionary<int, DataRow> obj, int position)
        {
            CurrentConditionData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            DataRow dateRow = obj[position];

            foreach (DataColumn item in dateRow.Table.Columns)
            {
                CurrentConditionData[item.ColumnName] = dateRow[item.ColumnName];
            }
        }

        public bool ExportNeedSummary { get; set; } = true;
    }
}
