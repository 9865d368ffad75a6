// Assembly IxbeNo.FIN.CB.Common.Core: the shared cost (CB) helpers 051's reports call —
// CBCommonCoreFunction.GetNeedSumFieldsList (AbstractCBBillReportService.cs:245) and BulkInsertAdapter
// (ProductRestoreCostDiffRpt.PeriodsAndLevels.cs:243), written from those callers.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;

namespace IxbeNo.FIN.CB.Common.Core
{
    public static class CBCommonCoreFunction
    {
        /// <summary>The field keys of a report's "fields to total" setting (separated by commas or semicolons), in order, each once.</summary>
        public static List<string> GetNeedSumFieldsList(string needSumFields)
        {
            if (string.IsNullOrWhiteSpace(needSumFields))
            {
                return new List<string>();
            }
            return needSumFields.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim())
                .Where(f => f.Length > 0)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
        }
    }

    /// <summary>
    /// Writes rows into an existing table in batches: the caller fills NewRow, hands it to Insert, and calls Finish at the
    /// end (the rows still held are written then). Columns are those of the dictionary, typed by their DbType.
    /// </summary>
    public class BulkInsertAdapter
    {
        private readonly Context _ctx;
        private readonly int _batchSize;
        private readonly DataTable _rows;

        public BulkInsertAdapter(Context ctx, Dictionary<string, DbType> columns, string tableName, int batchSize)
        {
            _ctx = ctx;
            _batchSize = batchSize > 0 ? batchSize : 1;
            _rows = new DataTable(tableName);
            foreach (KeyValuePair<string, DbType> column in columns)
            {
                _rows.Columns.Add(column.Key, ClrType(column.Value));
            }
        }

        /// <summary>A new, empty row with the adapter's columns (not yet held).</summary>
        public DataRow NewRow
        {
            get { return _rows.NewRow(); }
        }

        /// <summary>Holds the row; a full batch is written at once.</summary>
        public void Insert(DataRow row)
        {
            _rows.Rows.Add(row);
            if (_rows.Rows.Count >= _batchSize)
            {
                Flush();
            }
        }

        /// <summary>Writes the rows still held.</summary>
        public void Finish()
        {
            Flush();
        }

        private void Flush()
        {
            if (_rows.Rows.Count > 0)
            {
                DBUtils.BulkInserts(_ctx, _rows);
                _rows.Clear();
            }
        }

        private static Type ClrType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Int16: return typeof(short);
                case DbType.Int32: return typeof(int);
                case DbType.Int64: return typeof(long);
                case DbType.Decimal:
                case DbType.Currency:
                case DbType.VarNumeric: return typeof(decimal);
                case DbType.Double: return typeof(double);
                case DbType.Boolean: return typeof(bool);
                case DbType.Date:
                case DbType.DateTime:
                case DbType.DateTime2: return typeof(DateTime);
                default: return typeof(string);
            }
        }
    }
}
