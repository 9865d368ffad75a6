/*
 * Exposes the cells of one DataRow to the expression engine as read-only fields. The constructor
 * stores the row and binds GetField and SetField into the NExpContext base. GetField asks
 * GetDataColumnByColName to turn a field name into a DataColumn, using a case-insensitive cache,
 * and then reads that column from the row. SetField turns down every write.
 */
#region Codegen
using System.Data;

using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class DataRowFuncExpContext : NExpContext
    {
        /// <summary>
        /// 缓存DataColumn对象，避免每次都需要通过DataTable查询DataColumn【提高解析速度】
        /// </summary>
        private System.Collections.Concurrent.ConcurrentDictionary<string, System.Data.DataColumn>
            dataColumnMap;

        public DataRowFuncExpContext(System.Data.DataRow dataRow)
        {
            DataRow = dataRow;
            // Keys compare with OrdinalIgnoreCase, so "Amount" and "AMOUNT" share one cache entry
            // and resolve to the same column.
            dataColumnMap =
                new System.Collections.Concurrent.ConcurrentDictionary<string, System.Data.DataColumn>(
                    System.StringComparer.OrdinalIgnoreCase);
            BindGetField(GetField);
            BindSetField(SetField);
        }

        private System.Data.DataRow _dataRow;

        public System.Data.DataRow DataRow
        {
            get => _dataRow;
            private set => _dataRow = value;
        }

        public System.Data.DataTable Table => DataRow != null ? DataRow.Table : null;

        private bool GetField(string key, out object value)
        {
            System.Data.DataColumn dataColumn = GetDataColumnByColName(key);
            if (dataColumn != null)
            {
                // Reading through the DataColumn object, not the name, skips a second name lookup
                // in the table.
                value = DataRow[dataColumn];
                return true;
            }

            value = null;
            return false;
        }

        private bool SetField(string key, object value)
        {
            return false;
        }

        /// <summary>
        /// Names that match no column are cached too, stored as null. After the first miss, a
        /// repeated unknown name returns null straight from the map without touching the table.
        /// </summary>
        private System.Data.DataColumn GetDataColumnByColName(string key)
        {
            if (dataColumnMap.ContainsKey(key))
            {
                return dataColumnMap[key];
            }

            System.Data.DataColumn dataColumn = null;
            try
            {
                if (Table != null)
                {
                    // Table is null only when the row was null. The exception handler also turns
                    // any failure of the column lookup into a miss.
                    dataColumn = Table.Columns[key];
                }
            }
            catch (System.Exception)
            {
                dataColumn = null;
            }
            finally
            {
                // This runs in finally, so hits, misses and failed lookups are all recorded under
                // the key.
                dataColumnMap.AddOrUpdate(
                    key,
                    dataColumn,
                    (k, v) => dataColumn);
            }

            return dataColumn;
        }
    }
}
