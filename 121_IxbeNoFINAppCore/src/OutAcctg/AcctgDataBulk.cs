// IxbeNo.FIN.App.Core.OutAcctg.BulkInsert (part 121), as 052's InStockEstimateDetailRpt uses it: the cost rows of
// stock bill entries in a costing dimension (the "_C" cost tables: FENTRYID, FDIMENSIONID, FLOCALCURRID, FAMOUNT_LC, FPRICE,
// FPROCESSFEE, FMATERIALCOSTS, FISACCTGBILL, FISSETTLE — the columns 052 reads from them) gathered per table and written in
// one transaction: first the deletes of the entries' rows in the dimension, then the inserts.
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object;

namespace IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.Object
{
    /// <summary>One cost row of a stock bill entry in a costing dimension.</summary>
    public class AcctgData
    {
        public long EntryID { get; set; }
        public long DimensionId { get; set; }
        public long LocCurrencyId { get; set; }
        public decimal AmountLC { get; set; }
        public decimal Price { get; set; }
        public decimal ProcessFee { get; set; }
        public decimal MaterialCost { get; set; }
        public string IsAcctgBill { get; set; }
        public string IsSettle { get; set; }
    }
}

namespace IxbeNo.FIN.App.Core.OutAcctg.BulkInsert.BulkClass
{
    public class AcctgDataBulk
    {
        private readonly Context _ctx;
        private readonly int _batchSize;
        private readonly List<KeyValuePair<string, SqlObject>> _deletes = new List<KeyValuePair<string, SqlObject>>();
        private readonly List<KeyValuePair<string, SqlObject>> _inserts = new List<KeyValuePair<string, SqlObject>>();

        /// <summary>batchSize: rows gathered before they are written on their own (0: all at CommitBulkInsert).</summary>
        public AcctgDataBulk(Context ctx, int batchSize)
        {
            _ctx = ctx;
            _batchSize = batchSize;
        }

        /// <summary>Deletes the entry's cost row of the dimension from the cost table.</summary>
        public void AddDeleteDataTableRow(string tableName, AcctgData data)
        {
            _deletes.Add(new KeyValuePair<string, SqlObject>(tableName, new SqlObject(
                string.Format("DELETE FROM {0} WHERE FENTRYID = @FENTRYID AND FDIMENSIONID = @FDIMENSIONID", tableName),
                new List<SqlParam> { new SqlParam("@FENTRYID", KDDbType.Int64, data.EntryID), new SqlParam("@FDIMENSIONID", KDDbType.Int64, data.DimensionId) })));
            this.CommitWhenFull();
        }

        /// <summary>
        /// Inserts the entry's cost row of the dimension into the cost table; withProcessFee/withMaterialCost: whether the
        /// table's process-fee and material-cost columns are written.
        /// </summary>
        public void CreateInstockAcctgDataRow(string tableName, AcctgData data, bool withProcessFee, bool withMaterialCost)
        {
            List<string> columns = new List<string> { "FENTRYID", "FDIMENSIONID", "FLOCALCURRID", "FAMOUNT_LC", "FPRICE", "FISACCTGBILL", "FISSETTLE" };
            List<SqlParam> paras = new List<SqlParam>
            {
                new SqlParam("@FENTRYID", KDDbType.Int64, data.EntryID),
                new SqlParam("@FDIMENSIONID", KDDbType.Int64, data.DimensionId),
                new SqlParam("@FLOCALCURRID", KDDbType.Int64, data.LocCurrencyId),
                new SqlParam("@FAMOUNT_LC", KDDbType.Decimal, data.AmountLC),
                new SqlParam("@FPRICE", KDDbType.Decimal, data.Price),
                new SqlParam("@FISACCTGBILL", KDDbType.String, data.IsAcctgBill ?? string.Empty),
                new SqlParam("@FISSETTLE", KDDbType.String, data.IsSettle ?? string.Empty)
            };
            if (withProcessFee)
            {
                columns.Add("FPROCESSFEE");
                paras.Add(new SqlParam("@FPROCESSFEE", KDDbType.Decimal, data.ProcessFee));
            }
            if (withMaterialCost)
            {
                columns.Add("FMATERIALCOSTS");
                paras.Add(new SqlParam("@FMATERIALCOSTS", KDDbType.Decimal, data.MaterialCost));
            }
            _inserts.Add(new KeyValuePair<string, SqlObject>(tableName, new SqlObject(
                string.Format("INSERT INTO {0} ({1}) VALUES ({2})", tableName, string.Join(",", columns), string.Join(",", columns.Select(c => "@" + c))), paras)));
            this.CommitWhenFull();
        }

        /// <summary>Writes the gathered rows of the table (empty: of every table), deletes first; nothing gathered, nothing done.</summary>
        public void CommitBulkInsert(string tableName)
        {
            bool all = string.IsNullOrWhiteSpace(tableName);
            List<SqlObject> batch = _deletes.Concat(_inserts).Where(r => all || string.Equals(r.Key, tableName, System.StringComparison.OrdinalIgnoreCase)).Select(r => r.Value).ToList();
            _deletes.RemoveAll(r => all || string.Equals(r.Key, tableName, System.StringComparison.OrdinalIgnoreCase));
            _inserts.RemoveAll(r => all || string.Equals(r.Key, tableName, System.StringComparison.OrdinalIgnoreCase));
            if (batch.Count > 0)
            {
                DBUtils.ExecuteBatch(_ctx, batch);
            }
        }

        private void CommitWhenFull()
        {
            if (_batchSize > 0 && _deletes.Count + _inserts.Count >= _batchSize)
            {
                this.CommitBulkInsert(string.Empty);
            }
        }
    }
}
