/*
 * Database lookups and writes for purchasing: price limits for price-list entries, bulk insertion
 * of assortment history rows, a status check on receive bills, purchase-order entry details, and a
 * set of supplier-insight figures, plus a business-log writer. The methods keep no fields and
 * share no state, so they can be called in any order. Each one builds SQL, runs it through DBUtils
 * with the caller's Context, and returns the raw result. The supplier-insight queries use the same
 * filters: document status 'C', a half-open range where FDATE is at least the start date and
 * before the end date, and a supplier matched by both number and master ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.PUR;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseNewService : IPurchaseNewService
    {
        /// <summary>
        /// 根据价目表分录ID获取价格上下限
        /// </summary>
        /// <param name="ctx">上下文环境</param>
        /// <param name="priceListEntryIds">价目表分录ID</param>
        /// <returns>价格上下限信息</returns>
        public List<PriceListLimitDataItem> GetPriceListLimitData(Context ctx, List<int> priceListEntryIds)
        {
            // An ID with no matching entry adds nothing to the result. Because the lookup is an
            // inner join against the split ID list, an ID that appears twice in the input returns
            // its row twice.
            List<PriceListLimitDataItem> list = new List<PriceListLimitDataItem>();
            // Only the ID count is formatted into the text, and it only sizes the cardinality
            // hint. The IDs themselves are passed through the @FID table parameter and split by
            // fn_StrSplit.
            string sql = string.Format(@"select TR.FENTRYID,TR.FDOWNPRICE,TR.FUPPRICE
                            from t_PUR_PriceListEntry tr 
                            inner join  (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',',1)) b) tb on tr.fentryid=tb.fid ", priceListEntryIds.Count());
            List<SqlParam> parameters = new List<SqlParam>
                {
                  new SqlParam("@FID", KDDbType.udt_inttable, priceListEntryIds.ToArray())
                };
            using (var reader = DBUtils.ExecuteReader(ctx, sql, parameters))
            {

                while (reader.Read())
                {
                    // FENTRYID is read as Int64, even though the input IDs are int. The two prices
                    // are converted with Convert.ToDecimal, which expects non-null column values.
                    list.Add(new PriceListLimitDataItem()
                    {
                        PriceListEntryId = Convert.ToInt64(reader["FENTRYID"]),
                        DownPrice = Convert.ToDecimal(reader["FDOWNPRICE"]),
                        UpPrice = Convert.ToDecimal(reader["FUPPRICE"]),
                    });

                }
            }
            return list;
        }
        public void SaveAssortReqHistory(Context ctx, AssortReqHistoryArg arg)
        {
            // The parameter names must match the DataTable column names below, because BulkInserts
            // binds each row's values to this statement.
            string sql = @" INSERT INTO T_PUR_ASSORTREQHISTORY(FID,FSOURCEBILL,FSOURCEBILLNO,FSOURCEROWNO,FSOURCEENTRYID,FCREATEDATE,FCREATORID)
VALUES(@FID,@FSOURCEBILL,@FSOURCEBILLNO,@FSOURCEROWNO,@FSOURCEENTRYID,@FCREATEDATE,@FCREATORID) ";
            // The DataTable is named after the target table and has one column per INSERT
            // parameter.
            DataTable dt = new DataTable("T_PUR_ASSORTREQHISTORY");
            dt.Columns.Add("FID", typeof(string));//主表ID
            dt.Columns.Add("FSOURCEBILL", typeof(string));//原始单据
            dt.Columns.Add("FSOURCEBILLNO", typeof(string));//原始单号
            dt.Columns.Add("FSOURCEROWNO", typeof(long));//原始单行号
            dt.Columns.Add("FSOURCEENTRYID", typeof(long));//原始单子单据体ID
            dt.Columns.Add("FCREATEDATE", typeof(DateTime));//创建日期
            dt.Columns.Add("FCREATORID", typeof(long));//创建人
                                       
            foreach (AssortReqHistoryEntry entry in arg.Entrys)
            {
                // The row is filled by position, so indexes 0 to 6 depend on the order in which
                // the columns were added above. Reordering the Columns.Add calls without changing
                // these indexes would put values in the wrong columns.
                DataRow dr = dt.NewRow();
                // Every row gets its own sequential GUID as FID, with the dashes removed to give a
                // 32-character hex string.
                dr[0] = SequentialGuid.NewGuid().ToString().Replace("-", "");
                // SourceBill, CreateDate and CreateId come from the argument, not the entry, so
                // all rows written in one call share them.
                dr[1] = arg.SourceBill;
                dr[2] = entry.SourceBillNO;
                dr[3] = entry.SourceRowNo;
                dr[4] = entry.SourceEntryId;
                dr[5] = arg.CreateDate;
                dr[6] = arg.CreateId;
                dt.Rows.Add(dr);
            }
            DBUtils.BulkInserts(ctx, sql, "", dt);
        }

        /// <summary>
        /// 获取暂存状态的收料通知单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billIds"></param>
        /// <returns></returns>
        public DynamicObjectCollection GetHavenotSaveScpRecBills(Context ctx, List<long> billIds)
        {
            // When the list is null or empty, the method returns null rather than an empty
            // collection, so callers must check for null.
            if (billIds == null || billIds.Count == 0)
            {
                return null;
            }
            // The IDs are longs joined into an IN list, so only numeric text reaches the SQL. Only
            // bills whose fdocumentstatus is 'Z' are returned, which is the state the summary
            // calls temporarily saved.
            string sql = string.Format(@"select fid,fdocumentstatus from t_pur_receive where fid in ({0}) And fdocumentstatus='Z' ", string.Join(",", billIds));
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, new SqlParam[0]);
        }

        public DynamicObjectCollection GetPoBkInfoByEntryIds(Context ctx, string[] entryIds)
        {
            // Each requested entry is joined to its order header. FID and FBILLID both hold the
            // header ID, because the join makes TE.FID equal TH.FID. Rows come back with the
            // newest header ID first, then in entry sequence order.
            string sql = string.Format(@"select TH.FBILLNO,TE.FSEQ,TE.FMATERIALID,TE.FAUXPROPID,TE.FENTRYID AS FBILLENTRYID,TH.FID,TE.FUNITID,TE.FQTY,TE.FAUXPROPID,TE.FID AS FBILLID
                        from T_PUR_POORDERENTRY TE
                        inner join T_PUR_POORDER TH ON TE.FID=TH.FID
                        inner join  (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',',1)) b) tb on TE.fentryid=tb.fid 
                        order by TH.fid desc,TE.fseq
                        ", entryIds.Count());
            // The string IDs are passed as an int-table parameter, the same way
            // GetPriceListLimitData passes its IDs.
            List<SqlParam> parameters = new List<SqlParam>
                {
                  new SqlParam("@FID", KDDbType.udt_inttable, entryIds)
                };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }

        public DynamicObjectCollection GetSupplierInsight(Context ctx, string SupplierNum, string SupplierMasterId)
        {
            // The user's locale LCID is formatted into the join as an integer, so only names and
            // short names for that locale are returned. DISTINCT removes duplicate rows when
            // several supplier records share the number and master ID.
            string sql = string.Format(@"SELECT DISTINCT T1.FNUMBER,T2.FNAME,T2.FSHORTNAME FROM T_BD_SUPPLIER T1 
INNER JOIN T_BD_SUPPLIER_L T2 ON T1.FSUPPLIERID = T2.FSUPPLIERID AND T2.FLOCALEID = {0}
WHERE T1.FNUMBER = @FNUMBER AND T1.FMASTERID = @FMASTERID", ctx.UserLocale.LCID.ToString());
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
            };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }

        public string GetSIPurchaseAmount(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // Despite the method's name, this returns the supplier's rank, not an amount. The
            // inner query groups every supplier with audited orders in the range and numbers them
            // by total local-currency order amount, largest first. For example, totals of 500, 300
            // and 100 give ranks 1, 2 and 3, so the supplier with 300 gets "2". The supplier
            // filter is applied only in the outer query. Moving it inside the ranking query would
            // make every supplier rank 1. ROW_NUMBER gives tied totals different ranks.
            string sql = string.Format(@"
SELECT FRANK FROM (
SELECT T3.FMASTERID,T3.FNUMBER,ROW_NUMBER() OVER (ORDER BY SUM(T2.FBILLALLAMOUNT_LC) DESC) FRANK
FROM T_PUR_POORDER T1 INNER JOIN T_PUR_POORDERFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE
GROUP BY T3.FMASTERID,T3.FNUMBER) T0
WHERE T0.FNUMBER = @FNUMBER AND T0.FMASTERID = @FMASTERID", ctx.UserLocale.LCID.ToString());
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            // "0" is passed as the default, which is what callers see when the supplier has no
            // audited orders in the range and so is not ranked.
            return DBUtils.ExecuteScalar(ctx, sql, "0", parameters.ToArray());
        }

        public DynamicObjectCollection GetSIRecentTransInfo(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // TOP 1 with this ordering returns at most one row: the latest audited order in the
            // range, with a tie on date going to the higher bill number. The date is returned as a
            // YYYY-MM-DD string.
            string sql = string.Format(@"
SELECT TOP 1 T1.FBILLNO,TO_CHAR(T1.FDATE,'YYYY-MM-DD') FDATE,T2.FBILLALLAMOUNT_LC
FROM T_PUR_POORDER T1 INNER JOIN T_PUR_POORDERFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE 
AND T3.FNUMBER = @FNUMBER AND T3.FMASTERID = @FMASTERID
ORDER BY T1.FDATE DESC,T1.FBILLNO DESC
");
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }

        public DynamicObjectCollection GetSITransDetail(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // SUM(1) counts the audited orders, and FAMOUNT totals their local-currency amounts.
            // Grouping by the single supplier gives at most one row. When no orders match, the
            // collection has no rows rather than a row of zeros.
            string sql = string.Format(@"
SELECT SUM(1) FSUMROW,SUM(T2.FBILLALLAMOUNT_LC) FAMOUNT 
FROM T_PUR_POORDER T1 INNER JOIN T_PUR_POORDERFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE 
AND T3.FNUMBER = @FNUMBER AND T3.FMASTERID = @FMASTERID
GROUP BY T3.FMASTERID,T3.FNUMBER
");
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }


        public string GetSIInstockAmount(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // This follows the same pattern as GetSITransDetail, but totals audited inbound-stock
            // documents. With no matching documents the GROUP BY yields no row, so the "0" default
            // below is returned.
            string sql = string.Format(@"
SELECT SUM(T2.FBILLALLAMOUNT_LC) FAMOUNT 
FROM T_STK_INSTOCK T1 INNER JOIN T_STK_INSTOCKFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE 
AND T3.FNUMBER = @FNUMBER AND T3.FMASTERID = @FMASTERID
GROUP BY T3.FMASTERID,T3.FNUMBER
");
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteScalar(ctx, sql, "0", parameters.ToArray());
        }
        public string GetSIReturnAmount(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // This is the same totalling pattern, applied to the T_PUR_MRB documents and their
            // finance table.
            string sql = string.Format(@"
SELECT SUM(T2.FBILLALLAMOUNT_LC) FAMOUNT 
FROM T_PUR_MRB T1 INNER JOIN T_PUR_MRBFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE 
AND T3.FNUMBER = @FNUMBER AND T3.FMASTERID = @FMASTERID
GROUP BY T3.FMASTERID,T3.FNUMBER
");
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteScalar(ctx, sql, "0", parameters.ToArray());
        }
        public string GetSIPayAmount(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // This is the same totalling pattern for payables. Unlike the other totals, it sums
            // FALLAMOUNT instead of a _LC column.
            string sql = string.Format(@"
SELECT SUM(T2.FALLAMOUNT) FAMOUNT 
FROM T_AP_PAYABLE T1 INNER JOIN T_AP_PAYABLEFIN T2 ON T1.FID = T2.FID
INNER JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T1.FSUPPLIERID
WHERE T1.FDOCUMENTSTATUS = 'C' AND T1.FDATE >= @STARTDATE AND T1.FDATE < @ENDATE 
AND T3.FNUMBER = @FNUMBER AND T3.FMASTERID = @FMASTERID
GROUP BY T3.FMASTERID,T3.FNUMBER
");
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteScalar(ctx, sql, "0", parameters.ToArray());
        }

        public DynamicObjectCollection GetSISupplierArr(Context ctx, string SupplierNum, string SupplierMasterId, DateTime StartDate, DateTime EndDate)
        {
            // This computes the on-time arrival rate. Each order entry in range counts once as
            // due. It counts as late if any linked inbound has a date after the delivery date. It
            // also counts as late if it has no inbound and the delivery date is before the day
            // after EndDate. MAX merges multiple inbounds, so one late receipt marks the entry
            // late. An entry with no receipt that is not yet due counts as on time. The rate is
            // on-time × 100 / due, rounded to two places, so 3 on time out of 4 gives 75. With no
            // entries the rate is 0.
            string sql = string.Format(@"
SELECT SUM(FDUEORDERBATNUMQTY) FDUEQTY,SUM(FLATEDELBATNUMQTY) FLATEQTY,SUM(FONTIMEDELBATNUMQTY) FONTIMEQTY,
(CASE WHEN SUM(FDUEORDERBATNUMQTY) <> 0 THEN ROUND(SUM(FONTIMEDELBATNUMQTY)*100/SUM(FDUEORDERBATNUMQTY),2) ELSE 0 END) FARRRATE FROM (
SELECT M.FNUMBER FSUPPLIERNUMBER,M.FENTRYID,M.FLATEDELBATNUMQTY,1-M.FLATEDELBATNUMQTY FONTIMEDELBATNUMQTY,M.FDUEORDERBATNUMQTY FROM ( 
SELECT SUP.FNUMBER,B.FENTRYID,MAX(CASE WHEN K.FDATE IS NULL AND @FENDDATE > (BD.FDELIVERYDATE) THEN 1 
WHEN K.FDATE > (BD.FDELIVERYDATE) THEN 1  ELSE 0 END) FLATEDELBATNUMQTY, 1 FDUEORDERBATNUMQTY
FROM  T_PUR_POORDERENTRY B         
INNER JOIN T_PUR_POORDER DDD ON DDD.FID=B.FID
INNER JOIN T_BD_SUPPLIER SUP ON DDD.FSUPPLIERID=SUP.FSUPPLIERID   
INNER JOIN T_PUR_POORDERENTRY_D  BD ON B.FENTRYID=BD.FENTRYID  
LEFT JOIN (SELECT S.FPOORDERENTRYID FENTRYID,S.FBASEUNITQTY,SSS.FDATE FROM T_STK_INSTOCKENTRY S
INNER JOIN T_STK_INSTOCK SSS ON SSS.FID=S.FID 
WHERE SSS.FCANCELSTATUS = 'A' AND SSS.FDOCUMENTSTATUS <> 'Z') K
 ON K.FENTRYID = B.FENTRYID
WHERE DDD.FDOCUMENTSTATUS = 'C' AND DDD.FDATE >= @STARTDATE AND DDD.FDATE < @ENDATE 
AND SUP.FNUMBER = @FNUMBER AND SUP.FMASTERID = @FMASTERID
GROUP BY B.FENTRYID,SUP.FNUMBER ) M ) T
GROUP BY FSUPPLIERNUMBER ");
            // The dates are cut to whole days, and the end is moved to the next midnight. Orders
            // dated any time on EndDate therefore fall inside the range, and the same cutoff
            // decides whether an unreceived entry is overdue.
            List<SqlParam> parameters = new List<SqlParam>() {
                        new SqlParam("@FENDDATE", KDDbType.DateTime, EndDate.Date.AddDays(1)),
                        new SqlParam("@STARTDATE", KDDbType.DateTime, StartDate.Date),
                        new SqlParam("@ENDATE", KDDbType.DateTime, EndDate.Date.AddDays(1)),
                        new SqlParam("@FNUMBER", KDDbType.String, SupplierNum),
                        new SqlParam("@FMASTERID", KDDbType.Int64, SupplierMasterId)
                    };
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, parameters.ToArray());
        }

        public void LogPurBusInfo(Context ctx, string key, string data, string msg)
        {
            // Any exception inside the try is logged under "SCM" instead of thrown, so a failed
            // log write does not interrupt the caller's business flow.
            try
            {
                // Each row gets a new GUID string as FLOGID, so repeated calls with identical key,
                // data and message still create separate rows.
                string sql = "insert into T_PUR_BUSLOG (FLOGID, FMSG,FDATA,FKEY) values(@FLOGID,@msg,@data,@key)";
                // Null, empty and whitespace-only values are stored as empty strings. Longer
                // values are cut to their first 2000 characters. The same rule is applied to data
                // and key below.
                if (string.IsNullOrWhiteSpace(msg))
                {
                    msg = string.Empty;
                }
                else if (msg.Length > 2000)
                {
                    msg = msg.Substring(0, 2000);
                }

                if (string.IsNullOrWhiteSpace(data))
                {
                    data = string.Empty;
                }
                else if (data.Length > 2000)
                {
                    data = data.Substring(0, 2000);
                }

                if (string.IsNullOrWhiteSpace(key))
                {
                    key = string.Empty;
                }
                else if (key.Length > 2000)
                {
                    key = key.Substring(0, 2000);
                }
                List<SqlParam> sqlParams = new List<SqlParam>()
                {
                    new SqlParam("@FLOGID", KDDbType.String, Guid.NewGuid().ToString()),
                    new SqlParam("@msg", KDDbType.String, msg),
                    new SqlParam("@data", KDDbType.String, data),
                    new SqlParam("@key", KDDbType.String, key)
                };
                // The insert runs as a single statement with named parameters, so the message,
                // data and key text is never spliced into the SQL.
                DBUtils.Execute(ctx, sql, sqlParams);
            }
            catch (Exception ex)
            {
                Logger.Error("SCM", "LogPurBusInfo Error:" + ex.Message, ex);
            }
        }
    }
}
