/*
 * Refills the raw and reference prices of the rows in a temporary simulated-quote result table,
 * one price source letter at a time. For each letter, the price fields of rows tagged with it in
 * FRAWPRICESOURCE or FREFPRICESOURCE are first set to zero. Only when some rows were zeroed do
 * MERGE statements run to pull prices from material stock data, purchase or settlement price
 * lists, a finance cost-price service, stock receipts, purchase orders or inventory balances.
 * Materials flagged in T_BD_MATERIALAUXPTY as price-affecting are matched per auxiliary property;
 * all others are matched per material. After all sources, the tax or untaxed source price is
 * converted into the quote currency and carried from the pricing unit to the quote unit and the
 * main stock unit. Every statement writes the same table, and later steps read columns filled by
 * earlier ones, so the order of the statements matters.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using System.Data;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.BD.Contracts.FIN;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// 获取原始价格
        /// </summary> 
        private void GetRawPriceInfo(Context ctx,ReCalcSimulateParameter args)
        {
            // Every statement below reads and writes this temporary result table. Its name is
            // formatted straight into the SQL text, so it must be a plain table name.
            string tableName = args.TmpSimulateResultTableName;          
            long quoteOrgID = args.QuoteOrgId;
            // Target currency of the exchange-rate merges near the end; each row's source currency
            // is converted into it through V_CRE_NEWRATE.
            long QuoteCurrencyId = args.QuoteCurrencyId;
            // Number of decimals used by ROUND in the currency conversion and passed to
            // UpdateUnitPrice. For example, with 2 a converted 65.456 becomes 65.46.
            int PriceScalar = args.PriceScalar;
            // The accounting system, org and policy together select the cost dimension and the
            // current year and period used by source E. The org is also stamped on every key sent
            // to the cost-price work table for source F.
            long acctSystemId= args.AcctSystemId;
            long acctOrgID = args.AcctOrgId;
            long acctPolicyId= args.AcctPolicyId;
            // Written as the source currency of prices from sources F and E. For E, its
            // FPRICEDIGITS also sets how the balance average is rounded.
            long BaseCurrencyId = args.BaseCurrencyId;
            // Work table for source F. It is emptied, filled with material and auxiliary-property
            // keys, handed to the finance service, and read back by a MERGE.
            string costPriceTableName = args.TmpCostPriceTableName;

            // The date comes from the platform time service, so the date windows below follow the
            // system's date. Only the day of dateNow matters, because each window is built from
            // that day's begin and end.
            ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            // A price-list entry counts as valid today when its effective date is at or before the
            // end of this day and its expiry date is at or after its start. An entry that expires
            // today therefore still applies.
            DateTime dateNow = timeService.GetSystemDateTime(ctx);
            //更新物料销售价格
            string sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0 WHERE FRAWPRICESOURCE='{1}'",
                                            tableName, "A");
            // Zeroing first means a row whose source finds no price ends with 0 rather than a
            // value left from an earlier fill. The returned count of affected rows decides whether
            // the source query for this letter runs at all.
            int priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0 WHERE FREFPRICESOURCE='{1}'",
                                            tableName, "A");
            // Reference prices have their own source column, so a row may take its raw price from
            // one source and its reference price from another. Each side is zeroed and filled
            // separately.
            int refpriceCnt = DBUtils.Execute(ctx, sSql);

            // Source A copies FREFCOST from the material's stock data. The match is on FMATERIALID
            // alone, with no org condition. The same cost fills both the untaxed and the tax
            // columns, and the unit written is the material's base unit.
            if (priceCnt > 0)
            {
                //物料销售价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TM.FMATERIALID,TMS.FCURRENCYID,TMS.FREFCOST,TMB.FBASEUNITID  
FROM T_BD_MATERIAL TM
JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID 
JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID 
) TT ON (LT.FMATERIALID = TT.FMATERIALID AND LT.FRAWPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FREFCOST,LT.FRAWSRCPRICE=TT.FREFCOST,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FBASEUNITID,
                LT.FRAWTAXPRICE=TT.FREFCOST,LT.FRAWSRCTAXPRICE=TT.FREFCOST", tableName, "A");
                // Rows tagged A whose material lacks a stock or base row in the join keep the
                // zeros set above.
                DBUtils.Execute(ctx, sSql);
            }

            // This repeats the source A lookup for the reference side. It writes FREFPRICEUNITID
            // instead of FPRICEUNITID, so raw and reference prices can end up in different units.
            if (refpriceCnt > 0)
            {
                //物料销售价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TM.FMATERIALID,TMS.FCURRENCYID,TMS.FREFCOST,TMB.FBASEUNITID    
FROM T_BD_MATERIAL TM
JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID 
JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID 
) TT ON (LT.FMATERIALID = TT.FMATERIALID AND LT.FREFPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FREFCOST,LT.FREFSRCPRICE=TT.FREFCOST,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FBASEUNITID,
                LT.FREFTAXPRICE=TT.FREFCOST,LT.FREFSRCTAXPRICE=TT.FREFCOST ", tableName, "A");
                DBUtils.Execute(ctx, sSql);
            }

            //更新采购价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "B");
            // priceCnt and refpriceCnt are reused for every source. Each if below therefore sees
            // only the count for the letter just zeroed.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "B");
            // A count of 0 here skips both reference MERGEs for source B.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // Source B uses purchase price lists of type '2' that are not forbidden, have document
            // status 'C' and have an enabled entry within today's window. Each price is divided by
            // its price coefficient, with 0 treated as 1. For example, a price of 120 with
            // coefficient 12 gives 10; with coefficient 0 it stays 120.
            if (priceCnt > 0)
            {
                //物料采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B'  
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FRAWPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "B",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // The UNION ALL adds each list again under FISSUEORGID for every org it is issued
                // to, so a row matches when its supply org owns the list or received it. MAX
                // combines only entries that agree on every grouping column. ROW_NUMBER then keeps
                // one row per org and material master, ranking a higher FDEFPRICELISTID first and
                // then the latest approval date. A list with flag 1 approved last year beats a
                // flag-0 list approved yesterday.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "B",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // This is the auxiliary-property variant of the MERGE above. The matched row must
                // also agree on FAUXPROPID. The source selects FROW = 1 per org, material and
                // auxiliary property.
                DBUtils.Execute(ctx, sSql);
            }
            // The reference side repeats both B merges with identical source queries but writes
            // the FREF columns and FREFPRICEUNITID. The same list therefore wins for the raw and
            // reference prices of the same org and material.
            if (refpriceCnt > 0)
            {
                //物料采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B'  
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FREFPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "B",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // Materials flagged as price-affecting are excluded from the merge just run and
                // are handled by the one below. The two merges cover disjoint materials, so no row
                // is written twice.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "B",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // Reference rows whose org, material and auxiliary property find no valid list
                // entry keep the zeros set for source B.
                DBUtils.Execute(ctx, sSql);
            }

            //更新采购价格(价目表类型4)
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "G");
            // Source G repeats the source B logic on purchase price lists of type '4'. The source
            // letter and the list type are the only differences.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "G");
            // As with the other letters, the reference count is taken before either G merge runs.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // As in B, only lists owned by or issued to the row's supply org are candidates, and
            // the default-list flag outranks the approval date.
            if (priceCnt > 0)
            {
                //物料采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FRAWPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "G",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // The auxiliary-property variant partitions by FAUXPROPID as well. Two property
                // values of one material can therefore take prices from different type '4' lists.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "G",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // After this, raw prices for G rows hold the per-coefficient price and tax price
                // of the winning entry, in that entry's currency and unit.
                DBUtils.Execute(ctx, sSql);
            }
            // Reference side for G. It fills the FREF columns from the same queries, so a row
            // tagged G on both sides gets equal raw and reference figures.
            if (refpriceCnt > 0)
            {
                //物料采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FREFPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "G",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // This is the plain-material half of the G reference update. Price-affecting
                // materials follow in the next statement.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照采购价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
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
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
    FROM T_PUR_PRICELIST PUR
    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "G",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // G reference rows with no matching entry remain at zero.
                DBUtils.Execute(ctx, sSql);
            }

            //更新物料成本价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "F");
            // Source F takes its prices from a finance cost-price service, passed through the work
            // table, rather than from a direct SQL source.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "F");
            // The reference count for F is taken separately because the reference branch builds
            // its own key list.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // The raw and reference branches each rebuild the work table. When both sides use F,
            // the service is called twice.
            if (priceCnt > 0)
            {
                //清空临时表
                sSql = string.Format("DELETE {0}", costPriceTableName);
                // Emptying the table first keeps keys from any earlier fill out of this run, since
                // the MERGE below reads every row left in it.
                DBUtils.Execute(ctx, sSql);

                //准备插入数据的表头
                DataTable dt = PrepareCostPriceDataTable(costPriceTableName);
                // DISTINCT gives one key per material master and auxiliary property. For example,
                // three F rows of one material with the same property value yield one key.
                sSql = string.Format("SELECT distinct FMATERIALMASTERID,FAUXPROPID FROM {0} WHERE FRAWPRICESOURCE='{1}' ",
                       tableName, "F");
                // The key list is read into memory so it can be turned into DataTable rows for the
                // bulk insert.
                DynamicObjectCollection dynamics = DBUtils.ExecuteDynamicObject(ctx, sSql, null, null, CommandType.Text);

                // When no F row is found, the work table stays empty, the service is not called,
                // and the F raw prices stay 0.
                if (!ObjectUtils.IsNullOrEmpty(dynamics) && dynamics.Count > 0)
                {
                    foreach (DynamicObject dynamic in dynamics)
                    {
                        DataRow dr = dt.NewRow();
                        // Every key is stamped with the accounting org, not the row's supply org,
                        // so costs are sought for that one org.
                        dr["FORGID"] = acctOrgID;
                        dr["FMATERIALMASTERID"] = Convert.ToInt64(dynamic["FMATERIALMASTERID"]);
                        dr["FAUXPROPID"] = Convert.ToInt64(dynamic["FAUXPROPID"]);
                        // Cost starts at 0. The MERGE below copies whatever FCOSTPRICE then holds,
                        // so a key whose cost is left unchanged gives a price of 0.
                        dr["FCOSTPRICE"] = 0;
                        dt.Rows.Add(dr);
                    }
                    //批量插入到数据库
                    DBUtils.BulkInserts(ctx, dt);
                    //一次性获取多个物料成本价
                    IFINServiceForSCM fINService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForSCM>(ctx);
                    // The MERGE that follows reads FCOSTPRICE from the work table. This call must
                    // therefore come after the bulk insert and before that MERGE.
                    fINService.GetMaterialCostPriceForTempTable(ctx, costPriceTableName);
                    // Currency is set to BaseCurrencyId, the unit to the material base unit, and
                    // the cost fills both tax and untaxed columns. The join compares
                    // FMATERIALMASTERID with T_BD_MATERIALBASE.FMATERIALID, and the match has no
                    // org condition.
                    sSql = string.Format(
                        @"MERGE INTO {0} LT USING (
        SELECT BAL.FORGID,BAL.FMATERIALMASTERID,BAL.FAUXPROPID,BAL.FCOSTPRICE,TMB.FBASEUNITID
        FROM {1} BAL 
        JOIN T_BD_MATERIALBASE TMB ON BAL.FMATERIALMASTERID = TMB.FMATERIALID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{2}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FCOSTPRICE,LT.FRAWSRCPRICE=TT.FCOSTPRICE,LT.FRAWSRCCURRENCYID={3},LT.FPRICEUNITID=TT.FBASEUNITID,LT.FRAWTAXPRICE = TT.FCOSTPRICE,LT.FRAWSRCTAXPRICE=TT.FCOSTPRICE ",
                        tableName, costPriceTableName, "F", BaseCurrencyId);
                    // F rows whose master and property are missing from the work table keep the
                    // zeros from the start of this source.
                    DBUtils.Execute(ctx, sSql);
                }

            }

            // Reference side of F. The work table is cleared again so keys left by the raw branch
            // do not carry over into this fill.
            if (refpriceCnt > 0)
            {
                //清空临时表
                sSql = string.Format("DELETE {0}", costPriceTableName);
                DBUtils.Execute(ctx, sSql);
                //准备插入数据的表头
                DataTable dt = PrepareCostPriceDataTable(costPriceTableName);
                // Keys come from FREFPRICESOURCE this time, so the set can differ from the raw
                // branch's set.
                sSql = string.Format("SELECT distinct FMATERIALMASTERID,FAUXPROPID FROM {0} WHERE FREFPRICESOURCE='{1}' ",
                       tableName, "F");
                DynamicObjectCollection refdynamics = DBUtils.ExecuteDynamicObject(ctx, sSql, null, null, CommandType.Text);

                // An empty result leaves the reference prices of F rows at zero and skips the
                // service call.
                if (!ObjectUtils.IsNullOrEmpty(refdynamics) && refdynamics.Count > 0)
                {
                    foreach (DynamicObject dynamic in refdynamics)
                    {
                        DataRow dr = dt.NewRow();
                        // The same accounting org is used as on the raw side, so equal keys get
                        // equal costs.
                        dr["FORGID"] = acctOrgID;
                        dr["FMATERIALMASTERID"] = Convert.ToInt64(dynamic["FMATERIALMASTERID"]);
                        dr["FAUXPROPID"] = Convert.ToInt64(dynamic["FAUXPROPID"]);
                        dr["FCOSTPRICE"] = 0;
                        dt.Rows.Add(dr);
                    }
                    //批量插入到数据库
                    DBUtils.BulkInserts(ctx, dt);
                    //一次性获取多个物料成本价
                    IFINServiceForSCM fINService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForSCM>(ctx);
                    // As on the raw side, this call sits between the bulk insert and the MERGE
                    // that reads FCOSTPRICE.
                    fINService.GetMaterialCostPriceForTempTable(ctx, costPriceTableName);
                    // This mirrors the raw F merge but writes the FREF columns and
                    // FREFPRICEUNITID.
                    sSql = string.Format(
                        @"MERGE INTO {0} LT USING (
        SELECT BAL.FORGID,BAL.FMATERIALMASTERID,BAL.FAUXPROPID,BAL.FCOSTPRICE,TMB.FBASEUNITID
        FROM {1} BAL 
        JOIN T_BD_MATERIALBASE TMB ON BAL.FMATERIALMASTERID = TMB.FMATERIALID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{2}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FCOSTPRICE,LT.FREFSRCPRICE=TT.FCOSTPRICE,LT.FREFSRCCURRENCYID={3},LT.FREFPRICEUNITID=TT.FBASEUNITID,LT.FREFTAXPRICE = TT.FCOSTPRICE,LT.FREFSRCTAXPRICE=TT.FCOSTPRICE ",
                        tableName, costPriceTableName, "F", BaseCurrencyId);
                    DBUtils.Execute(ctx, sSql);
                }
            }

            //更新结算价目表价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "Z");
            // Source Z reads settlement price lists from T_IOS_PRICELIST in place of purchase
            // lists.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "Z");
            // The reference count for Z decides the second pair of merges.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // Z differs from B as follows: FPRICETYPE is 'Material', the entry must have
            // FROWAUDITSTATUS 'A' and FFORBIDSTATUS '0', the unit is FPRICEUNITID, and the divisor
            // is FPRICEBASE with 0 treated as 1. FDEFPRICELISTID is fixed at '0', so ROW_NUMBER
            // ranks by approval date alone. An entry price of 50 with price base 10 gives 5.
            if (priceCnt > 0)
            {
                //物料结算价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FPRICEUNITID FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FRAWPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "Z",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // The next merge handles price-affecting materials and also partitions by
                // FAUXPROPID.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照结算价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FAUXPROPID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FPRICEUNITID FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "Z",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // Z raw rows with no entry valid today for their supply org keep zero.
                DBUtils.Execute(ctx, sSql);
            }
            // Reference side of Z. It uses the same source queries and writes FREF columns and
            // FREFPRICEUNITID.
            if (refpriceCnt > 0)
            {
                //物料结算价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FPRICEUNITID FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FREFPRICESOURCE='{1}'  ) 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "Z",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // Plain materials are done; the auxiliary-property reference merge follows.
                DBUtils.Execute(ctx, sSql);
                //物料辅助属性对照结算价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT TU.FUSEORGID,TU.FMATERIALMASTERID,TU.FAUXPROPID,TU.FCURRENCYID,TU.FUNITID,TU.FPRICE,TU.FTAXPRICE
FROM (
        SELECT T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID, MAX(T.FPRICE/T.FPRICECOEFFICIENT) AS FPRICE,
		        MAX(T.FTAXPRICE/T.FPRICECOEFFICIENT) AS FTAXPRICE,ROW_NUMBER() OVER(PARTITION BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID ORDER BY T.FDEFPRICELISTID DESC,T.FAPPROVEDATE DESC) AS FROW
        FROM (
            SELECT PUR.FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE ,PURE.FPRICEUNITID FUNITID,
		        PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
    FROM T_IOS_PRICELIST PUR
    JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
    JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID =  PURISSUE.FID 
    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
    WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0' 
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{1}'  ) 
                WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE  ",
                                        tableName, "Z",
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dateNow)),
                                        DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dateNow)));
                // This ends source Z. Each of its four merges matched on supply org, material
                // master and, for flagged materials, auxiliary property.
                DBUtils.Execute(ctx, sSql);
            }

            //更新入库单价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "C");
            // Source C takes prices from stock receipts.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "C");
            // A zero count skips the reference receipt merges.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // In the source query, ROW_NUMBER picks the latest approval date per stock org and
            // material master, or per stock org, material master and auxiliary property in the
            // variant. The MERGE then also requires the receipt's stock org to equal the row's
            // supply org.
            if (priceCnt > 0)
            {
                //物料入库单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FSTOCKORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FSTOCKORGID,TM.FMASTERID AS FMATERIALMASTERID, 
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_STK_INSTOCK TH
	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FSTOCKORGID  AND LT.FRAWPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FPRICEUNITID,
                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "C");
                // Only receipts with document status 'C' and a positive entry price count, so a
                // line priced 0 never becomes the latest price. The currency is the settlement
                // currency of the receipt's finance header. No date window applies, so an old
                // receipt still counts if it is the latest.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);

                //物料辅助属性对照入库单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FSTOCKORGID,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FSTOCKORGID,TM.FMASTERID AS FMATERIALMASTERID, TE.FAUXPROPID,
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_STK_INSTOCK TH
	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FSTOCKORGID AND LT.FAUXPROPID=TT.FAUXPROPID  AND LT.FRAWPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FPRICEUNITID,
                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "C");
                // The auxiliary-property receipt merge has run as well. Raw C rows now carry the
                // latest receipt price or zero.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
            }

            // Reference side of C. It uses the same receipt queries and writes FREF columns and
            // FREFPRICEUNITID from the entry's pricing unit.
            if (refpriceCnt > 0)
            {
                //物料入库单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FSTOCKORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FSTOCKORGID,TM.FMASTERID AS FMATERIALMASTERID, 
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_STK_INSTOCK TH
	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FSTOCKORGID AND LT.FREFPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                    LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ",
                                        tableName, "C");
                // Plain materials are handled; price-affecting ones follow, matched on FAUXPROPID
                // too.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);

                //物料辅助属性对照入库单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FSTOCKORGID,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FSTOCKORGID,TM.FMASTERID AS FMATERIALMASTERID, TE.FAUXPROPID,
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_STK_INSTOCK TH
	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FSTOCKORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                    LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "C");
                // Reference C rows without a matching receipt for their supply org keep zero.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
            }
            //更新采购订单价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "D");
            // Source D takes prices from purchase orders.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "D");
            // The reference count is reset for source D.
            refpriceCnt = DBUtils.Execute(ctx, sSql);
            // Orders are ranked per purchase org and material master by approval date, and the
            // purchase org must equal the row's supply org. As with receipts, only approved orders
            // with a positive price count, and the currency is the finance header's settlement
            // currency.
            if (priceCnt > 0)
            {
                //物料采购订单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPURCHASEORGID ,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FPURCHASEORGID ,TM.FMASTERID AS FMATERIALMASTERID, 
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_PUR_POORDER TH
	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FPURCHASEORGID AND LT.FRAWPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FPRICEUNITID,
                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "D");
                // The variant below adds FAUXPROPID to both the partition and the match, for
                // flagged materials only.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
                //物料辅助属性对照采购订单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPURCHASEORGID ,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FPURCHASEORGID ,TM.FMASTERID AS FMATERIALMASTERID,TE.FAUXPROPID, 
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_PUR_POORDER TH
	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FPURCHASEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FPRICEUNITID,
                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "D");
                // Raw D rows now hold the latest order price for their supply org, or zero.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
            }

            // Reference side of D, built from the same order queries.
            if (refpriceCnt > 0)
            {
                //物料采购订单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPURCHASEORGID ,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FPURCHASEORGID ,TM.FMASTERID AS FMATERIALMASTERID, 
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_PUR_POORDER TH
	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FPURCHASEORGID AND LT.FREFPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                    LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "D");
                // The auxiliary-property reference merge for orders follows.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
                //物料辅助属性对照采购订单价格
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPURCHASEORGID ,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
FROM (
	SELECT TH.FPURCHASEORGID ,TM.FMASTERID AS FMATERIALMASTERID, TE.FAUXPROPID,
			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
	FROM T_PUR_POORDER TH
	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0
        AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
) T 
WHERE FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID=TT.FPURCHASEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{1}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                    LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE",
                                        tableName, "D");
                // This ends source D; inventory balances come next.
                SQPUtil.ExecuteMergeSQL(ctx, sSql);
            }

            //更新存货余额表
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FRAWSRCPRICE=0,FRAWSRCCURRENCYID=0,FRAWTAXPRICE=0,FRAWSRCTAXPRICE=0  WHERE FRAWPRICESOURCE='{1}'",
                                        tableName, "E");
            // Source E reads stock accounting balances for the current period.
            priceCnt = DBUtils.Execute(ctx, sSql);
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0,FREFSRCPRICE=0,FREFSRCCURRENCYID=0,FREFTAXPRICE=0,FREFSRCTAXPRICE=0  WHERE FREFPRICESOURCE='{1}'",
                                        tableName, "E");
            // The reference count for E is taken before the dimension and period lookups.
            refpriceCnt = DBUtils.Execute(ctx, sSql);

            // The cost dimension and the current year and period are looked up before the count
            // checks, so these queries run even when no row uses E.
            long costDimensionID = SQPUtil.GetDimensionIDByAcctPolicy(ctx, acctSystemId, acctOrgID, acctPolicyId);

            // Item1 is used as the year and Item2 as the period in the balance filter.
            Tuple<int, int> yearPeriod = SQPUtil.GetSystemCurrYearPeriod(ctx, acctSystemId, acctOrgID, acctPolicyId, "HS");

            // A count of 0 skips both raw E merges.
            if (priceCnt > 0)
            {
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT DIM.FMASTERID  AS FMATERIALMASTERID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
FROM T_HS_BALANCE BAL 
INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4}
    AND DIM.FMASTERID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
GROUP BY DIM.FMASTERID ,MATB.FBASEUNITID
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FRAWPRICESOURCE='{5}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FBASEUNITID,
                    LT.FRAWTAXPRICE = TT.FPRICE,LT.FRAWSRCTAXPRICE=TT.FPRICE ",
                                           tableName, BaseCurrencyId, costDimensionID, yearPeriod.Item1, yearPeriod.Item2, "E");
                // There is no org match and no tax. The untaxed average also fills the tax
                // columns, and the unit is the material base unit.
                DBUtils.Execute(ctx, sSql);

                // Flagged materials group by FAUXPROPID as well and must match the row's auxiliary
                // property.
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT DIM.FMASTERID  AS FMATERIALMASTERID,DIM.FAUXPROPID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
FROM T_HS_BALANCE BAL 
INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4}
    AND DIM.FMASTERID  IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
GROUP BY DIM.FMASTERID ,DIM.FAUXPROPID,MATB.FBASEUNITID
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FRAWPRICESOURCE='{5}') 
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FBASEUNITID,
                    LT.FRAWTAXPRICE = TT.FPRICE,LT.FRAWSRCTAXPRICE=TT.FPRICE",
                                           tableName, BaseCurrencyId, costDimensionID, yearPeriod.Item1, yearPeriod.Item2, "E");
                // E raw rows whose material has no balance in that dimension and period keep zero.
                DBUtils.Execute(ctx, sSql);
            }

            // Reference side of E; it uses the same balance queries and writes FREF columns.
            if (refpriceCnt > 0)
            {
                // This is the same average-and-MAX calculation as the raw plain-material merge.
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT DIM.FMASTERID  AS FMATERIALMASTERID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
FROM T_HS_BALANCE BAL 
INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4}
    AND DIM.FMASTERID  NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
GROUP BY DIM.FMASTERID ,MATB.FBASEUNITID
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FREFPRICESOURCE='{5}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FBASEUNITID,
                    LT.FREFTAXPRICE = TT.FPRICE,LT.FREFSRCTAXPRICE=TT.FPRICE ",
                                           tableName, BaseCurrencyId, costDimensionID, yearPeriod.Item1, yearPeriod.Item2, "E");
                // The auxiliary-property reference merge follows.
                DBUtils.Execute(ctx, sSql);

                // Here the grouping is per material, auxiliary property and base unit.
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT DIM.FMASTERID  AS FMATERIALMASTERID, DIM.FAUXPROPID,{1} AS FCURRENCYID ,MATB.FBASEUNITID,
	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
FROM T_HS_BALANCE BAL 
INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4}
    AND DIM.FMASTERID  IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
GROUP BY DIM.FMASTERID ,DIM.FAUXPROPID,MATB.FBASEUNITID
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FREFPRICESOURCE='{5}') 
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FBASEUNITID,
                    LT.FREFTAXPRICE = TT.FPRICE,LT.FREFSRCTAXPRICE=TT.FPRICE",
                                           tableName, BaseCurrencyId, costDimensionID, yearPeriod.Item1, yearPeriod.Item2, "E");
                // All price sources have been applied.
                DBUtils.Execute(ctx, sSql);
            }

            //更新源价格
            sSql = string.Format("UPDATE {0} SET FRAWSRCPRICE =FRAWPRICE,FREFSRCPRICE = FREFPRICE,FRAWSRCTAXPRICE=FRAWTAXPRICE,  FREFSRCTAXPRICE = FREFTAXPRICE", tableName);
            // Copies the current prices into the SRC columns for every row. Rows whose source is
            // none of the letters above therefore also get matching source prices before
            // conversion.
            DBUtils.Execute(ctx, sSql);
            // GetTaxPrice decides whether the quote is built from tax-inclusive or untaxed source
            // prices. Both branches then run the same two currency merges.
            if (args.GetTaxPrice)
            {
                //更原原币未税单价含顾税
                sSql = string.Format(@"UPDATE {0} SET FRAWPRICE_1=FRAWSRCTAXPRICE,FREFPRICE_1=FREFSRCTAXPRICE ",
                                         tableName);
                // The _1 columns start as the source-currency price. A row that finds no rate in
                // the next merge keeps this unconverted value.
                DBUtils.Execute(ctx, sSql);
                //转换为计价单价
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FRAWSRCTAXPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
FROM {0} T1
    JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FRAWSRCCURRENCYID AND TR.FCYTOID={1}
) TT ON (LT.FENTRYID = TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE_1 = ROUND(TT.FRAWSRCTAXPRICE*TT.FEXCHANGERATE,{2}) ",
                                        tableName, QuoteCurrencyId, PriceScalar);
                // Uses rate type 1 from the row's source currency to QuoteCurrencyId. For example,
                // 10 × 6.5 = 65, rounded to PriceScalar digits. The join is on FENTRYID, so each
                // row is updated from its own values.
                DBUtils.Execute(ctx, sSql);
                // The reference price is converted the same way from its own source currency
                // column.
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FREFSRCTAXPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
FROM {0} T1
   JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FREFSRCCURRENCYID AND TR.FCYTOID={1}
) TT ON (LT.FENTRYID = TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE_1 = ROUND(TT.FREFSRCTAXPRICE*TT.FEXCHANGERATE,{2}) ",
                                        tableName, QuoteCurrencyId, PriceScalar);
                // FRAWPRICE_1 and FREFPRICE_1 now hold tax-inclusive prices in the quote currency
                // where a rate exists.
                DBUtils.Execute(ctx, sSql);
            }
            else
            {
                //更原原币未税单价不含含顾税
                sSql = string.Format(@"UPDATE {0} SET FRAWPRICE_1=FRAWSRCPRICE,FREFPRICE_1=FREFSRCPRICE ",
                                         tableName);
                // This is the untaxed counterpart of the copy in the tax branch.
                DBUtils.Execute(ctx, sSql);
                //转换为计价单价
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
FROM {0} T1
    JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FRAWSRCCURRENCYID AND TR.FCYTOID={1}
) TT ON (LT.FENTRYID = TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE_1 = ROUND(TT.FRAWSRCPRICE*TT.FEXCHANGERATE,{2}) ",
                                        tableName, QuoteCurrencyId, PriceScalar);
                // Same conversion, applied to the untaxed raw source price.
                DBUtils.Execute(ctx, sSql);
                // Reference untaxed price is converted with its own source currency.
                sSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT T1.FENTRYID,T1.FREFSRCPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
FROM {0} T1
   JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FREFSRCCURRENCYID AND TR.FCYTOID={1}
) TT ON (LT.FENTRYID = TT.FENTRYID)
WHEN MATCHED THEN UPDATE SET LT.FREFPRICE_1 = ROUND(TT.FREFSRCPRICE*TT.FEXCHANGERATE,{2}) ",
                                        tableName, QuoteCurrencyId, PriceScalar);
                // From here both branches leave the quote-currency price in the _1 columns.
                DBUtils.Execute(ctx, sSql);
            }
            //清除无效数据
            //更新参考价格
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0  WHERE FRAWPRICESOURCE <> '{1}' ",
                                            tableName, "5a1e233157fc32");
            // FRAWPRICE is zeroed for each row whose raw source differs from the literal given.
            // Those rows get FRAWPRICE back only from FRAWPRICE_1 in the unit steps below, so the
            // quote-currency value replaces the source-currency one.
            DBUtils.Execute(ctx, sSql);
            // The same reset applies to FREFPRICE, keyed on the reference source column.
            sSql = string.Format("UPDATE {0} SET FREFPRICE=0 WHERE FREFPRICESOURCE <> '{1}' ",
                                            tableName, "5a1e233157fc32");
            // After this, FREFPRICE is refilled only from FREFPRICE_1 by the unit steps.
            DBUtils.Execute(ctx, sSql);
            //自制件原价设置为0
            sSql = string.Format("UPDATE {0} SET FRAWPRICE=0,FREFPRICE=0,FRAWPRICE_1=0,FREFPRICE_1=0 WHERE FMATERIALTYPE = '2' ", tableName);
            // Rows with FMATERIALTYPE '2' lose all four prices. The unit steps below derive from
            // these columns, so these rows' prices remain 0 through them.
            DBUtils.Execute(ctx, sSql);
            //更新报价单位价格
            //如果报价币别和系统币别单位一如则单位价格为报价币别价格*比率
            sSql = string.Format(@"UPDATE {0}  SET FRAWPRICE = FRAWPRICE_1 WHERE FUNITID = FPRICEUNITID ",
                                 tableName);
            // When the quote unit equals the pricing unit, no unit conversion is needed and the
            // currency-converted price is used as is.
            DBUtils.Execute(ctx, sSql);
            // The reference price uses its own unit column for this comparison.
            sSql = string.Format(@"UPDATE {0}  SET FREFPRICE = FREFPRICE_1 WHERE FUNITID = FREFPRICEUNITID ",
                                    tableName);
            // Rows with differing units keep the zero set above until UpdateUnitPrice runs.
            DBUtils.Execute(ctx, sSql);
            //计价单位转换为报价单位价格
            UpdateUnitPrice(ctx, "FPRICEUNITID", "FUNITID", "FRAWPRICE_1", "FRAWPRICE", tableName, PriceScalar);
            // UpdateUnitPrice is called with the pricing unit column, the quote unit column, the
            // price column to read, the column to write, the table and the digits. The reference
            // call passes FREFPRICEUNITID because reference prices carry their own unit.
            UpdateUnitPrice(ctx, "FREFPRICEUNITID", "FUNITID", "FREFPRICE_1", "FREFPRICE", tableName, PriceScalar);
            //计价单位转换为主库存单位价格
            sSql = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE_1 WHERE FMPRICEUNITID = FPRICEUNITID ",
                               tableName);
            // When the main stock unit equals the pricing unit, the converted _1 price is copied
            // directly into the main-unit column.
            DBUtils.Execute(ctx, sSql);
            // Same copy on the reference side, compared against FREFPRICEUNITID.
            sSql = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFPRICE_1 WHERE FMPRICEUNITID = FREFPRICEUNITID ",
                                    tableName);
            // Next, main-unit prices are taken from quote-unit prices where those two units match.
            DBUtils.Execute(ctx, sSql);
            //报价单位和主库存单位为相同单位
            sSql = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE,FPRICEUNITREFPRICE = FREFPRICE  WHERE FMPRICEUNITID = FUNITID ",
                               tableName);
            // This runs after the quote-unit step, so FRAWPRICE and FREFPRICE already hold
            // quote-unit prices. When the main stock unit equals the quote unit, it overwrites the
            // copies made just above.
            DBUtils.Execute(ctx, sSql);

            // The unit pair is now pricing unit to main stock unit, again reading the _1 price and
            // writing FPRICEUNITRAWPRICE.
            UpdateUnitPrice(ctx, "FPRICEUNITID", "FMPRICEUNITID", "FRAWPRICE_1", "FPRICEUNITRAWPRICE", tableName, PriceScalar);
            // The reference counterpart reads FREFPRICE_1 with FREFPRICEUNITID and writes
            // FPRICEUNITREFPRICE.
            UpdateUnitPrice(ctx, "FREFPRICEUNITID", "FMPRICEUNITID", "FREFPRICE_1", "FPRICEUNITREFPRICE", tableName, PriceScalar);
        }
    }
}
