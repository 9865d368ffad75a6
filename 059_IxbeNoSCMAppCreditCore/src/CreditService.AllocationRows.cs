/*
 * Writes write-off rows and refreshes occupied credit through temporary tables. Partition rows
 * grouped in a dictionary are flattened into a DataTable and bulk-inserted into a caller-named
 * temp table. Credit occupation is rebuilt in three steps: the AR temp table is cleared and
 * refilled with summed credit-use amounts per archive entry, the amounts are converted to the
 * entry's currency, and the converted totals are merged back onto the archive temp table.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using System.Data;
using IxbeNo.SCM.Core.CRE;

namespace IxbeNo.SCM.App.Credit.Core
{
    /// <summary>通过指定核算维度查询指定日期信用数据服务</summary>
    public partial class CreditService:ICreditService
    {
        #region 依据核销毁写入核销源单核销明细
        /// <summary>
        /// 将核销源单的核到信息写入指定的临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dctPartRow">key：formId:131441_BillId:10</param>
        private void WriteAllocationRowToTable(Context ctx, Dictionary<string, List<CREPartionRow>> dctPartRow,string tmpwriteTable)
        {
            DataTable dt = CreateAllocationRowDataTable(tmpwriteTable);
            // Every list in the dictionary is copied row by row. The keys are not used here.
            InsertAllocationDtData(dctPartRow, dt);
            DBUtils.BulkInserts(ctx, "", "", dt);
        }
        private void InsertAllocationDtData(Dictionary<string, List<CREPartionRow>> dctPartRow, DataTable dt)
        {
            DataRow row;
            foreach (List<CREPartionRow> dctrow in dctPartRow.Values)
            {
                foreach (CREPartionRow crePartionRow in dctrow)
                {

                    row = dt.NewRow();

                    row["FSOURCEFROMID"] = crePartionRow.FormId;
                    row["FSRCBILLID"] = crePartionRow.BillId;
                    row["FSRCENTRYID"] = crePartionRow.EntryId;
                    // Every row written by this path gets the fixed type "1".
                    row["FTYPE"] = "1";
                    row["FCURWRITTENOFFAMOUNTFOR"] = crePartionRow.appAmount;
                    dt.Rows.Add(row);
                }
            }
        }
        /// <summary>
        /// Builds an empty DataTable named after the target temp table. The columns match the
        /// insert's fields: bill and entry ids are long, and the amount is decimal.
        /// </summary>
        private DataTable CreateAllocationRowDataTable(string tmpDbName)
        {
            DataTable dt = new DataTable(tmpDbName);
            DataColumn col = new DataColumn();
            col.DataType = typeof(string);
            col.ColumnName = "FSOURCEFROMID";
            dt.Columns.Add(col);

            col = new DataColumn();
            col.DataType = typeof(long);
            col.ColumnName = "FSRCBILLID";
            dt.Columns.Add(col);

            col = new DataColumn();
            col.DataType = typeof(long);
            col.ColumnName = "FSRCENTRYID";
            dt.Columns.Add(col);

            col = new DataColumn();
            col.DataType = typeof(string);
            col.ColumnName = "FTYPE";
            dt.Columns.Add(col);
            col = new DataColumn();
            col.DataType = typeof(decimal);
            col.ColumnName = "FCURWRITTENOFFAMOUNTFOR";
            dt.Columns.Add(col);

            return dt;
        }
        /// <summary>
        /// Get-or-add: an unknown key is registered with a new empty list. Rows a caller then adds
        /// to the returned list therefore appear in the dictionary.
        /// </summary>
        private List<CREPartionRow> GetBillPartionRow(Dictionary<string, List<CREPartionRow>> dctPartRow, string key)
        {
            List<CREPartionRow> lstRow = new List<CREPartionRow>();
            if (dctPartRow.ContainsKey(key))
            {
                lstRow = dctPartRow[key];
            }
            else
            {
                dctPartRow.Add(key, lstRow);
            }
            return lstRow;
        }
        #endregion
        #region 更新信控占用
        public void UpdateCreditOccupyAmount(Context ctx,UpdateCreditArgs args)
        {
            // Clears the AR temp table first so rows from an earlier call are not summed again.
            DBUtils.Execute(ctx, string.Format("DELETE {0}",args.creditARTmpTable));
            // Sums nonzero credit-use amounts for each distinct archive entry and each scope, org,
            // department, object and currency. The archive entry's own currency is stored as the
            // destination currency. Example: detail rows of 100 and 50 in the same group give one
            // row of 150, and a row of 0 is skipped.
            string sql = string.Format(@"INSERT INTO {0}(FCTRLSCOPE,FORGID,FDEPTID,FOBJECTTYPE,FOBJECTID,FARCHIVEENTRYID,FCURRENCYID,FDESTCURRENCYID,FAMOUNTFOR)
SELECT T2.FCTRLSCOPE, T2.FORGID, T2.FDEPTID, T2.FOBJECTTYPE, T3.FOBJECTID, T1.FARCHIVEENTRYID, T2.FCURRENCYID, T3.FCURRENCYID, SUM(T2.FCREDITAMOUNT)  
FROM (SELECT DISTINCT FARCHIVEENTRYID FROM {1}) T1
JOIN T_CRE_CREDITUSEDETAIL T2 ON T1.FARCHIVEENTRYID = T2.FARCHIVEENTRYID
JOIN T_CRE_CUSTARCHIVESENTRY T3 ON T1.FARCHIVEENTRYID = T3.FENTRYID
WHERE T2.FCREDITAMOUNT <> 0
GROUP BY T2.FCTRLSCOPE, T2.FORGID, T2.FDEPTID, T2.FOBJECTTYPE, T3.FOBJECTID, T1.FARCHIVEENTRYID, T2.FCURRENCYID, T3.FCURRENCYID",args.creditARTmpTable,args.creditArcheiveTmpTable);
            DBUtils.Execute(ctx, sql);

            // The merge below sums FDESTAMOUNTFOR, which the insert does not fill, so this
            // conversion must run before it.
            TransferCurrencyAmount(ctx,args.creditARTmpTable);
            //update
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                // Matches the other branch except for the trailing semicolon, which SQL Server
                // needs to end a MERGE. Only matched entries are updated. An entry whose amounts
                // were all zero has no AR rows, so it keeps its previous FOCCUPYCREDIT.
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FOCCUPYCREDIT = TT.FDESTAMOUNTFOR",args.creditArcheiveTmpTable,args.creditARTmpTable);
            }
            else
            {
                sql = string.Format(@"/*dialect*/ 
MERGE INTO {0} LT USING (SELECT FARCHIVEENTRYID,SUM(FDESTAMOUNTFOR) AS FDESTAMOUNTFOR
        FROM {1} GROUP BY FARCHIVEENTRYID) TT ON (LT.FARCHIVEENTRYID=TT.FARCHIVEENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FOCCUPYCREDIT = TT.FDESTAMOUNTFOR;",args.creditArcheiveTmpTable, args.creditARTmpTable);
            }
            DBUtils.Execute(ctx, sql);
        }
        #endregion
        public long GetTableCount(Context ctx,string tableName)
        {
             var strSql = string.Format(@"SELECT COUNT(1) FCOUNT FROM {0}", tableName);
             // COUNT always returns one row, so an empty table gives 0.
             return DBUtils.ExecuteScalar<long>(ctx, strSql, 0L, new SqlParam[]{});
        }
    }
}
