/*
 * Fills the auxiliary shared cost columns of the temporary simulated-product table named by args,
 * working through three sources in turn, chosen by each row's FTHISSUBEXPSOURCE: 'A' takes
 * purchase price lists, 'B' takes approved payables and 'C' takes approved outsourcing purchase
 * orders. Each section first zeroes expense, currency and tax expense for its own rows. It runs
 * its MERGE statements only when that reset touched at least one row. Every merge updates only
 * rows whose FERPCLSID is '3' and whose supply org and product master match the source. Sources A
 * and C each run two merges, split by whether the material's auxiliary properties affect price.
 * When args.GetTaxPrice is set, a last step copies tax expense over expense for the whole table.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        #region 计算辅助税金
        /// <summary>
        /// 获取辅助分摊成本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void GetReCalProductSubPriceInfo(Context ctx, ReCalcSimulateParameter args)
        {
            //tmp_simulateproduct 
            string simulatTable = args.TmpSimulateProductTableName;

            // The database server's clock is read, not the local machine's, so the price-list
            // validity window below follows the server's day.
            ITimeService service = ServiceHelper.GetService<ITimeService>();
            // This one timestamp feeds both day bounds of the source A merges, so the two passes
            // test against the same day.
            DateTime serverTime = service.GetSystemDateTime(ctx);
            #region 采购数据
            //采购 
            string updateSql = string.Format("UPDATE {0} SET FTHISSUBEXPENSE=0,FTHISSUBCURRENCYID=0,FTHISSUBTAXEXPENSE=0 WHERE FTHISSUBEXPSOURCE='{1}'",
                simulatTable, "A");
            // Execute returns the affected row count. Zero means the table has no 'A' rows, and
            // both price-list merges are skipped. The reset leaves FTHISSUBPRICEUNITID untouched,
            // so a row that finds no price keeps its earlier unit with a zero expense.
            int result = DBUtils.Execute(ctx, updateSql);
            //根据采购价目表的价格对辅助分摊成本赋值
            if (result > 0)
            {
                // Prices are normalised per unit of coefficient, and a coefficient of 0 is read as
                // 1. For example, FPRICE 120 with coefficient 100 gives 1.2. Entries come from the
                // price list's own use org and also from each org it is issued to, through the
                // UNION ALL. ROW_NUMBER keeps one row per org and master: the highest
                // FDEFPRICELISTID first, then the latest approve date. The GROUP BY includes
                // currency and unit, so when two currencies tie on that order, which one wins is
                // not fixed. This pass covers only materials whose auxiliary properties do not
                // affect price.
                string mergeSql =
                    @"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID='3' AND LT.FTHISSUBEXPSOURCE='{1}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE";
                // Placeholder {2} is the end of today and {3} is the start of today. An entry
                // therefore qualifies if its effective date is on or before today's end and its
                // expiry date is on or after today's start, which means it is valid at some point
                // today.
                string sql =
                    string.Format(mergeSql, simulatTable, "A"
                    , DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(serverTime))
                    , DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(serverTime)));
                // This pass leaves rows for price-affecting materials at zero, and the
                // auxiliary-property pass below fills those.
                DBUtils.Execute(ctx, sql);

                //(辅助属性控制价格)根据采购价目表的价格对辅助分摊成本赋值
                sql =
                    @"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FAUXPROPID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID='3'  AND LT.FTHISSUBEXPSOURCE='{1}') 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE";
                // This pass covers only materials whose auxiliary properties affect price, the set
                // the previous merge excluded. The match also requires equal FAUXPROPID. Its
                // ROW_NUMBER partitions by org, master and FAUXPROPID, so each auxiliary variant
                // keeps its own row.
                sql = string.Format(sql, simulatTable, "A"
                    , DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(serverTime))
                    , DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(serverTime)));
                // A row whose FAUXPROPID matches no qualifying price-list entry keeps the zero
                // from the reset.
                DBUtils.Execute(ctx, sql);
            }
            #endregion
            #region 应付 
            // The same reset pattern is used for source 'B'. The source A rows filled above are
            // not touched, because the WHERE selects only 'B'.
            updateSql = string.Format("UPDATE {0} SET FTHISSUBEXPENSE=0,FTHISSUBCURRENCYID=0,FTHISSUBTAXEXPENSE=0 WHERE FTHISSUBEXPSOURCE='{1}'",
                simulatTable, "B");
            // If no row is tagged 'B', the payable lookup is skipped.
            result = DBUtils.Execute(ctx, updateSql);
            //根据应付单的价格对辅助分摊成本赋值
            if (result > 0)
            {
                // For each purchase org and product master, the price comes from the most recently
                // approved payable line with a positive price, and the currency comes from the
                // payable header. The candidate masters are limited to masters that have some row
                // in the table with a null or zero FTHISSUBEXPENSE. The 'B' rows were just zeroed,
                // so they always qualify. Unlike sources A and C, this source has no
                // auxiliary-property split, and FAUXPROPID plays no part in the match.
                string mergeSql =
                    @"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (	
                SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID, 
        			           TE.FPRICEUNITID,TE.FPRICE,TE.FTAXPRICE,TH.FCURRENCYID AS FCURRENCYID,
        			           ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
                FROM T_AP_PAYABLE TH
                JOIN T_AP_PAYABLEENTRY TE ON TH.FID = TE.FID
                JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
                WHERE TH.FDOCUMENTSTATUS='C'  AND TE.FPRICE > 0 AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID AND LT.FTHISSUBEXPSOURCE='{1}') 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE ";
                // Only {0} and {1} appear in this statement, so no date bounds are passed.
                string sql =
                    string.Format(mergeSql, simulatTable, "B");
                // Unmatched 'B' rows stay at zero expense and zero currency.
                DBUtils.Execute(ctx, sql);
            }
            #endregion
            #region 委外定价
            //委外定价
            updateSql = string.Format("UPDATE {0} SET FTHISSUBEXPENSE=0,FTHISSUBCURRENCYID=0,FTHISSUBTAXEXPENSE=0 WHERE FTHISSUBEXPSOURCE='{1}'",
                simulatTable, "C");
            // Source 'C' is reset last. Its rows therefore still hold zero when the masters
            // subqueries below test FTHISSUBEXPENSE.
            result = DBUtils.Execute(ctx, updateSql);
            //根据委外的价格对辅助分摊成本赋值
            if (result > 0)
            {
                // Only approved purchase orders of business type 'WW' with a positive price are
                // read. The currency is the settlement currency from the order's finance record,
                // and the latest approve date wins per purchase org and master. This first pass
                // excludes materials whose auxiliary properties affect price.
                string mergeSql =
                    @"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (
        	SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID, 
        			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
        			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
        	FROM T_PUR_POORDER TH
        	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
        	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
        	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
        	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID  AND LT.FTHISSUBEXPSOURCE='{1}') 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE";
                // As with source B, no date window is applied, so any approved order qualifies
                // regardless of age.
                string sql =
                    string.Format(mergeSql, simulatTable, "C");
                // Rows for price-affecting materials are still zero after this statement. The next
                // merge handles them.
                DBUtils.Execute(ctx, sql);

                //(辅助属性控制价格)委外的价格对辅助分摊成本赋值
                sql =
                    @"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (
        	SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID, TE.FAUXPROPID,
        			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
        			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
        	FROM T_PUR_POORDER TH
        	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
        	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
        	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
        	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID AND LT.FTHISSUBEXPSOURCE='{1}') 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE ";
                // Here the ROW_NUMBER partition and the MERGE match both add FAUXPROPID. Each
                // auxiliary variant therefore takes the latest order for that exact variant.
                sql =
                    string.Format(sql, simulatTable, "C");
                // The two passes cover disjoint material sets, so neither overwrites the other's
                // result.
                DBUtils.Execute(ctx, sql);
            }
            #endregion

            // This runs after all three sources and has no WHERE clause, so every row is affected,
            // including rows of other source codes. Rows that found no price have both values at
            // zero, so they stay at zero.
            if (args.GetTaxPrice)
            {
                //需要和含税价格一致 
                string sql = string.Format("UPDATE {0} SET FTHISSUBEXPENSE = FTHISSUBTAXEXPENSE", simulatTable);
                // After this update the untaxed expense equals the tax-inclusive figure. Any
                // caller reading FTHISSUBEXPENSE then gets the taxed price.
                DBUtils.Execute(ctx, sql);
            }
        }
        #endregion
    }
}
