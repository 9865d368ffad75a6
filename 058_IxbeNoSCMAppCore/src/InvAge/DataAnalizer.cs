/*
 * Runs one worker's share of an inventory-age analysis. The caller builds the analyzer, feeds it
 * material master ids through AddMaterial, then calls DoAnalize once. DoAnalize creates a work
 * table of its own, and for each batch of up to 1000 materials it has the reader fill that table
 * and return where each stock-dimension group ends. Match then pairs the rows and writes that
 * batch's age rows, detail rows and out-date updates before the next batch starts. Progress and
 * the worker's end state go back through the shared SchemeInfo, and an exception ends the worker
 * and is reported there instead of being rethrown.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core.InvAge
{
    /// <summary>
    /// The inventory-age matcher of one worker (InvAgeAnalizeService gives it the scheme, the bill reader and its
    /// materials). Per stock dimension, in the order the reader's work table numbers the rows (bill date, stock-in
    /// before stock-out, the scheme's bill order), each stock-out takes the oldest stock-in quantity first (FIFO); a
    /// stock-out that finds no stock leaves negative stock, which later stock-ins fill first. What stays of each
    /// stock-in row is written to the age table (TINVAGERET&lt;task&gt;A) with its days from the in date to the range end,
    /// each match to the detail table (TINVAGERET&lt;task&gt;), and the latest stock-out date to the balance table.
    /// The scheme's return rules and track level are not read: no file shows what their values mean.
    /// </summary>
    internal class DataAnalizer
    {
        private const int BatchMaterialCount = 1000;

        /// <summary>
        /// These columns make up a stock dimension; the work table and the balance table must both
        /// have every one, since DimKey reads them by name.
        /// </summary>
        private static readonly string[] DimColumns = { "FMATMASTERID", "FMATERIALID", "FSTOCKORGID", "FOWNERTYPEID", "FOWNERID", "FKEEPERTYPEID",
            "FKEEPERID", "FSTOCKID", "FSTOCKLOCID", "FSTOCKSTATUSID", "FAUXPROPID", "FLOTNO", "FPRODUCEDATE", "FEXPIRYDATE", "FBOMID", "FMTONO", "FPROJECTNO" };

        private readonly Context _context;
        private readonly SchemeInfo _info;
        private readonly StockBillDataReader _reader;
        private readonly int _threadNo;
        private readonly List<long> _matMasterIds = new List<long>();
        private readonly DateTime _endDate;

        public DataAnalizer(Context ctx, SchemeInfo info, StockBillDataReader reader, int threadNo)
        {
            _context = ctx;
            _info = info;
            _reader = reader;
            _threadNo = threadNo;
            // Only the date part of the last analysis time is kept, so day counts ignore the time
            // of day.
            _endDate = info.LastAnalizTime.Date;
        }

        public void AddMaterial(KeyValuePair<long, int> matInfo)
        {
            // Only the pair's key, the material master id, goes into the list that the batches are
            // cut from.
            _matMasterIds.Add(matInfo.Key);
        }

        public void DoAnalize()
        {
            _info.StartThread();
            // The thread number keeps each worker's table apart within one task, e.g. task 7,
            // worker 2 gives TINVAGE7W_2.
            string workTable = "TINVAGE" + _info.TaskId + "W_" + _threadNo;
            try
            {
                this.CreateWorkTable(workTable);
                // Example: 2500 materials run as batches of 1000, 1000 and 500.
                for (int i = 0; i < _matMasterIds.Count; i += BatchMaterialCount)
                {
                    List<long> batch = _matMasterIds.Skip(i).Take(BatchMaterialCount).ToList();
                    List<int> groupEnds = _reader.GetThreadMatStatsData(workTable, batch);
                    // When the reader returns null, nothing is matched for the batch, but its
                    // progress is still counted.
                    if (groupEnds != null)
                    {
                        this.Match(workTable, groupEnds);
                    }
                    // 15 steps a material: the task's percentage reaches 100 when all are matched.
                    _info.UpdateProgress("FSTEPCOUNT", batch.Count * 15);
                }
                // The drop runs only when every batch succeeded; a table left behind by a failed
                // run is dropped by CreateWorkTable the next time the same name is used.
                DBUtils.Execute(_context, string.Format("DROP TABLE {0}", workTable));
                _info.FinishThread(true, "");
            }
            catch (Exception ex)
            {
                Logger.Error("STK", "IxbeNo.SCM.App.Core.InvAge.DataAnalizer.DoAnalize", ex);
                // The error is logged and passed to FinishThread with its message; DoAnalize
                // itself returns normally.
                _info.FinishThread(false, ex.Message);
            }
        }

        /// <summary>The work table GetThreadMatStatsData fills: the bill snapshot's columns and the row number.</summary>
        private void CreateWorkTable(string tableName)
        {
            // Any table of the same name is dropped first, so a rerun starts from an empty table.
            DBUtils.Execute(_context, string.Format("IF EXISTS (SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}') DROP TABLE {0} ", tableName));
            DBUtils.Execute(_context, string.Format(@"CREATE TABLE {0}(FROWNO INT NOT NULL DEFAULT(0), FFORMID VARCHAR(36), FENTRYID BIGINT, FBILLNO NVARCHAR(255),
FBILLID INT, FCUSTID INT, FSUPLIERID INT, FDEPTID INT, FSRCFORMID VARCHAR(36), FSRCENTRYID BIGINT, FORDERFORMID VARCHAR(36), FORDERENTRYID BIGINT,
FBILLDATE DATETIME, FINSTOCKDATE DATETIME, FMATMASTERID INT, FMATERIALID INT, FSTOCKORGID INT, FOWNERTYPEID VARCHAR(36), FOWNERID INT,
FKEEPERTYPEID VARCHAR(36), FKEEPERID INT, FSTOCKID INT, FSTOCKLOCID INT, FSTOCKSTATUSID INT, FAUXPROPID INT, FLOTNO NVARCHAR(255),
FPRODUCEDATE DATETIME, FEXPIRYDATE DATETIME, FBOMID INT, FMTONO NVARCHAR(255), FPROJECTNO NVARCHAR(255), FBASEUNITID INT, FBASEQTY DECIMAL(23,10),
FUNITID INT, FSTOREURNUM DECIMAL(23,10), FSTOREURNOM DECIMAL(23,10), FBASEPRICE DECIMAL(23,10), FSTOCKIO CHAR(1), FISINIT CHAR(1), FORDERLEVEL INT,
FROWTYPE CHAR(1), FENTRYNO INT)", tableName));
        }

        private void Match(string workTable, List<int> groupEnds)
        {
            // The whole batch is read in FROWNO order, which the matching depends on; groupEnds
            // refer to these row numbers.
            DataTable rows = DBUtils.ExecuteDataSet(_context, string.Format("SELECT * FROM {0} ORDER BY FROWNO", workTable)).Tables[0];
            Dictionary<string, long> invIds = new Dictionary<string, long>();
            // Balance ids are loaded only for materials present in the batch and keyed by DimKey;
            // a work row whose dimension has no balance row gets invId 0, because TryGetValue sets
            // its out value to 0 on a miss.
            foreach (DataRow bal in DBUtils.ExecuteDataSet(_context, string.Format(
                "SELECT B.* FROM {0} B WHERE EXISTS (SELECT 1 FROM {1} W WHERE W.FMATMASTERID = B.FMATMASTERID)", _info.InvBalTableName, workTable)).Tables[0].Rows)
            {
                invIds[DimKey(bal)] = Convert.ToInt64(bal["FINVID"]);
            }
            // OutDateBillTypes is a comma list, trimmed and compared ignoring case; an empty or
            // null list lets every stock-out form set the out date.
            HashSet<string> outDateForms = new HashSet<string>((_info.OutDateBillTypes ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Trim()), StringComparer.OrdinalIgnoreCase);
            // Out dates are kept per balance id across all groups of the batch.
            Dictionary<long, DateTime> outDates = new Dictionary<long, DateTime>();
            DataTable ages = this.EmptyTable(_info.AgeRetTableName);
            DataTable details = this.EmptyTable(_info.DetailRetTableName);
            // ToDictionary throws on a repeated FROWNO, so row numbers must be unique in the work
            // table.
            Dictionary<long, DataRow> rowByNo = rows.Rows.Cast<DataRow>().ToDictionary(p => Convert.ToInt64(p["FROWNO"]));

            // index carries over from one group to the next, and each groupEnd is the last FROWNO
            // of its group, so groupEnds must rise in the same order as the rows.
            int index = 0;
            foreach (int groupEnd in groupEnds)
            {
                // Each group starts with an empty queue and no negative stock, so quantities never
                // move between dimensions.
                Queue<TrackMatchSrcData1> ins = new Queue<TrackMatchSrcData1>();
                List<TrackMatchSrcData1> allIns = new List<TrackMatchSrcData1>();
                List<TrackMatchData> matches = new List<TrackMatchData>();
                decimal minus = 0m;
                long invId = 0;
                for (; index < rows.Rows.Count && Convert.ToInt32(rows.Rows[index]["FROWNO"]) <= groupEnd; index++)
                {
                    DataRow row = rows.Rows[index];
                    invIds.TryGetValue(DimKey(row), out invId);
                    decimal qty = Convert.ToDecimal(row["FBASEQTY"]);
                    // Only a stock-in with a non-negative quantity supplies stock; a stock-in with
                    // a negative quantity is handled below like a stock-out.
                    if (Convert.ToString(row["FSTOCKIO"]) == "I" && qty >= 0)
                    {
                        // A stock-in's date comes from FINSTOCKDATE, which is also where its age
                        // days count from.
                        TrackMatchSrcData1 src = new TrackMatchSrcData1
                        {
                            SrcRowNo = Convert.ToInt64(row["FROWNO"]), FormId = Convert.ToString(row["FFORMID"]), EntryId = ToLong(row["FENTRYID"]),
                            BillDate = Convert.ToDateTime(row["FINSTOCKDATE"]), InvId = invId, BaseQty = qty, MatMasterId = ToLong(row["FMATMASTERID"]),
                            // Negative stock left by earlier stock-outs is filled first.
                            UsedQty = Math.Min(minus, qty)
                        };
                        src.OriginSrcRowNo = src.SrcRowNo;
                        // Example: with 5 negative, a stock-in of 3 is fully used and 2 stays
                        // negative; a following stock-in of 10 uses 2 and keeps 8. A fully used
                        // stock-in still joins the queue.
                        minus -= src.UsedQty;
                        allIns.Add(src);
                        ins.Enqueue(src);
                        continue;
                    }
                    // A stock-out (or negative opening stock) takes from the oldest stock-in left.
                    decimal need = Math.Abs(qty);
                    // FIFO example: a queue holding 4 then 6, met by a stock-out of 7, gives 4
                    // from the first, which is dequeued, then 3 from the second, which stays with
                    // 3 left; two match records result.
                    while (need > 0 && ins.Count > 0)
                    {
                        TrackMatchSrcData1 src = ins.Peek();
                        decimal take = Math.Min(need, src.BaseQty - src.UsedQty);
                        if (take > 0)
                        {
                            src.UsedQty += take;
                            need -= take;
                            matches.Add(new TrackMatchData
                            {
                                DestRowNo = Convert.ToInt64(row["FROWNO"]), DestInvId = invId, DestFormId = Convert.ToString(row["FFORMID"]),
                                DestEntryId = ToLong(row["FENTRYID"]), DestBillDate = Convert.ToDateTime(row["FBILLDATE"]), AllotQty = take,
                                SrcRowNo = src.SrcRowNo, SrcInvId = src.InvId, SrcFormId = src.FormId, SrcEntryId = src.EntryId, SrcBillDate = src.BillDate,
                                AllMatchedQty = src.UsedQty, Done = true
                            });
                        }
                        // Dequeuing a head with nothing left, including a fully used stock-in
                        // whose take is 0, keeps this loop from spinning forever on it.
                        if (src.BaseQty - src.UsedQty <= 0)
                        {
                            ins.Dequeue();
                        }
                    }
                    // Whatever the queue could not cover becomes negative stock, which later
                    // stock-ins in this group fill first.
                    minus += need;
                    // Only "O" rows set the out date, so a negative stock-in never does.
                    if (Convert.ToString(row["FSTOCKIO"]) == "O" && (outDateForms.Count == 0 || outDateForms.Contains(Convert.ToString(row["FFORMID"]))))
                    {
                        DateTime outDate = Convert.ToDateTime(row["FBILLDATE"]);
                        DateTime last;
                        // Keeps the latest date per balance id, whatever order the stock-outs come
                        // in.
                        if (!outDates.TryGetValue(invId, out last) || last < outDate)
                        {
                            outDates[invId] = outDate;
                        }
                    }
                }
                foreach (TrackMatchSrcData1 src in allIns)
                {
                    DataRow row = rowByNo[src.SrcRowNo];
                    // Every stock-in gets a detail row with its full, used and remaining quantity,
                    // even when fully used.
                    this.AddRow(details, row, row, src.InvId, src.BaseQty, src.UsedQty, src.BaseQty - src.UsedQty);
                    if (src.BaseQty - src.UsedQty > 0)
                    {
                        // Only a stock-in with quantity left gets an age row, whose base quantity
                        // is that remainder, with used and remaining set to 0.
                        DataRow age = this.AddRow(ages, row, row, src.InvId, src.BaseQty - src.UsedQty, 0m, 0m);
                        // Example: a stock-in 30 days before the range end gives FDAYS 30.
                        age["FDAYS"] = (_endDate - src.BillDate.Date).Days;
                    }
                }
                foreach (TrackMatchData match in matches)
                {
                    // A match row takes the stock-out row's own columns, the stock-in row's
                    // in-stock columns and the stock-out's balance id, with the allotted quantity
                    // as both base and used quantity.
                    this.AddRow(details, rowByNo[match.DestRowNo], rowByNo[match.SrcRowNo], match.DestInvId, match.AllotQty, match.AllotQty, 0m);
                }
            }
            // Results are written once per batch, after all of its groups.
            DBUtils.BulkInserts(_context, ages);
            DBUtils.BulkInserts(_context, details);
            // One parameterized update per balance id writes its latest out date.
            List<SqlObject> updates = outDates.Select(p => new SqlObject(string.Format("UPDATE {0} SET FOUTDATE = @OutDate WHERE FINVID = @InvId", _info.InvBalTableName),
                new List<SqlParam> { new SqlParam("@OutDate", KDDbType.DateTime, p.Value), new SqlParam("@InvId", KDDbType.Int64, p.Key) })).ToList();
            if (updates.Count > 0)
            {
                DBUtils.ExecuteBatch(_context, updates);
            }
        }

        private DataTable EmptyTable(string tableName)
        {
            // WHERE 1 = 0 returns no rows, only the target table's columns, which give the new
            // rows their shape.
            DataTable table = DBUtils.ExecuteDataSet(_context, string.Format("SELECT * FROM {0} WHERE 1 = 0", tableName)).Tables[0];
            // BulkInserts is given no other table name, so the DataTable carries it.
            table.TableName = tableName;
            return table;
        }

        /// <summary>A result row: the work row's own columns, the stock-in row it was matched to, and the quantities.</summary>
        private DataRow AddRow(DataTable table, DataRow row, DataRow inRow, long invId, decimal baseQty, decimal usedQty, decimal remainQty)
        {
            DataRow result = table.NewRow();
            foreach (DataColumn col in table.Columns)
            {
                // Columns are copied by name, and target columns that the work row lacks stay
                // unset.
                if (row.Table.Columns.Contains(col.ColumnName))
                {
                    result[col] = row[col.ColumnName];
                }
            }
            // These overwrite anything copied above, so the in-stock columns always come from
            // inRow; for a stock-in row, row and inRow are the same row.
            Set(result, "FINSTOCKDATE", inRow["FINSTOCKDATE"]);
            Set(result, "FINSTOCKFORMID", inRow["FFORMID"]);
            Set(result, "FINSTOCKENTRYID", inRow["FENTRYID"]);
            Set(result, "FINSTOCKROWNO", inRow["FROWNO"]);
            Set(result, "FINSTOCKBILLNO", inRow["FBILLNO"]);
            Set(result, "FINVID", invId);
            Set(result, "FBASEQTY", baseQty);
            Set(result, "FUSEDQTY", usedQty);
            Set(result, "FREMAINQTY", remainQty);
            table.Rows.Add(result);
            return result;
        }

        private static void Set(DataRow row, string column, object value)
        {
            if (row.Table.Columns.Contains(column))
            {
                // A column the target table lacks is skipped, and null becomes a database null.
                row[column] = value ?? DBNull.Value;
            }
        }

        private static long ToLong(object value)
        {
            // A null or database null id reads as 0.
            return value == null || value is DBNull ? 0L : Convert.ToInt64(value);
        }

        /// <summary>The stock dimension of a row, as the balance table keys it (blank text, no date and no id alike).</summary>
        private static string DimKey(DataRow row)
        {
            // Example: a null lot and a blank lot give the same key, "A1 " matches "A1", and two
            // dates on the same day match whatever their times.
            return string.Join("|", DimColumns.Select(col =>
            {
                object value = row[col];
                if (value == null || value is DBNull)
                {
                    return "";
                }
                if (value is DateTime)
                {
                    return ((DateTime)value).ToString("yyyyMMdd");
                }
                return Convert.ToString(value).Trim();
            }));
        }
    }
}
