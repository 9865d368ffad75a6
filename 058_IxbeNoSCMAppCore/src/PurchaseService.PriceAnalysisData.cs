/*
 * Builds the rows of a purchase price analysis in a temporary report table by running generated
 * SQL over a second temporary table of filtered price rows, both keyed by a run sequence value.
 * GetFilter produces the condition text used to load the filtered table. GetMidData inserts one
 * grouped row per organization, material, unit and optional supplier and business type, with high,
 * low and average prices plus current price list and discount values. GetFinalData then fills in
 * latest, largest-volume, smallest-volume, annual and predicted prices on those rows, truncating
 * and reloading the filtered table twice along the way. GetFinalData therefore relies on
 * GetMidData having run first for the same seq.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.PUR;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public partial class PurchaseService : IPurchaseService
    {
        /// <summary>
        /// Inserts into tmpMidRptTbl one row per group of filtered rows with this seq; the single
        /// statement is collected in sqlList and run by DBUtils.ExecuteBatch at the end.
        /// </summary>
        private void GetMidData(Context ctx, string seq, PurchasePriceAnalyzeFilterArgs args, string tmpMidRptTbl, string tmpFilterRptTbl)
        {
            // The flags below shape every statement: isOrderPrice is true only for PurchaseOrder,
            // PurchaseInStock and Payable, the sources that carry a business type, and colName
            // switches every price column between tax-inclusive and tax-exclusive.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sqlBuilder = new StringBuilder();

            // 是否单据价格
            bool isOrderPrice = StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseOrder") || StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseInStock") || StringUtils.EqualsIgnoreCase(args.PriceSource, "Payable");
            // 是否供应商物料关系价格
            bool isMaterialSupplier = args.PriceDimension.Equals("MaterialSupplier");
            // 是否动态平均价
            bool isAVGPrice = StringUtils.EqualsIgnoreCase(args.AveragePriceType, "MovingAveragePrice");
            // 是否含税价取值
            string colName = args.IsIncludeTax ? "FTAXPRICE" : "FPRICE";

            // 当前系统时间
            DateTime systemDateTime = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);

            // The insert column list, the SELECT list and the GROUP BY list each repeat the
            // supplier and business type blocks under the same flags, so a column added to one
            // needs matching changes in the others, in the same position.
            sqlBuilder.AppendLine(string.Format(" INSERT INTO {0} ( ", tmpMidRptTbl));
            sqlBuilder.AppendLine(" FSEQ, FUNIQUEID, FPURCHASEORGID, FPURCHASEORGNAME, ");
            sqlBuilder.AppendLine(" FMATERIALID, FMATERIALNUMBER, FMATERIALNAME, FSPECIFICATION, ");
            sqlBuilder.AppendLine(" FMATERIALGROUPID, FMATERIALGROUPNAME, "); // 物料分组
            //增加数据源字段
            sqlBuilder.AppendLine(" FPRICEUNITID, FPRICEUNITNAME, FPRICELISTCURR, FPRICELISTCURRNAME,FPRICELISTPRICE, FPRICEDIGITS, ");
            sqlBuilder.AppendLine(" FLOCALCURRENCYID, FCURRENCYID, ");
            sqlBuilder.AppendLine(" FMATERIALCATEGORYID, FMATERIALCATEGORYNAME, ");
            sqlBuilder.AppendLine(" FPRICESOURCE, FDISCOUNTRATE, FHIGHESTPRICE, FLOWESTPRICE, ");
            if (isMaterialSupplier)
            {
                sqlBuilder.AppendLine(" FSUPPLIERID, FSUPPLIERNUMBER, FSUPPLIERNAME, ");
            }
            if (isOrderPrice)
            {
                sqlBuilder.AppendLine(" FBUSINESSTYPE,FBUSINESSTYPENAME, ");
            }
            sqlBuilder.AppendLine(" FAVERAGEPRICE )");
            sqlBuilder.AppendLine(" SELECT ");
            // NEWID gives each inserted row a distinct FUNIQUEID, which GetFinalData later uses as
            // the key when writing predicted prices back.
            sqlBuilder.AppendLine(" FILTERTBL.FSEQ, NEWID(), FILTERTBL.FPURCHASEORGID, FILTERTBL.FPURCHASEORGNAME, ");
            sqlBuilder.AppendLine(" FILTERTBL.FMATERIALID, FILTERTBL.FMATERIALNUMBER, FILTERTBL.FMATERIALNAME, FILTERTBL.FSPECIFICATION, ");
            sqlBuilder.AppendLine(" FILTERTBL.FMATERIALGROUPID, FILTERTBL.FMATERIALGROUPNAME, ");
            // The price list price is aggregated with MAX because several active list entries can
            // match one material and unit; list currency and its localized name are grouping keys,
            // so a material priced in two list currencies yields two rows.
            sqlBuilder.AppendFormat(" FILTERTBL.FPRICEUNITID, FILTERTBL.FPRICEUNITNAME, TPRICEL.FCURRENCYID, TPRICEL.FNAME,MAX(TPRICEL.{0}) AS FPRICELISTPRICE, FILTERTBL.FPRICEDIGITS, ", colName);
            // FCURRENCYID is the requested currency, written as a literal from args.CurrencyId
            // after FormatIdList normalizes it, not a value read from the joined tables.
            sqlBuilder.AppendFormat(" FILTERTBL.FLOCALCURRENCYID, {0} AS FCURRENCYID, ", FormatIdList(args.CurrencyId));
            sqlBuilder.AppendLine(" FILTERTBL.FMATERIALCATEGORYID, FILTERTBL.FMATERIALCATEGORYNAME, ");
            sqlBuilder.AppendLine(" FILTERTBL.FPRICESOURCE, MAX(TPDLE.FDISCOUNTRATE) AS FDISCOUNTRATE, ");
            sqlBuilder.AppendFormat(" MAX(FILTERTBL.{0}) AS FHIGHESTPRICE, MIN(FILTERTBL.{0}) AS FLOWESTPRICE, ", colName);
            if (isMaterialSupplier)
            {
                sqlBuilder.AppendLine(" FILTERTBL.FSUPPLIERID, FILTERTBL.FSUPPLIERNUMBER, FILTERTBL.FSUPPLIERNAME, ");
            }
            if (isOrderPrice)
            {
                sqlBuilder.AppendLine("FILTERTBL.FBUSINESSTYPE, FILTERTBL.FBUSINESSTYPENAME,");
            }
            if (isAVGPrice)
            {
                // Moving average weights each price by its price-unit quantity: price 10 with
                // quantity 2 and price 20 with quantity 3 give (20 + 60) / 5 = 16. When the total
                // quantity is zero the divisor becomes 1, so the result is the raw sum of price
                // times quantity rather than a division by zero.
                sqlBuilder.AppendFormat(" (SUM(FILTERTBL.{0} * FILTERTBL.FPRICEUNITQTY) / CASE WHEN SUM(ISNULL(FILTERTBL.FPRICEUNITQTY,0)) = 0 THEN 1 ELSE SUM(FILTERTBL.FPRICEUNITQTY) END) AS FAVERAGEPRICE", colName);
            }
            else
            {
                // The simple average ignores quantities; the same prices 10 and 20 give 15.
                sqlBuilder.AppendFormat(" AVG(FILTERTBL.{0}) AS FAVERAGEPRICE ", colName);
            }
            sqlBuilder.AppendFormat(" FROM {0} FILTERTBL ", tmpFilterRptTbl);
            // TPRICEL holds price list entries from lists with document status 'C' and forbid
            // status 'A', and only entries with disable status 'B' and row audit status 'A'.
            sqlBuilder.AppendFormat("LEFT JOIN (SELECT FMATERIALID,FUNITID,FCREATEORGID,TPPL.FSUPPLIERID,TPPL.FCURRENCYID,TPPLBD.FNAME,{0}", colName);//增加取价来源相关字段
            sqlBuilder.AppendFormat(" FROM T_PUR_PRICELISTENTRY  TPPLE");//价目表分录
            sqlBuilder.AppendLine(" INNER JOIN T_PUR_PRICELIST TPPL ON TPPL.FID = TPPLE.FID AND TPPL.FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' ");//价目表明细
            sqlBuilder.AppendFormat("  LEFT JOIN T_BD_CURRENCY_L TPPLBD ON TPPLBD.FCURRENCYID = TPPL.FCURRENCYID AND TPPLBD.FLOCALEID = {0} ", ctx.UserLocale.LCID.ToString());//增加取价来源相关字段
            // The system time is embedded as a literal by DateTimeFormatUtils.ToKSQlFormat, and
            // both effective and expiry dates compare inclusively against that instant.
            sqlBuilder.AppendFormat(" WHERE TPPLE.FEFFECTIVEDATE <= {0} AND TPPLE.FEXPIRYDATE >= {0} AND TPPLE.FDISABLESTATUS = 'B' AND TPPLE.FROWAUDITSTATUS = 'A' ) TPRICEL ON ", DateTimeFormatUtils.ToKSQlFormat(systemDateTime));
            // Entries match on material and pricing unit, and on supplier only under the
            // material-supplier dimension; without that dimension, entries from any supplier feed
            // the MAX.
            sqlBuilder.AppendFormat("  TPRICEL.FMATERIALID = FILTERTBL.FMATERIALID AND FILTERTBL.FPRICEUNITID = TPRICEL.FUNITID {0}", isMaterialSupplier ? " AND TPRICEL.FSUPPLIERID = FILTERTBL.FSUPPLIERID" : "");

            // The discount rate is the MAX over discount entries that match material and unit and
            // whose date window covers the system time.
            sqlBuilder.AppendLine(" LEFT JOIN T_PUR_DISCOUNTLISTENTRY TPDLE ON TPDLE.FMATERIALID = FILTERTBL.FMATERIALID ");
            sqlBuilder.AppendFormat(" AND FILTERTBL.FPRICEUNITID = TPDLE.FUNITID AND TPDLE.FEFFECTIVEDATE <= {0} AND TPDLE.FEXPIRYDATE >= {0} ", DateTimeFormatUtils.ToKSQlFormat(systemDateTime));
            sqlBuilder.AppendFormat(" LEFT JOIN T_PUR_DISCOUNTLIST TPDL ON TPDL.FID = TPDLE.FID AND TPDL.FCREATEORGID = FILTERTBL.FPURCHASEORGID {0}", isMaterialSupplier ? " AND TPDL.FSUPPLIERID = FILTERTBL.FSUPPLIERID" : "");
            // Only rows of this seq are aggregated, so rows left in the filter table under other
            // seq values are not mixed in.
            sqlBuilder.AppendFormat(" WHERE FILTERTBL.FSEQ = '{0}' GROUP BY ", seq);
            // Every non-aggregated column in the SELECT list must appear in this GROUP BY,
            // including the joined list currency and name, or the statement fails.
            sqlBuilder.AppendLine(" FILTERTBL.FSEQ, FILTERTBL.FPURCHASEORGID, FILTERTBL.FPURCHASEORGNAME, FILTERTBL.FMATERIALID, TPRICEL.FCURRENCYID, TPRICEL.FNAME,");
            sqlBuilder.AppendLine(" FILTERTBL.FMATERIALNUMBER, FILTERTBL.FMATERIALNAME, FILTERTBL.FSPECIFICATION, FILTERTBL.FMATERIALGROUPID, FILTERTBL.FMATERIALGROUPNAME, ");
            sqlBuilder.AppendLine(" FILTERTBL.FPRICEUNITID, FILTERTBL.FPRICEUNITNAME, FILTERTBL.FPRICEDIGITS, FILTERTBL.FLOCALCURRENCYID, ");
            if (isMaterialSupplier)
            {
                sqlBuilder.AppendLine(" FILTERTBL.FSUPPLIERID, FILTERTBL.FSUPPLIERNUMBER, FILTERTBL.FSUPPLIERNAME, ");
            }
            if (isOrderPrice)
            {
                sqlBuilder.AppendLine("FILTERTBL.FBUSINESSTYPE, FILTERTBL.FBUSINESSTYPENAME,");
            }
            sqlBuilder.AppendLine(" FILTERTBL.FMATERIALCATEGORYID, FILTERTBL.FMATERIALCATEGORYNAME, FILTERTBL.FPRICESOURCE ");
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));

            sqlBuilder.Clear();

            DBUtils.ExecuteBatch(ctx, sqlList);
        }

        /// <summary>
        /// 计算最新价、批量价、年度价格及预测价
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="seq"></param>
        /// <param name="args"></param>
        /// <param name="tmpMidRptTbl"></param>
        /// <param name="tmpFilterRptTbl"></param>
        private void GetFinalData(Context ctx, string seq, PurchasePriceAnalyzeFilterArgs args, string tmpMidRptTbl, string tmpFilterRptTbl)
        {
            // Fills the remaining price columns of rows GetMidData created for this seq; each
            // MERGE only updates matched rows and never inserts, so groups absent from the mid
            // table are ignored.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder sqlBuilder = new StringBuilder();

            // 是否单据价格
            bool isOrderPrice = StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseOrder")
                || StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseInStock") || StringUtils.EqualsIgnoreCase(args.PriceSource, "Payable");
            // 是否供应商物料关系价格
            bool isMaterialSupplier = args.PriceDimension.Equals("MaterialSupplier");
            // 是否按动态平均价计算
            bool isAVGPrice = StringUtils.EqualsIgnoreCase(args.AveragePriceType, "MovingAveragePrice");
            // 含税价取值
            string colName = args.IsIncludeTax ? "FTAXPRICE" : "FPRICE";

            // Latest price: filtered rows are numbered per organization, material and optional
            // business type and supplier, newest FDATE first with FBILLNO descending as tie-break,
            // and the row numbered 1 supplies FLATESTPRICE.
            sqlBuilder.AppendLine(string.Format("MERGE INTO {0} TT USING ", tmpMidRptTbl));
            sqlBuilder.AppendFormat(" (SELECT A.FSEQ, A.FPURCHASEORGID, A.FMATERIALID, A.{0} ", colName);
            sqlBuilder.AppendLine(isOrderPrice ? " ,A.FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? " ,A.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" FROM (SELECT FSEQ, FPURCHASEORGID, FMATERIALID, {0} ", colName);
            sqlBuilder.AppendLine(isOrderPrice ? " ,FBUSINESSTYPE " : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? " ,FSUPPLIERID " : "");
            // The partition omits the pricing unit, so mid rows for one material in different
            // units receive the same latest price; two rows on the same date with bill numbers B1
            // and B2 make B2 the latest.
            sqlBuilder.AppendLine(string.Format(" ,ROW_NUMBER() OVER(PARTITION BY FPURCHASEORGID,FMATERIALID {0} {1} ORDER BY FDATE DESC, FBILLNO DESC) AS FROW FROM {2} WHERE FSEQ = '{3}') A ",
                isOrderPrice ? ",FBUSINESSTYPE" : "", isMaterialSupplier ? ",FSUPPLIERID" : "", tmpFilterRptTbl, seq));
            sqlBuilder.AppendFormat(" WHERE A.FROW = 1) LT ON (TT.FSEQ = LT.FSEQ AND TT.FPURCHASEORGID = LT.FPURCHASEORGID AND TT.FMATERIALID = LT.FMATERIALID {0} {1}) ",
                isOrderPrice ? " AND TT.FBUSINESSTYPE = LT.FBUSINESSTYPE " : "", isMaterialSupplier ? " AND TT.FSUPPLIERID = LT.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" WHEN MATCHED THEN UPDATE SET TT.FLATESTPRICE = LT.{0}", colName);
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));
            sqlBuilder.Clear();

            // 更新最大批量
            sqlBuilder.AppendLine(string.Format(" MERGE INTO {0} TT USING ", tmpMidRptTbl));
            // Largest-volume price: B finds each group's maximum FPRICEUNITQTY, A keeps the rows
            // with that quantity, and MAX takes the highest price among them. Quantity 5 at price
            // 9, 10 at price 8 and 10 at price 7 give 8.
            sqlBuilder.AppendFormat(" (SELECT C.FSEQ, C.FPURCHASEORGID, C.FMATERIALID,  MAX(C.{0}) AS {0} ", colName);
            sqlBuilder.AppendLine(isOrderPrice ? ",C.FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? ",C.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" FROM (SELECT DISTINCT A.FSEQ, A.FPURCHASEORGID, A.FMATERIALID, A.{0}", colName);
            sqlBuilder.AppendLine(isOrderPrice ? ",A.FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? ",A.FSUPPLIERID" : "");
            // Only B filters on seq, but A rows join only where their FSEQ equals B's, so other
            // runs' rows drop out. Rows with a null quantity never equal the maximum and are
            // skipped.
            sqlBuilder.AppendLine(string.Format(" FROM {2} A INNER JOIN (SELECT DISTINCT FSEQ, FPURCHASEORGID, FMATERIALID {0} {1}, MAX(FPRICEUNITQTY) AS FHUGESTVOLUME FROM {2} WHERE FSEQ = '{3}' GROUP BY FSEQ, FPURCHASEORGID, FMATERIALID {0} {1}) B ",
                isOrderPrice ? ", FBUSINESSTYPE" : "", isMaterialSupplier ? ", FSUPPLIERID" : "", tmpFilterRptTbl, seq));
            sqlBuilder.AppendLine(string.Format(" ON A.FSEQ = B.FSEQ AND A.FPURCHASEORGID = B.FPURCHASEORGID AND A.FMATERIALID = B.FMATERIALID {0} {1} AND A.FPRICEUNITQTY = B.FHUGESTVOLUME ",
                isOrderPrice ? "AND A.FBUSINESSTYPE = B.FBUSINESSTYPE" : "", isMaterialSupplier ? "AND A.FSUPPLIERID = B.FSUPPLIERID" : ""));
            sqlBuilder.AppendLine(string.Format(" ) C GROUP BY C.FSEQ, C.FPURCHASEORGID, C.FMATERIALID {0} {1} ) LT ON ",
                isOrderPrice ? ", C.FBUSINESSTYPE" : "", isMaterialSupplier ? ", C.FSUPPLIERID" : ""));
            sqlBuilder.AppendFormat(" (TT.FSEQ = LT.FSEQ AND TT.FPURCHASEORGID = LT.FPURCHASEORGID AND TT.FMATERIALID = LT.FMATERIALID {0} {1}) ",
                isOrderPrice ? " AND TT.FBUSINESSTYPE = LT.FBUSINESSTYPE " : "", isMaterialSupplier ? " AND TT.FSUPPLIERID = LT.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" WHEN MATCHED THEN UPDATE SET TT.FHUGESTVOLUMEPRICE = LT.{0}", colName);
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));
            sqlBuilder.Clear();

            // 更新最小批量
            sqlBuilder.AppendLine(string.Format(" MERGE INTO {0} TT USING ", tmpMidRptTbl));
            // Smallest-volume price mirrors the previous step with MIN on both quantity and price;
            // with the same data, quantity 5 is smallest and its price 9 is used.
            sqlBuilder.AppendFormat(" (SELECT C.FSEQ, C.FPURCHASEORGID, C.FMATERIALID, MIN(C.{0}) AS {0} ", colName);
            sqlBuilder.AppendLine(isOrderPrice ? ",C.FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? ",C.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" FROM (SELECT DISTINCT A.FSEQ, A.FPURCHASEORGID, A.FMATERIALID, A.{0} ", colName);
            sqlBuilder.AppendLine(isOrderPrice ? ",A.FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? ",A.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" FROM {2} A INNER JOIN (SELECT DISTINCT FSEQ, FPURCHASEORGID, FMATERIALID {0} {1}, MIN(FPRICEUNITQTY) AS FSMALLESTVOLUME FROM {2} WHERE FSEQ = '{3}' GROUP BY FSEQ, FPURCHASEORGID, FMATERIALID {0} {1}) B ",
                isOrderPrice ? ", FBUSINESSTYPE" : "", isMaterialSupplier ? ",FSUPPLIERID" : "", tmpFilterRptTbl, seq);
            sqlBuilder.AppendFormat(" ON A.FSEQ = B.FSEQ AND A.FPURCHASEORGID = B.FPURCHASEORGID AND A.FMATERIALID = B.FMATERIALID {0} {1} AND A.FPRICEUNITQTY = B.FSMALLESTVOLUME ",
                isOrderPrice ? "AND A.FBUSINESSTYPE = B.FBUSINESSTYPE" : "", isMaterialSupplier ? "AND A.FSUPPLIERID = B.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" ) C GROUP BY C.FSEQ, C.FPURCHASEORGID, C.FMATERIALID {0} {1} ) LT ON ",
                isOrderPrice ? ", C.FBUSINESSTYPE" : "", isMaterialSupplier ? ", C.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" (TT.FSEQ = LT.FSEQ AND TT.FPURCHASEORGID = LT.FPURCHASEORGID AND TT.FMATERIALID = LT.FMATERIALID {0} {1}) ",
                isOrderPrice ? " AND TT.FBUSINESSTYPE = LT.FBUSINESSTYPE " : "", isMaterialSupplier ? " AND TT.FSUPPLIERID = LT.FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" WHEN MATCHED THEN UPDATE SET TT.FSMALLESTVOLUMEPRICE = LT.{0}", colName);
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));
            sqlBuilder.Clear();
            // 导入后清理数据
            sqlList.Add(new SqlObject(string.Format("TRUNCATE TABLE {0}", tmpFilterRptTbl), new List<SqlParam>()));
            // The batch runs in list order, so the truncate follows all three merges.
            DBUtils.ExecuteBatch(ctx, sqlList);
            sqlList.Clear();
            // 导入近一年价格数据
            string strFilter = GetFilter(args, true);
            // GetFilterData is given that wider condition to refill tmpFilterRptTbl for this seq.
            GetFilterData(ctx, seq, args, strFilter, tmpFilterRptTbl);
            // 更新近一年价格数据
            sqlBuilder.AppendFormat(" MERGE INTO {0} TT USING ", tmpMidRptTbl);
            sqlBuilder.AppendFormat(" (SELECT DISTINCT FSEQ, FPURCHASEORGID, FMATERIALID ");
            sqlBuilder.AppendLine(isOrderPrice ? ",FBUSINESSTYPE" : "");
            sqlBuilder.AppendLine(isMaterialSupplier ? ",FSUPPLIERID" : "");
            sqlBuilder.AppendFormat(" ,MAX({0}) AS FANNUALHIGHESTPRICE, MIN({0}) AS FANNUALLOWESTPRICE ", colName);
            // Same weighting as the mid-table average, including the divisor of 1 when the total
            // quantity is zero.
            if (isAVGPrice)
            {
                sqlBuilder.AppendFormat(" ,SUM({0} * FPRICEUNITQTY) / CASE WHEN SUM(ISNULL(FPRICEUNITQTY,0)) = 0 THEN 1 ELSE SUM(FPRICEUNITQTY) END AS FANNUALAVERAGEPRICE ", colName);
            }
            else
            {
                sqlBuilder.AppendFormat(" ,AVG({0}) AS FANNUALAVERAGEPRICE ", colName);
            }
            sqlBuilder.AppendLine(string.Format(" FROM {0} WHERE FDATE >= {1} AND FDATE < {2} AND FSEQ = '{3}' GROUP BY FSEQ, FPURCHASEORGID, FMATERIALID {4} {5} ) LT ON ",
                tmpFilterRptTbl, DateTimeFormatUtils.ToKSQlFormat(new DateTime(args.EndDate.Year, 1, 1)), DateTimeFormatUtils.ToKSQlFormat(new DateTime(args.EndDate.Year + 1, 1, 1)), seq,
                isOrderPrice ? ", FBUSINESSTYPE" : "", isMaterialSupplier ? ", FSUPPLIERID" : ""));
            sqlBuilder.AppendFormat(" (TT.FSEQ = LT.FSEQ AND TT.FPURCHASEORGID = LT.FPURCHASEORGID AND TT.FMATERIALID = LT.FMATERIALID {0} {1}) ",
                isOrderPrice ? " AND TT.FBUSINESSTYPE = LT.FBUSINESSTYPE " : "", isMaterialSupplier ? " AND TT.FSUPPLIERID = LT.FSUPPLIERID" : "");
            sqlBuilder.AppendLine(" WHEN MATCHED THEN UPDATE SET TT.FANNUALHIGHESTPRICE = LT.FANNUALHIGHESTPRICE, TT.FANNUALLOWESTPRICE = LT.FANNUALLOWESTPRICE, TT.FANNUALAVERAGEPRICE = LT.FANNUALAVERAGEPRICE ");
            sqlList.Add(new SqlObject(sqlBuilder.ToString(), new List<SqlParam>()));
            sqlBuilder.Clear();
            // 导入后清理数据
            sqlList.Add(new SqlObject(string.Format("TRUNCATE TABLE {0}", tmpFilterRptTbl), new List<SqlParam>()));
            DBUtils.ExecuteBatch(ctx, sqlList);
            sqlList.Clear();
            // Prediction runs only for a positive PredictRange, counted in months.
            if (args.PredictRange > 0)
            {
                // 导入预测期间的数据
                args.EndDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                args.BeginDate = args.EndDate.Date.AddMonths(-args.PredictRange);
                // Without annual mode GetFilter uses the exact begin date and an exclusive bound
                // one day after the end date, so with PredictRange 3 the window runs from three
                // months ago through all of today.
                strFilter = GetFilter(args);
                GetFilterData(ctx, seq, args, strFilter, tmpFilterRptTbl);
                // 计算预测价
                Dictionary<string, decimal> dicPredict = new Dictionary<string, decimal>();
                decimal priceAVG = 0;
                decimal pricePredict = 0;
                // Each mid row of this seq is read with its unique id and keys; supplier and
                // business type are read even when the flags left them empty.
                string strSQL = string.Format("SELECT FUNIQUEID, FPURCHASEORGID, FMATERIALID, FSUPPLIERID, FBUSINESSTYPE FROM {0} WHERE FSEQ = '{1}'", tmpMidRptTbl, seq);
                using (IDataReader dr = DBUtils.ExecuteReader(ctx, strSQL))
                {
                    while (dr.Read())
                    {
                        // 3条平均价
                        int priceCount = 0;
                        decimal priceSum = 0;
                        pricePredict = 0;
                        decimal priceValue = 0;
                        string id = Convert.ToString(dr["FUNIQUEID"]);
                        long purOrgId = Convert.ToInt64(dr["FPURCHASEORGID"]);
                        long materialId = Convert.ToInt64(dr["FMATERIALID"]);
                        // A missing supplier becomes 0 and a missing business type a single space,
                        // matching the ISNULL defaults in the price query so rows without those
                        // keys still compare equal.
                        long supplierId = ObjectUtils.IsNullOrEmpty(dr["FSUPPLIERID"]) ? 0 : Convert.ToInt64(dr["FSUPPLIERID"]);
                        string businessType = ObjectUtils.IsNullOrEmpty(dr["FBUSINESSTYPE"]) ? " " : Convert.ToString(dr["FBUSINESSTYPE"]);
                        if (args.IsIncludeTax)
                        {
                            // Prices for the row's keys are read oldest first by FDATE then
                            // FBILLNO, skipping zero or null prices; the tax-inclusive column is
                            // aliased FPRICE so both branches are read the same way. The unit is
                            // not part of this match.
                            strSQL = string.Format("SELECT FTAXPRICE AS FPRICE FROM {0} WHERE FPURCHASEORGID = {1} AND FMATERIALID = {2} AND ISNULL(FSUPPLIERID, 0) = {3} AND ISNULL(FBUSINESSTYPE, N' ') = '{4}' " +
                                "AND ISNULL(FTAXPRICE, 0) > 0 AND FSEQ = '{5}' ORDER BY FDATE, FBILLNO ", tmpFilterRptTbl, purOrgId, materialId, supplierId, EscapeSqlText(businessType), seq);
                        }
                        else
                        {
                            strSQL = string.Format("SELECT FPRICE FROM {0} WHERE FPURCHASEORGID = {1} AND FMATERIALID = {2} AND ISNULL(FSUPPLIERID, 0) = {3} AND ISNULL(FBUSINESSTYPE, N' ') = '{4}' " +
                                "AND ISNULL(FPRICE, 0) > 0 AND FSEQ = '{5}' ORDER BY FDATE, FBILLNO ", tmpFilterRptTbl, purOrgId, materialId, supplierId, EscapeSqlText(businessType), seq);
                        }
                        // The first pass sums at most the three oldest prices; the loop breaks
                        // when a fourth row is reached.
                        using (IDataReader drPrice = DBUtils.ExecuteReader(ctx, strSQL))
                        {
                            while (drPrice.Read())
                            {
                                if (priceCount > 2)
                                {
                                    break;
                                }
                                priceSum += Convert.ToDecimal(drPrice["FPRICE"]);
                                priceCount ++;
                            }
                        }
                        // The divisor is the number of prices found, 1, 2 or 3. With no prices it
                        // is 3 over a zero sum, giving 0, and the second pass then reads no rows,
                        // so the prediction stays 0.
                        int count = (priceCount == 2) ? 2 : ((priceCount == 1) ? 1 : 3);
                        priceAVG = priceSum / count;
                        // The second pass re-runs the same query and smooths: each price weighs
                        // 0.7 against 0.3 for the running value, which is seeded by the average.
                        // Prices 10, 12, 14 and 16 give seed 12, then 10.6, 11.58, 13.274 and
                        // finally 15.1822 as the predicted price.
                        using (IDataReader drPrice = DBUtils.ExecuteReader(ctx, strSQL))
                        {
                            while (drPrice.Read())
                            {
                                priceValue = Convert.ToDecimal(drPrice["FPRICE"]);
                                pricePredict = priceValue * Convert.ToDecimal(0.7) + Convert.ToDecimal(0.3) * priceAVG;
                                priceAVG = pricePredict;
                            }
                        }
                        // pricePredict is reset for every mid row, so each id gets its own result;
                        // a repeated FUNIQUEID keeps its first value.
                        if (!dicPredict.ContainsKey(id))
                        {
                            dicPredict.Add(id, pricePredict);
                        }
                    }
                    // 更新预测价
                    foreach (string key in dicPredict.Keys)
                    {
                        // The decimal is written straight into the SQL text, and the row is found
                        // by the unique id assigned in GetMidData.
                        strSQL = string.Format("UPDATE {0} SET FPREDICTPRICE = {1} WHERE FUNIQUEID = '{2}'", tmpMidRptTbl, dicPredict[key], key);
                        sqlList.Add(new SqlObject(strSQL, new List<SqlParam>()));
                    }
                    // All prediction updates run in one batch after the reader loop; if the mid
                    // table has no rows for seq the batch is empty.
                    DBUtils.ExecuteBatch(ctx, sqlList);
                }
            }
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <param name="args"></param>
        /// <param name="isCalAnnualPrice"></param>
        /// <returns></returns>
        private string GetFilter(PurchasePriceAnalyzeFilterArgs args, bool isCalAnnualPrice = false)
        {
            // Returns condition text over the aliases TPP, TBS, TBM, TBMC and TBMG, which the
            // query that uses it must define; the organization condition has no leading AND and
            // every later condition starts with one.
            StringBuilder strBuilder = new StringBuilder();

            //价格来源
            if (StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseOrder") || StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseReceipt"))
            {
                strBuilder.AppendLine(string.Format(" TPP.FPURCHASEORGID IN ({0}) ", FormatIdList(args.PurchaseOrgId)));
            }
            else if (StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseInStock"))
            {
                strBuilder.AppendLine(string.Format(" TPP.FSTOCKORGID IN ({0}) ", FormatIdList(args.PurchaseOrgId)));
            }
            else if (StringUtils.EqualsIgnoreCase(args.PriceSource, "Payable"))// 采应付
            {
                strBuilder.AppendLine(string.Format(" TPP.FSETTLEORGID IN ({0}) ", FormatIdList(args.PurchaseOrgId)));
            }

            // Business type 'A' adds no restriction and any other value is matched exactly after
            // quote escaping; PurchaseReceipt gets no business type condition.
            if (StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseOrder") || StringUtils.EqualsIgnoreCase(args.PriceSource, "PurchaseInStock") || StringUtils.EqualsIgnoreCase(args.PriceSource, "Payable"))
            {
                strBuilder.AppendLine(StringUtils.EqualsIgnoreCase(args.BusinessType, "A") ? "" : string.Format(" AND TPP.FBUSINESSTYPE = '{0}' ", EscapeSqlText(args.BusinessType)));
            }
            // DocumentStatus 'A' adds nothing, 'B' keeps documents whose status is not 'C', and
            // any other value keeps only status 'C'.
            strBuilder.AppendLine(StringUtils.EqualsIgnoreCase(args.DocumentStatus, "A") ? "" : StringUtils.EqualsIgnoreCase(args.DocumentStatus, "B") ? " AND TPP.FDOCUMENTSTATUS <> 'C' " : " AND TPP.FDOCUMENTSTATUS = 'C' ");
            // DateTime.MinValue and DateTime.MaxValue act as open ends, so no bound is written for
            // them.
            if (args.BeginDate > DateTime.MinValue)
            {
                // In annual mode the lower bound moves back to 1 January of the begin year.
                strBuilder.AppendLine(string.Format(" AND TPP.FDATE >= {0} ", isCalAnnualPrice ? DateTimeFormatUtils.ToKSQlFormat(new DateTime(args.BeginDate.Year, 1, 1)) : DateTimeFormatUtils.ToKSQlFormat(args.BeginDate.Date)));
            }
            if (args.EndDate < DateTime.MaxValue)
            {
                // The upper bound is exclusive: the end date plus one day keeps every time on the
                // end date, and in annual mode 1 January of the following year keeps the whole end
                // year.
                strBuilder.AppendLine(string.Format(" AND TPP.FDATE < {0} ", isCalAnnualPrice ? DateTimeFormatUtils.ToKSQlFormat(new DateTime(args.EndDate.Year + 1, 1, 1)) : DateTimeFormatUtils.ToKSQlFormat(args.EndDate.Date.AddDays(1))));
            }
            // Supplier bounds apply only under the material-supplier dimension, each only when its
            // id is positive; they compare number text, so string order applies and '10' sorts
            // before '9'.
            if (StringUtils.EqualsIgnoreCase(args.PriceDimension, "MaterialSupplier"))
            {
                if (args.BeginSupplierId > 0)
                {
                    strBuilder.AppendLine(string.Format(" AND TBS.FNUMBER >= '{0}' ", EscapeSqlText(args.BeginSupplierNumber)));
                }
                if (args.EndSupplierId > 0)
                {
                    strBuilder.AppendLine(string.Format(" AND TBS.FNUMBER <= '{0}' ", EscapeSqlText(args.EndSupplierNumber)));
                }
            }
            // Material, category and group ranges work the same way: a positive id enables an
            // inclusive bound on the matching number.
            if (args.BeginMaterialId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBM.FNUMBER >= '{0}' ", EscapeSqlText(args.BeginMaterialNumber)));
            }
            if (args.EndMaterialId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBM.FNUMBER <= '{0}' ", EscapeSqlText(args.EndMaterialNumber)));
            }
            if (args.BeginMaterialCategoryId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBMC.FNUMBER >= '{0}' ", EscapeSqlText(args.BeginMaterialCategoryNumber)));
            }
            if (args.EndMaterialCategoryId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBMC.FNUMBER <= '{0}' ", EscapeSqlText(args.EndMaterialCategoryNumber)));
            }
            if (args.BeginMaterialGroupId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBMG.FNUMBER >= '{0}' ", EscapeSqlText(args.BeginMaterialGroupNumber)));
            }
            if (args.EndMaterialGroupId > 0)
            {
                strBuilder.AppendLine(string.Format(" AND TBMG.FNUMBER <= '{0}' ", EscapeSqlText(args.EndMaterialGroupNumber)));
            }

            return Convert.ToString(strBuilder);
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, so a'b
            // becomes a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的内码转换为数值列表文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string FormatIdList(object value)
        {
            // Normalizes a comma-separated id list: each part is trimmed and parsed as a long with
            // invariant culture, so " 12, 0034" becomes "12,34".
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(text))
            {
                // Blank input is returned without any parsing.
                return text;
            }
            string[] parts = text.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                // A part that is not an integer, including an empty part from a trailing comma,
                // makes long.Parse throw, so only digits reach the IN lists.
                parts[i] = long.Parse(parts[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            }
            return string.Join(",", parts);
        }
    }
}
