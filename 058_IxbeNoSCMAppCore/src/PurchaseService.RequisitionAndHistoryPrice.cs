/*
 * Helpers for the purchase service that work directly on the database and on loaded bill objects:
 * rewriting the link rows and source-bill fields of purchase requisition entries, reloading
 * requisitions and renumbering their entry rows, and several read-only price and tax lookups. The
 * two requisition update methods share one pattern: read rows with a parameterised query into an
 * in-memory DataTable, then send that table back through a single batch UPDATE.
 * ResortPurRequisitionEntryRow loads bills through GetPurRequisition and renumbers each entry
 * collection with ResortEntry. SetQueryBasis and GetHistoryPriceQueryBasis write and read the same
 * system-profile row, keyed by category 'PUR', key 'PURHistoryPrice' and the purchase
 * organisation. UpDatePurReqentry_R must drop the session temp tables that the business-flow load
 * creates, and it does so only after its query has used them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Reads every link row of the entries that belong to the given requisition bill ids,
        /// copies each row into a DataTable, then writes the same column values back through one
        /// batch update. An empty id array, or bills with no link rows, gives an empty table, and
        /// nothing is written.
        /// </summary>
        private void UpdatePurReqEntryLK(Context ctx, long[] primaryKeyValues, string OpType) {
            // The id list is bound as a table parameter and expanded by fn_StrSplit. The array
            // length is formatted into the cardinality hint text, so three ids give
            // "cardinality(tmp 3)".
            string sqlString = string.Format(@" SELECT b.FENTRYID, b.FSTABLEID, b.FSBILLID, b.FSID, b.FLINKTRACKERID, b.FLINKSSTATE,
b.FLINKAMOUNT, b.FLNKTRACKERID, b.FLNKSSTATE, b.FLNKAMOUNT, b.FFLOWID,
b.FFLOWLINEID, b.FRULEID, b.FSTABLENAME, b.FBASEUNITQTY, b.FBASEUNITQTYOLD
FROM T_PUR_REQENTRY_LK b 
INNER JOIN t_pur_reqentry c ON b.FENTRYID = c.FENTRYID
INNER JOIN (select /*+ cardinality(tmp {0})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp)tm1 on tm1.fid=c.fid ", primaryKeyValues.Length);
            // Columns added by name alone are of type string, so each reader value is held as
            // text. The KDDbType given in each AddSetExpression below decides how it is sent back
            // to the database.
            DataTable tableLink = new DataTable();
            tableLink.Columns.Add("FENTRYID");
            tableLink.Columns.Add("FSTABLEID");
            tableLink.Columns.Add("FSBILLID");
            tableLink.Columns.Add("FSID");
            tableLink.Columns.Add("FLINKTRACKERID");
            tableLink.Columns.Add("FLINKSSTATE");
            tableLink.Columns.Add("FLINKAMOUNT");
            tableLink.Columns.Add("FLNKTRACKERID");
            tableLink.Columns.Add("FLNKSSTATE");
            tableLink.Columns.Add("FLNKAMOUNT");
            tableLink.Columns.Add("FFLOWID");
            tableLink.Columns.Add("FFLOWLINEID");
            tableLink.Columns.Add("FRULEID");
            tableLink.Columns.Add("FSTABLENAME");
            tableLink.Columns.Add("FBASEUNITQTY");
            tableLink.Columns.Add("FBASEUNITQTYOLD");
            SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, primaryKeyValues);
            // The using block disposes the reader before the batch update runs, so the read and
            // the write never hold the connection at the same time.
            using (IDataReader rs = DBUtils.ExecuteReader(ctx, sqlString, sqlParam)) {
                while (rs.Read()) {
                    DataRow myRow = tableLink.NewRow();
                    myRow["FENTRYID"] = rs["FENTRYID"];
                    myRow["FSTABLEID"] = rs["FSTABLEID"];
                    myRow["FSBILLID"] = rs["FSBILLID"];
                    myRow["FSID"] = rs["FSID"];
                    myRow["FLINKTRACKERID"] = rs["FLINKTRACKERID"];
                    myRow["FLINKSSTATE"] = rs["FLINKSSTATE"];
                    myRow["FLINKAMOUNT"] = rs["FLINKAMOUNT"];
                    myRow["FLNKTRACKERID"] = rs["FLNKTRACKERID"];
                    myRow["FLNKSSTATE"] = rs["FLNKSSTATE"];
                    myRow["FLNKAMOUNT"] = rs["FLNKAMOUNT"];
                    myRow["FFLOWID"] = rs["FFLOWID"];
                    myRow["FFLOWLINEID"] = rs["FFLOWLINEID"];
                    myRow["FRULEID"] = rs["FRULEID"];
                    myRow["FSTABLENAME"] = rs["FSTABLENAME"];
                    myRow["FBASEUNITQTY"] = rs["FBASEUNITQTY"];
                    myRow["FBASEUNITQTYOLD"] = rs["FBASEUNITQTYOLD"];
                    tableLink.Rows.Add(myRow);
                }
            }
            // The guard skips BatchUpdate when the query returned no link rows.
            if (tableLink.Rows.Count > 0) {
                // BatchSqlParam builds one update per DataTable row. Each AddSetExpression pairs a
                // table column with a DataTable column of the same name.
                BatchSqlParam batchParamLink = new BatchSqlParam("T_PUR_REQENTRY_LK", tableLink);
                batchParamLink.AddSetExpression("FSTABLEID", KDDbType.Int64, "FSTABLEID");
                batchParamLink.AddSetExpression("FSBILLID", KDDbType.String, "FSBILLID");
                batchParamLink.AddSetExpression("FSID", KDDbType.String, "FSID");
                batchParamLink.AddSetExpression("FLINKTRACKERID", KDDbType.String, "FLINKTRACKERID");
                batchParamLink.AddSetExpression("FLINKSSTATE", KDDbType.String, "FLINKSSTATE");
                batchParamLink.AddSetExpression("FLINKAMOUNT", KDDbType.Decimal, "FLINKAMOUNT");
                batchParamLink.AddSetExpression("FLNKTRACKERID", KDDbType.String, "FLNKTRACKERID");
                batchParamLink.AddSetExpression("FLNKSSTATE", KDDbType.String, "FLNKSSTATE");
                batchParamLink.AddSetExpression("FLNKAMOUNT", KDDbType.Decimal, "FLNKAMOUNT");
                batchParamLink.AddSetExpression("FFLOWID", KDDbType.String, "FFLOWID");
                batchParamLink.AddSetExpression("FFLOWLINEID", KDDbType.Int64, "FFLOWLINEID");
                batchParamLink.AddSetExpression("FRULEID", KDDbType.String, "FRULEID");
                batchParamLink.AddSetExpression("FSTABLENAME", KDDbType.String, "FSTABLENAME");
                batchParamLink.AddSetExpression("FBASEUNITQTY", KDDbType.Decimal, "FBASEUNITQTY");
                batchParamLink.AddSetExpression("FBASEUNITQTYOLD", KDDbType.Decimal, "FBASEUNITQTYOLD");
                // Each row's FSID value selects the link rows whose FENTRYID equals it.
                batchParamLink.AddWhereExpression("FENTRYID", KDDbType.Int64, "FSID");
                DBUtils.BatchUpdate(ctx, batchParamLink);
            }
        }

        /// <summary>
        /// 操作后事件中回写t_pur_reqentry_r中的源单编号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="primaryKeyValues"></param>
        /// <param name="OpType">操作类型</param>
        private void UpDatePurReqentry_R(Context ctx, long[] primaryKeyValues, string OpType) {
            // Loads business-flow instance data for the requisitions, including history, then
            // copies source bill type and number between requisition entries. The instance data
            // arrives as session temp tables, and the SQL joins against them by name.
            using (SessionScope sessionScope = new SessionScope()) {
                // Form "PUR_Requisition", entity "FEntity" and the bill ids decide which flow
                // instances are loaded.
                var args = new Kingdee.BOS.Core.BusinessFlow.ServiceArgs.ReadInstDatasWithHisArgs("PUR_Requisition", "FEntity", primaryKeyValues);
                var instService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.IBusinessFlowDataService>();
                var instResult = instService.LoadInstDatasWithHis(ctx, args);
                // Instance rows whose source table is T_PUR_ReqEntry are matched to entries by
                // FSID, and the instance's FTID, aliased as FENTRYID, becomes the row that is
                // written. DISTINCT keeps one update per target, source type and number
                // combination when several instance or history rows repeat it.
                string sqlString = string.Format(@" SELECT  distinct c.FTID as FENTRYID,b.FSRCBILLTYPEID,b.FSRCBILLNO
FROM   t_pur_reqentry_r b
INNER JOIN {0} c ON b.FENTRYID = c.FSID AND c.FSTABLENAME = 'T_PUR_ReqEntry'
INNER JOIN (select /*+ cardinality(tmp {1})*/fid from TABLE(fn_StrSplit(@FID, ',', 1)) tmp )tm1 on tm1.fid=b.FID ", instResult.TmpTableEntry, primaryKeyValues.Length);
                DataTable tableLink = new DataTable();
                tableLink.Columns.Add("FENTRYID");
                tableLink.Columns.Add("FSRCBILLTYPEID");
                tableLink.Columns.Add("FSRCBILLNO");
                SqlParam sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, primaryKeyValues);
                using (IDataReader rs = DBUtils.ExecuteReader(ctx, sqlString, sqlParam)) {
                    while (rs.Read()) {
                        DataRow myRow = tableLink.NewRow();
                        myRow["FENTRYID"] = rs["FENTRYID"];
                        myRow["FSRCBILLTYPEID"] = rs["FSRCBILLTYPEID"];
                        myRow["FSRCBILLNO"] = rs["FSRCBILLNO"];
                        tableLink.Rows.Add(myRow);
                    }
                }
                if (tableLink.Rows.Count > 0) {
                    BatchSqlParam batchParamLink = new BatchSqlParam("t_pur_reqentry_r", tableLink);
                    // The row's FENTRYID, which came from FTID, picks the t_pur_reqentry_r row.
                    // Only FSRCBILLTYPEID and FSRCBILLNO are overwritten.
                    batchParamLink.AddWhereExpression("FENTRYID", KDDbType.Int64, "FENTRYID");
                    batchParamLink.AddSetExpression("FSRCBILLTYPEID", KDDbType.String, "FSRCBILLTYPEID");
                    batchParamLink.AddSetExpression("FSRCBILLNO", KDDbType.String, "FSRCBILLNO");
                    DBUtils.BatchUpdate(ctx, batchParamLink);
                }
                // The four temp tables named in the load result are dropped once the query and
                // update have used them. Moving these drops above the query would break the join
                // on TmpTableEntry.
                DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableAmount);
                DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableEntry);
                DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableInst);
                DBUtils.DropSessionTemplateTable(ctx, instResult.TmpTableMasterIds);
            } 
        }

        /// <summary>
        /// Turns the string keys into longs, where Convert.ToInt64 throws on a non-numeric key. It
        /// then loads the full requisition objects and renumbers the Seq field of each one's
        /// ReqEntry rows from 1. The renumbered objects are returned unsaved, so the caller must
        /// persist them.
        /// </summary>
        private DynamicObject[] ResortPurRequisitionEntryRow(Context ctx, string[] primaryKeyValues)
        {
            List<Object> objlist = new List<Object>();
            foreach (string key in primaryKeyValues)
            {
                // The ids are boxed into a List<Object> because GetPurRequisition passes them on
                // as an object array to IViewService.Load.
                objlist.Add(Convert.ToInt64(key));
            }
            var targetObjects= this.GetPurRequisition(ctx, objlist);
            foreach (var targetObject in targetObjects)
            {
                DynamicObjectCollection entry = targetObject["ReqEntry"] as DynamicObjectCollection;
                ResortEntry(entry);
            }
            return targetObjects;
        }

        /// <summary>
        /// Loads the form metadata for "PUR_Requisition" to get its dynamic object type, then asks
        /// the view service to load the bills with that type. The result is a DynamicObject array
        /// shaped by that metadata.
        /// </summary>
        private DynamicObject[] GetPurRequisition(Context ctx, List<Object> objlist)
        {
            var formMetadata = ServiceFactory.GetMetaDataService(ctx).Load(ctx, "PUR_Requisition", true) as FormMetadata;
            var businessInfo = formMetadata.BusinessInfo;
            var dataEntityType = businessInfo.GetDynamicObjectType();

            var viewService = ServiceHelper.GetService<IViewService>();

            return viewService.Load(ctx, objlist.ToArray(), dataEntityType);
        }

        /// <summary>
        /// Returns a two-element array ordered {lowest, highest}, the reverse of the method name.
        /// It covers one purchase organisation and one material, taken from price lists that are in
        /// force today. isIncludedTax chooses the tax-inclusive column ftaxprice or the plain
        /// column fprice.
        /// </summary>
        public decimal[] GetMaterialHighestAndLowestPrice(Context ctx, long PurchaseOrgId, long MaterialId, bool isIncludedTax) {
            string sqlString = string.Empty;
            if (isIncludedTax)
            {
                sqlString = "select isnull(max(ftaxprice),0) highestprice, isnull(min(ftaxprice),0) lowestprice from t_pur_pricelist a ";
            }
            else {
                sqlString = "select isnull(max(fprice),0) highestprice, isnull(min(fprice),0) lowestprice from t_pur_pricelist a ";
            }
            // The datediff filters compare whole days. They keep entries whose effective date is
            // today or earlier and whose expiry date is today or later, so a list expiring today
            // still counts.
            sqlString += @"
                    inner join t_pur_pricelistentry b on a.fid=b.fid 
                    where fdocumentstatus='C'
                    and fforbidstatus='A'
                    and datediff(d,b.FEFFECTIVEDATE,GETDATE())>=0
                    and datediff(d,b.fexpirydate,GETDATE())<=0
                    and a.FCREATEORGID=@PurchaseOrgId
                    and b.fmaterialid=@MaterialId ";
            List<SqlParam> lstParams = new List<SqlParam>();
            lstParams.Add(new SqlParam("@PurchaseOrgId", KDDbType.Int64, PurchaseOrgId));
            lstParams.Add(new SqlParam("@MaterialId", KDDbType.Int64, MaterialId));
            // The array starts as {0, 0}, and that is the value returned if the reader yields no
            // row.
            var returnPrice = new decimal[2];
            using (var rs = DBUtils.ExecuteReader(ctx, sqlString, lstParams)) {
                // MAX and MIN without GROUP BY return exactly one row, and isnull turns "no
                // matching entries" into 0. With tax prices 10, 12 and 15 the result is {10, 15};
                // with no match it is {0, 0}.
                while (rs.Read()) {
                    returnPrice[0] = (Convert.ToDecimal(rs["lowestprice"]));
                    returnPrice[1] = Convert.ToDecimal(rs["highestprice"]);
                }
                rs.Close();
            }
            return returnPrice;
        }

        /// <summary>
        /// 判定纳税登记规则
        /// </summary>
        /// <returns></returns>
        public bool IsTaxrule(Context ctx, long suppplierId)
        {
            bool hasTaxType = true;
            // The t1.FTAXTYPE condition in WHERE drops the rows where the LEFT JOIN found no
            // finance record, so a supplier without one yields no row and the method returns
            // false.
            string sqlString = string.Format(@"SELECT t0.FSUPPLIERID, t1.FTAXTYPE FROM  T_BD_SUPPLIER t0  LEFT JOIN  T_BD_SUPPLIERFINANCE t1 ON t0.FSUPPLIERID=t1.FSUPPLIERID WHERE t0.FSUPPLIERID=@supplierId AND t1.FTAXTYPE=@taxType");
            List<SqlParam> lstParams = new List<SqlParam>()
            {
                new SqlParam("@supplierId",KDDbType.Int64,suppplierId),
                new SqlParam("@taxType",DbType.AnsiString,"9e855eb97bec43e7b50c3e0e0bf51210")
            };
            var afterFlag = DBUtils.ExecuteScalar(ctx, sqlString, 0, lstParams.ToArray());
            if (afterFlag <= 0)
            {
                hasTaxType = false;
            }
            else
            {
                hasTaxType = true;
            }
            return hasTaxType;
        }
        /// <summary>
        /// 根据税率规则方案获取对应的税率
        /// </summary>
        /// <returns></returns>
        public string SetTaxRate(Context ctx)
        {
            string returnValue = string.Empty;
            string sqlString = string.Format(@"SELECT TOP 1 t0.FTAXRATE,t3.FTAXRULEID  FROM   T_BD_TAXRATE t0  LEFT JOIN  T_BD_TAXMIXENTRY t1  ON  t0.FID=t1.FTAXRATEID LEFT JOIN T_BD_TAXRULETAXMIX t2 
          ON t2.FTAXMIXID=t1.FTAXMIXID LEFT JOIN T_BD_TAXRULECONDITION t3 ON t3.FTAXRULEID=t2.FTAXRULEID WHERE t3.FTAXRULEID=@ruleid AND t2.FTAXMIXID=@taxMixId ;");
            List<SqlParam> lstParams = new List<SqlParam>()
            {
                new SqlParam("@ruleid",KDDbType.Int64,250),
                new SqlParam("@taxMixId",KDDbType.Int64,1)
            };
            using (var rs = DBUtils.ExecuteReader(ctx, sqlString, lstParams))
            {
                while (rs.Read())
                {
                    // If several rows came back, the last one read would win. TOP 1 limits the
                    // result to a single row.
                    returnValue = rs["FTAXRATE"].ToString();
                }
                rs.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// Overwrites Seq with 1, 2, 3 and so on in the collection's current order. Rows holding
        /// Seq 2, 5 and 7 become 1, 2 and 3, and an empty collection is left as it is.
        /// </summary>
        private void ResortEntry(DynamicObjectCollection entry)
        {
            int index = 1;
            foreach (DynamicObject row in entry)
            {
                row["Seq"] = index++;
            }
        }

        /// <summary>
        /// 获取历史价
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataSource">数据源类型：A采购订单，B采购发票，C采购合同</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="materialIds"></param>
        /// <param name="purOrgId">采购组织</param>
        /// <param name="settleCurrId">结算币别</param>
        /// <returns></returns>
        public DynamicObjectCollection GetHistoryPrice(Context ctx, string dataSource,
            DateTime dateFrom, DateTime dateTo,
            string materialIds, long purOrgId, long settleCurrId)
        {
            // A null or blank id list returns null rather than an empty collection, so callers
            // must check for null.
            if (string.IsNullOrWhiteSpace(materialIds))
            {
                return null;
            }

            // The user's locale id is formatted into every *_L join, so names come back in that
            // locale only. Because those joins are LEFT JOINs, a missing translation gives a null
            // name but keeps the row.
            int location = ctx.UserLocale.LCID;
            var sb = new StringBuilder();
            // Splits on commas and removes duplicates, so "5,7,5" becomes ["5","7"], and the count
            // of 2 is what the cardinality hints receive. An empty segment such as in "5,,7" stays
            // in the list as an empty string.
            string[] materialIdValues = materialIds.Split(',').Distinct().ToArray();

            // An ordinal comparison is case-sensitive, so "a" matches none of the three branches.
            if (string.CompareOrdinal(dataSource, "A") == 0)
            {
                sb.Clear();
                // In all three branches the column aliases produce the same result shape, so
                // callers can read FDATE, FQTY, FTAXPRICE, FPRICE, FISINCLUDEDTAX and the rest
                // without knowing the source. Source "A" reads purchase orders.
                sb.AppendLine("SELECT T0.FBILLNO,TB.FNAME FBILLTYPE, T2.FMATERIALID,T4.FNUMBER FMATERIALNUMBER,T5.FNAME FMATERILNAME ,T5.FSPECIFICATION ");
                sb.AppendLine(" ,T0.FDATE, T6.FNAME FPRICEUNIT,T1.FSETTLECURRID FCURRENCYID,T7.FNAME FCURRENCYNAME,T2.FQTY,T2.FUnitId,T3.FPRICEUNITQTY,T3.FPriceUnitId,");
                sb.AppendLine("  T3.FTAXPRICE , T3.FPRICE , ");
                sb.AppendLine("  T3.FTAXRATE,T3.FAMOUNT,T3.FALLAMOUNT ,T1.FISINCLUDEDTAX,T0.FSUPPLIERID,TS.FNAME FSUPPLIERNAME,P.FPRICEDIGITS,P.FAMOUNTDIGITS ");
                sb.AppendLine(" FROM T_PUR_POORDER T0");
                sb.AppendLine(" LEFT JOIN T_PUR_POORDERFIN T1  ON T1.FID=T0.FID");
                sb.AppendLine(" LEFT JOIN  T_PUR_POORDERENTRY T2 ON T0.FID=T2.FID");
                sb.AppendLine(" LEFT JOIN T_PUR_POORDERENTRY_F T3 ON T3.FENTRYID=T2.FENTRYID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL T4 ON T4.FMATERIALID=T2.FMATERIALID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL_L T5 ON T5.FMATERIALID=T4.FMATERIALID ");
                sb.AppendLine(string.Format(" AND T5.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_UNIT_L T6 ON T6.FUNITID=T3.FPRICEUNITID ");
                sb.AppendLine(string.Format("  AND T6.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY P ON P.FCURRENCYID=T1.FSETTLECURRID ");
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY_L T7 ON T7.FCURRENCYID=T1.FSETTLECURRID ");
                sb.AppendLine(string.Format("  AND T7.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER_L TS ON TS.FSUPPLIERID=T0.FSUPPLIERID ");
                sb.AppendLine(string.Format("  AND TS.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BAS_BILLTYPE_L TB ON TB.FBILLTYPEID=T0.FBILLTYPEID ");
                sb.AppendLine(string.Format("  AND TB.FLOCALEID={0}", location));
                // purOrgId and settleCurrId are longs formatted straight into the text. The
                // currency filter uses the settlement currency on the finance header.
                sb.AppendLine(string.Format(" WHERE T0.FPURCHASEORGID={0} AND T1.FSETTLECURRID={1} ", purOrgId, settleCurrId));
                sb.AppendLine(string.Format(" AND exists (select /*+ cardinality(b {0})*/ 1 from TABLE(fn_StrSplit(@FID,',',1))b where b.FID = T2.FMATERIALID ) ", materialIdValues.Length));
                sb.AppendLine(" AND T0.Fdate>=@FDateFrom AND T0.Fdate<=@FDateTo ");
                // Keeps only bills in status 'C' and rows with a non-zero quantity. A row is
                // dropped only when both its price and its tax price are zero.
                sb.AppendLine(" AND T0.FDOCUMENTSTATUS='C' AND T2.FQTY<>0 AND (T3.FPRICE!=0 OR T3.FTAXPRICE!=0)");
                // Newest bills come first, and bills on the same date are ordered by bill number,
                // descending.
                sb.AppendLine(" ORDER BY T0.FDATE DESC, T0.FBILLNO DESC");
            }
            else if (string.CompareOrdinal(dataSource, "B") == 0)
            {
                sb.Clear();
                // Source "B" reads purchase invoices. The output FDATE is the invoice date, while
                // the date-range filter below uses T0.Fdate.
                sb.AppendLine("SELECT T0.FBILLNO,TB.FNAME FBILLTYPE, T1.FMATERIALID, T4.FNUMBER FMATERIALNUMBER,T5.FNAME FMATERILNAME ,T5.FSPECIFICATION ,T0.FINVOICEDATE as FDATE");
                // An invoice row carries only the price quantity and price unit, so FQTY and
                // FPRICEUNITQTY both come from FPRICEQTY, and FUnitId from FPRICEUNITID.
                sb.AppendLine(" ,T6.FNAME FPRICEUNIT,T0.FCURRENCYID,T7.FNAME FCURRENCYNAME,T1.FPRICEQTY FQTY, T1.FPRICEUNITID FUnitId,T1.FPRICEQTY FPRICEUNITQTY,T1.FPRICEUNITID, ");
                sb.AppendLine("  T1.FAUXTAXPRICE FTAXPRICE,T1.FAUXPRICE FPRICE,T1.FTAXRATE,T1.FAMOUNTFOR FAMOUNT,T1.FALLAMOUNTFOR FALLAMOUNT, T0.FISTAX FISINCLUDEDTAX,T0.FSUPPLIERID,TS.FNAME FSUPPLIERNAME,P.FPRICEDIGITS,P.FAMOUNTDIGITS");
                sb.AppendLine(" FROM T_IV_PURCHASEIC T0");
                sb.AppendLine(" LEFT JOIN T_IV_PURCHASEICENTRY T1  ON T1.FID=T0.FID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL T4 ON T4.FMATERIALID=T1.FMATERIALID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL_L T5 ON T5.FMATERIALID=T1.FMATERIALID");
                sb.AppendLine(string.Format(" AND T5.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_UNIT_L T6 ON T6.FUNITID=T1.FPRICEUNITID");
                sb.AppendLine(string.Format("  AND T6.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY P ON P.FCURRENCYID=T0.FCURRENCYID ");
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY_L T7 ON T7.FCURRENCYID=T0.FCURRENCYID  ");
                sb.AppendLine(string.Format("  AND T7.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER_L TS ON TS.FSUPPLIERID=T0.FSUPPLIERID ");
                sb.AppendLine(string.Format("  AND TS.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BAS_BILLTYPE_L TB ON TB.FBILLTYPEID=T0.FBILLTYPEID ");
                sb.AppendLine(string.Format("  AND TB.FLOCALEID={0}", location));
                sb.AppendLine(string.Format(" WHERE T0.FPURCHASEORGID={0} AND T0.FCURRENCYID={1} ", purOrgId, settleCurrId));
                sb.AppendLine(string.Format(" AND exists (select /*+ cardinality(b {0})*/ 1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = T1.FMATERIALID ) ", materialIdValues.Length));
                sb.AppendLine(" AND T0.Fdate>=@FDateFrom AND T0.Fdate<=@FDateTo ");
                sb.AppendLine(" AND T0.FDOCUMENTSTATUS = 'C' AND T1.FPRICEQTY <> 0 AND (T1.FAUXPRICE !=0 OR T1.FAUXTAXPRICE != 0)");
                sb.AppendLine(" ORDER BY T0.FDATE DESC, T0.FBILLNO DESC");
            }

            else if (string.CompareOrdinal(dataSource, "C") == 0)
            {
                sb.Clear();
                // Source "C" reads purchase contracts, with the same joins and filters as the
                // order branch, applied to the contract tables.
                sb.AppendLine("SELECT T0.FBILLNO,TB.FNAME FBILLTYPE, T2.FMATERIALID,T4.FNUMBER FMATERIALNUMBER,T5.FNAME FMATERILNAME ,T5.FSPECIFICATION ");
                sb.AppendLine(" ,T0.FDATE, T6.FNAME FPRICEUNIT,T1.FSETTLECURRID FCURRENCYID,T7.FNAME FCURRENCYNAME,T2.FQTY,T2.FUnitId,T3.FPRICEUNITQTY,T3.FPriceUnitId,");
                sb.AppendLine("  T3.FTAXPRICE , T3.FPRICE , ");
                sb.AppendLine("  T3.FTAXRATE,T3.FAMOUNT,T3.FALLAMOUNT ,T1.FISINCLUDEDTAX,T0.FSUPPLIERID,TS.FNAME FSUPPLIERNAME,P.FPRICEDIGITS,P.FAMOUNTDIGITS ");
                sb.AppendLine(" FROM T_PUR_CONTRACT T0");
                sb.AppendLine(" LEFT JOIN T_PUR_CONTRACTFIN T1  ON T1.FID=T0.FID");
                sb.AppendLine(" LEFT JOIN  T_PUR_CONTRACTENTRY T2 ON T0.FID=T2.FID");
                sb.AppendLine(" LEFT JOIN T_PUR_CONTRACTENTRY_F T3 ON T3.FENTRYID=T2.FENTRYID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL T4 ON T4.FMATERIALID=T2.FMATERIALID");
                sb.AppendLine(" LEFT JOIN T_BD_MATERIAL_L T5 ON T5.FMATERIALID=T4.FMATERIALID ");
                sb.AppendLine(string.Format(" AND T5.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_UNIT_L T6 ON T6.FUNITID=T3.FPRICEUNITID ");
                sb.AppendLine(string.Format("  AND T6.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY P ON P.FCURRENCYID=T1.FSETTLECURRID ");
                sb.AppendLine(" LEFT JOIN T_BD_CURRENCY_L T7 ON T7.FCURRENCYID=T1.FSETTLECURRID ");
                sb.AppendLine(string.Format("  AND T7.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BD_SUPPLIER_L TS ON TS.FSUPPLIERID=T0.FSUPPLIERID ");
                sb.AppendLine(string.Format("  AND TS.FLOCALEID={0}", location));
                sb.AppendLine(" LEFT JOIN T_BAS_BILLTYPE_L TB ON TB.FBILLTYPEID=T0.FBILLTYPEID ");
                sb.AppendLine(string.Format("  AND TB.FLOCALEID={0}", location));
                sb.AppendLine(string.Format(" WHERE T0.FPURCHASEORGID={0} AND T1.FSETTLECURRID={1} ", purOrgId, settleCurrId));
                sb.AppendLine(string.Format(" AND exists (select /*+ cardinality(b {0})*/ 1 from TABLE(fn_StrSplit(@FID,',',1)) b where b.FID = T2.FMATERIALID ) ", materialIdValues.Length));
                sb.AppendLine(" AND T0.Fdate>=@FDateFrom AND T0.Fdate<=@FDateTo ");
                sb.AppendLine(" AND T0.FDOCUMENTSTATUS='C' AND T2.FQTY<>0 AND (T3.FPRICE!=0 OR T3.FTAXPRICE!=0)");
                sb.AppendLine(" ORDER BY T0.FDATE DESC, T0.FBILLNO DESC");
            }

            // Any dataSource other than "A", "B" or "C" leaves the builder empty, and the method
            // returns null.
            if (string.IsNullOrWhiteSpace(sb.ToString()))
            {
                return null;
            }

            // The deduplicated id strings are bound to @FID for fn_StrSplit. The date bounds are
            // inclusive on both ends because of >= and <=.
            SqlParam[] parameters = new SqlParam[]{
				new SqlParam("@FID", DbType.String
                   , materialIdValues ),
				new SqlParam("@FDateFrom", KDDbType.DateTime
                   , dateFrom ),
				new SqlParam("@FDateTo", KDDbType.DateTime
                   , dateTo ) };
            // Returns one DynamicObject per matching entry row, in the ORDER BY sequence. The
            // collection comes back empty when nothing matches.
            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString(), null, null, CommandType.Text, parameters);
        }

        /// <summary>
        /// Stores queryBasis as the history-price setting for one purchase organisation. It updates
        /// the system-profile row if one exists, or inserts a new one with 0 for the account book,
        /// policy and system columns.
        /// </summary>
        public void SetQueryBasis(Context ctx, string queryBasis, long purOrgId)
        {
            string sql = string.Empty;
            sql = string.Format("SELECT 1 FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'PUR' AND FORGID = {0} AND FKEY = 'PURHistoryPrice' ", purOrgId);
            //检查数据库中历史价参数方案是否存在
            if (DBUtils.ExecuteScalar<int>(ctx, sql, 0) == 1)
            {
                sql = string.Format(@"UPDATE T_BAS_SYSTEMPROFILE SET FVALUE = @FValue 
WHERE FCATEGORY = 'PUR' AND FORGID = {0} AND FKEY = 'PURHistoryPrice'", purOrgId);
            }
            else
            {
                sql = string.Format(@"INSERT INTO T_BAS_SYSTEMPROFILE(FCATEGORY,FORGID,FACCOUNTBOOKID,FKEY,FVALUE,FACCTPOLICYID,FACCTSYSTEMID)
VALUES ('PUR',{0},0,'PURHistoryPrice',@FValue,0,0)", purOrgId);
            }

            List<SqlParam> valueParams = new List<SqlParam>()
            {
                new SqlParam("@FValue", KDDbType.String, queryBasis ?? string.Empty)
            };
            DBUtils.Execute(ctx, sql, valueParams);
        }

        /// <summary>
        /// Reads back the value that SetQueryBasis stores under the same category, key and
        /// organisation. It returns an empty string when no row exists, and Convert.ToString also
        /// turns a NULL FVALUE into an empty string.
        /// </summary>
        public string GetHistoryPriceQueryBasis(Context ctx,long purOrgId)
        {
            //获取数据库中历史价的参数方案
            string sql = string.Format(@"SELECT FVALUE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'PUR' AND FORGID = {0} AND FKEY = 'PURHistoryPrice'", purOrgId);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
            {
                // Only the first row is read. SetQueryBasis updates an existing row instead of
                // inserting a second one.
                if (reader.Read())
                {
                    string queryBasis = Convert.ToString(reader["FVALUE"]);

                    reader.Close();
                    return queryBasis;
                }
                return string.Empty;
            }
        }
    }
}
