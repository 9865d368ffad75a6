/*
 * Adapts a System.Data DataRow to the IDataRow interface, reading fields by column name and
 * checking column existence against the row's table.
 */
using System.Data;

namespace Kingdee.BOS
{
    /// <summary>
    /// 系统自带DataRow
    /// </summary>
    public class SystemDataRow : IDataRow
    {
        private DataRow rowData;

        public SystemDataRow(DataRow rowData)
        {
            this.rowData = rowData;
        }

        public object this[string fieldName]
        {
            get { return rowData[fieldName]; }
        }

        public bool ColumnContains(string fieldName)
        {
            return rowData.Table.Columns.Contains(fieldName);
        }
    }
}
