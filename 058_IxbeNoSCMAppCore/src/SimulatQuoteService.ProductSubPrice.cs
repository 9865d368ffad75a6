/*
 * Fills the FTHISSUBEXPENSE group of columns (net price, tax-inclusive price, currency, price unit
 * and source code) in the simulated-quote temp table named by args.TmpSimulateProductTableName,
 * for rows with FERPCLSID '3'. The prices come from purchase price lists, approved payables or
 * 'WW' purchase orders. GetProductSubPriceInfo walks the configured price settings in ascending
 * Prior order and runs one or two MERGE statements per setting. Each merge matches rows on product
 * master and supply organisation, and also on auxiliary property where the material's price
 * depends on it. Each merge only reads prices for product masters that still have a row with zero
 * or null FTHISSUBEXPENSE, so the setting order decides which source wins. When args.GetTaxPrice
 * is set, the tax-inclusive price finally replaces the net one.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Linq;

namespace IxbeNo.SCM.App.Core 
{
	/// <summary>
	/// 模拟报价服务
	/// </summary>
	public partial class SimulatQuoteService : ISimulateQuoteService
	{
        /// <summary>
        /// 取该产品分摊费用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="args"></param>
        private void GetProductSubPriceInfo(Context ctx, SimulateParameter args)
        {
            #region 分摊采购相关费用
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            // Read once, so every price-list merge in this call checks validity against the same
            // day.
            DateTime now = timeService.GetSystemDateTime(ctx); // 当前系统时间
            // Ascending Prior runs lower values first, and a master already priced on all its rows
            // drops out of later source queries. Example: a price list with Prior 1 and payables
            // with Prior 2 means payables only reach masters the price list left at zero.
            foreach (PriceSet subPrice in args.SubPriceInfo.OrderBy(p => p.Prior))
            {
                // Settings with any other PriceType pass through the loop without writing
                // anything; the comparison ignores case.
                if (StringUtils.EqualsIgnoreCase(subPrice.PriceType, "A")) // 进项
                {
                    // Any PriceSource other than "A", "B" or "C" reaches default and changes
                    // nothing.
                    switch (subPrice.PriceSource)
                    {
                        case "A": // 采购价目表
                            // This merge covers materials with no price-affecting auxiliary
                            // property. Candidate entries come from approved, non-forbidden lists
                            // of types 3, 5 and 6 with enabled entries, taken under the list's own
                            // use organisation and, through the UNION, under every organisation
                            // the list is issued to. Prices are divided by the coefficient, with 0
                            // treated as 1, so a price of 100 with coefficient 10 gives 10. After
                            // MAX collapses duplicate groups, ROW_NUMBER keeps one row per
                            // organisation and master: the highest FDEFPRICELISTID, then the
                            // latest approval date. Currency and unit therefore come from that
                            // single row.
                            string sql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3} AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3} AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPSOURCE='{1}',LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE",
    args.TmpSimulateProductTableName, "A", now.EndDateTimeOfDay().ToKSQlFormat(), now.BeginDateTimeOfDay().ToKSQlFormat());
                            DBUtils.Execute(ctx, sql);
                            // This second pass takes only materials flagged with a price-affecting
                            // auxiliary property and also requires LT.FAUXPROPID to match. Masters
                            // that the first pass priced on every row are already excluded by the
                            // zero-expense filter.
                            sql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3} AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE IN ('3','5','6') AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3} AND TM.FMASTERID IN (SELECT FPRODUCTMASTERID FROM {0} WHERE ISNULL(FTHISSUBEXPENSE,0) = 0)
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPSOURCE='{1}',LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE",
    args.TmpSimulateProductTableName, "A", now.EndDateTimeOfDay().ToKSQlFormat(), now.BeginDateTimeOfDay().ToKSQlFormat());
                            // The row number here is partitioned by organisation, material master
                            // and auxiliary property, so each auxiliary-property row in the temp
                            // table can receive its own price from this merge.
                            DBUtils.Execute(ctx, sql);
                            break;
                        // Payables use no validity window and no auxiliary-property split. The
                        // latest approved payable line with a positive price wins per purchase
                        // organisation and master, and its header currency is copied. If two lines
                        // share that approval date, the query does not fix which one ROW_NUMBER
                        // keeps.
                        case "B": // 应付单
                            // FPURCHASEORGID from the payable header is matched against
                            // LT.FSUPPLYORGID, so only rows supplied by the organisation that
                            // recorded the payable receive its price.
                            sql = string.Format(@"MERGE INTO {0} LT USING (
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
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPSOURCE='{1}',LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE ", args.TmpSimulateProductTableName, "B");
                            SQPUtil.ExecuteMergeSQL(ctx, sql);
                            break;
                        // Only purchase orders with FBUSINESSTYPE 'WW' are read. The price and
                        // price unit come from the entry finance table, the currency from the
                        // header's settlement currency, and the latest approved order per
                        // organisation and master wins.
                        case "C": // 委外采购订单
                            #region 采购不带辅助属性的
                            // Restricted to materials without a price-affecting auxiliary
                            // property. The join ignores LT.FAUXPROPID and fills every matching
                            // row of the master for that organisation.
                            sql = string.Format(@"MERGE INTO {0} LT USING (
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
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPSOURCE='{1}',LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE", args.TmpSimulateProductTableName, "C");
                            SQPUtil.ExecuteMergeSQL(ctx, sql);
                            #endregion

                            #region 采购带辅助属性的
                            // Restricted to materials with a price-affecting auxiliary property,
                            // partitioned and matched on FAUXPROPID as well. Each
                            // auxiliary-property variant keeps its own latest order price.
                            sql = string.Format(@"MERGE INTO {0} LT USING (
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
        ) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FTHISSUBEXPSOURCE='{1}',LT.FTHISSUBEXPENSE = TT.FPRICE,LT.FTHISSUBCURRENCYID=TT.FCURRENCYID ,LT.FTHISSUBPRICEUNITID = TT.FPRICEUNITID,
                                        LT.FTHISSUBTAXEXPENSE = TT.FTAXPRICE ", args.TmpSimulateProductTableName, "C");
                            SQPUtil.ExecuteMergeSQL(ctx, sql);
                            #endregion
                            break;
                        default:
                            break;
                    }

                }
            }
            #endregion
            // Runs after all sources, as a plain UPDATE with no WHERE. It covers every row of the
            // temp table, including rows with no match from any source, so FTHISSUBEXPENSE ends up
            // holding whatever FTHISSUBTAXEXPENSE holds there.
            if (args.GetTaxPrice)
            {
                string sql = string.Format("UPDATE {0} SET FTHISSUBEXPENSE = FTHISSUBTAXEXPENSE", args.TmpSimulateProductTableName);
                DBUtils.Execute(ctx, sql);
            }
        }
    }
}
