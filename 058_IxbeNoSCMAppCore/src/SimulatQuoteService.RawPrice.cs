/*
 * Fills each quote row of the simulation-result temp table with a raw-material price (the FRAW*
 * columns) and a reference price (the FREF* columns), then turns both into the quote currency and
 * the quote units. GetRawPriceInfo walks args.RawPriceInfo by priority and runs one source per
 * entry. Each source is one or two SQL MERGE statements over price lists, receipts, orders, period
 * balances or finance cost data. A source writes only rows whose snapshot price is still zero, so
 * the first source that finds a non-zero price keeps it. After the loop, class '3' rows without a
 * BOM are blanked, prices are converted by exchange rate into the _1 columns, and the final
 * columns are rebuilt from those by unit conversion.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Data;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 模拟报价(BOM成本计算)接口实现
    /// K3多组织,版本号模拟报价V3.0，此版本号与主产品BOM成本计算强关联，需与主产品的版本号一起升级
    /// </summary> 
    public partial class SimulatQuoteService: ISimulateQuoteService
    {
        /// <summary>
        /// 取原材料价格(外购件/委外件/半成品/虚拟件取价，采购订货优先，资料中心次之)
        /// </summary>
        private void GetRawPriceInfo(Context ctx, SimulateParameter args) {
            // The system date comes from the server's time service rather than the local clock, so
            // every price-list validity window below is judged against one shared date.
            ITimeService timeService = ServiceHelper.GetService<ITimeService>();
            // dbDate is read once and is used only by the price-list sources (B, Z and G in both
            // chains). Their validity windows run from the start of this date to its end. The
            // receipt, order, balance and finance cost sources take no date bound from it, so
            // their results do not depend on the server date.
            DateTime dbDate = timeService.GetSystemDateTime(ctx);
            // strSql is reused for every statement and is overwritten before each execution. The
            // OrderBy in the loop is a stable LINQ sort, so two entries with equal Prior run in
            // the order they hold in RawPriceInfo. When both could price the same row, the earlier
            // one wins if it finds a non-zero price.
            string strSql;
            // Sources run in ascending Prior order. Each pass fills only rows still priced at zero
            // or null, so a source that runs earlier keeps its price and later sources act only as
            // fallbacks.
            foreach (PriceSet item in args.RawPriceInfo.OrderBy(p=>p.Prior))
            {
                // Type "A" fills the raw-material price columns (FRAW*); type "B" further down
                // fills the reference price columns (FREF*). The two chains share the same source
                // codes but run independently.
                if (StringUtils.EqualsIgnoreCase(item.PriceType,"A"))
                {
                    // This snapshots the current price into FRAWPRICEOLD before the source runs.
                    // Every MERGE in this pass filters on ISNULL(FRAWPRICEOLD,0) = 0, which means
                    // rows priced by an earlier source are skipped. Both MERGEs of one source also
                    // see the same snapshot, because neither of them writes FRAWPRICEOLD.
                    strSql = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE", args.TmpSimulateResultTableName);
                    // The snapshot is refreshed for each type-A entry, not once per call, so a
                    // later source sees the prices left by every source before it. Without the
                    // refresh, FRAWPRICEOLD would still hold the previous pass's snapshot. A row
                    // just priced by the previous source would then still test as zero, and the
                    // next source could overwrite it. Type-B entries never read or write this
                    // column.
                    DBUtils.Execute(ctx, strSql);
                    // The switch compares PriceSource by exact, case-sensitive string equality. A
                    // code that matches no case, such as a lower-case letter, runs no MERGE, so
                    // the pass only refreshes the snapshot and leaves every price as it was.
                    switch (item.PriceSource)
                    {
                        // Reference cost from the material's stock page. This match is on
                        // FMATERIALID rather than on master and supply org, so every row for that
                        // exact material gets the value whatever its organisation. Tax and non-tax
                        // prices get the same figure.
                        case "A": //成本价
                            // The {1} placeholder writes the case's own code into FRAWPRICESOURCE,
                            // so the finished table shows which source priced each row.
                            // FPRICEUNITID becomes the material's base unit, which the unit
                            // section later converts from. For example, a material whose stock
                            // page holds FREFCOST 12.5 gets 12.5 in FRAWPRICE, FRAWSRCPRICE,
                            // FRAWTAXPRICE and FRAWSRCTAXPRICE, in the stock page's currency. Only
                            // materials whose master still has an unpriced row feed the source
                            // query.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT TM.FMATERIALID,TMS.FCURRENCYID,TMS.FREFCOST,TMB.FBASEUNITID  
        FROM T_BD_MATERIAL TM
        JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID
        JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID 
        WHERE TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
        ) TT ON (LT.FMATERIALID = TT.FMATERIALID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}' , LT.FRAWPRICE = TT.FREFCOST,LT.FRAWSRCPRICE=TT.FREFCOST,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FBASEUNITID,
                                    LT.FRAWTAXPRICE = TT.FREFCOST,LT.FRAWSRCTAXPRICE=TT.FREFCOST  ", args.TmpSimulateResultTableName, "A");
                            // No date window, status test or positive-price filter applies to this
                            // source. A stored reference cost of 0 is written as 0, so the row
                            // still tests as unpriced at the next snapshot and a later source can
                            // fill it.
                            DBUtils.Execute(ctx, strSql);
                            // C# does not let one case fall through into the next, so every case
                            // ends with break and a single pass never runs two sources.
                            break;
                        // Purchase price list (FPRICETYPE '2'). There are two MERGEs: the first
                        // covers materials whose auxiliary properties do not affect price and
                        // matches on master and supply org. The second covers materials that do,
                        // and it also matches on FAUXPROPID. The IN / NOT IN lists on
                        // T_BD_MATERIALAUXPTY keep the two sets disjoint.
                        case "B": //采购价
                            // Each list is read twice: once under its own use org, and once under
                            // every org it is issued to (T_PUR_PRICELIST_ISSUE). This lets a
                            // supply org pick up a list that was shared to it. The coefficient is
                            // forced to 1 when it is 0, so the division cannot fail. For example,
                            // a price of 120 with a coefficient of 100 gives 1.2 per unit. The
                            // validity test includes any entry valid at some moment today: it must
                            // take effect by the end of today and must not expire before the start
                            // of today.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "B",DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)),DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Within each org and material, ROW_NUMBER puts the highest
                            // FDEFPRICELISTID first and then the latest approval date. Only row 1
                            // is merged, so one target row gets at most one source row. MAX only
                            // collapses entries that tie on list, date, unit and currency.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the same purchase-list
                            // lookup. The partition also takes FAUXPROPID, so each org,
                            // material and auxiliary property keeps its own winning row.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "B", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // When a flagged material has no list entry for a row's FAUXPROPID, no
                            // source row matches that row. It then keeps the value it had before
                            // this MERGE and stays open to later sources if that value is zero.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Outsourcing price list (T_IOS_*, FPRICETYPE 'Material'). The logic is
                        // the same as the purchase list, except FPRICEBASE is the divisor, with 0
                        // treated as 1. FDEFPRICELISTID is the constant '0', so the ranking falls
                        // to approval date alone. The price unit comes from FPRICEUNITID.
                        case "Z": //物料外协价
                            // Both the own-org arm and the issued-org arm read the T_IOS_* tables,
                            // and they check the entry's row-level audit and forbid codes as well
                            // as the header's. For example, FPRICE 50 with FPRICEBASE 10 gives a
                            // unit price of 5, and with FPRICEBASE 0 it stays 50. FDEFPRICELISTID
                            // is constant here, so when two lists for one org and material share
                            // an approval date, the query does not fix which of them ranks first.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName,"Z",DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // The validity test reads FEFFECTIVEDATE and FEXPRIYDATE on the
                            // outsourcing entry. It uses the same start-of-day and end-of-day
                            // bounds of the server date as the purchase lists.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the outsourcing price
                            // list. It is filtered to materials flagged in T_BD_MATERIALAUXPTY and
                            // matches on FAUXPROPID as well.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' AND PURE.FFORBIDSTATUS = '0'
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "Z", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Both outsourcing MERGEs write 'Z' as FRAWPRICESOURCE, so the result
                            // does not show whether a row was priced by the plain match or by the
                            // auxiliary-property match.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Latest audited purchase receipt with a positive price. The ranking is
                        // per stock org and material master by approval date, and the stock org is
                        // matched to the row's supply org. The currency is the settlement currency
                        // on the receipt's finance page.
                        case "C": //优先采购入库价
                            // There is no date window, so an audited receipt of any age counts,
                            // and only the most recently approved one per stock org and material
                            // is used. For example, two receipts for org 100 and one material at
                            // prices 8 and then 9 give 9. Entries priced 0 or below are dropped
                            // before ranking, so a newer zero-price receipt never hides an older
                            // priced one. The price unit comes from the receipt entry, not from
                            // the material.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                    AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FSUPPLYORGID = TT.FSTOCKORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID = TT.FPRICEUNITID,
                                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName,"C");
                            // Receipt MERGEs go through SQPUtil.ExecuteMergeSQL, not through
                            // DBUtils.Execute as the price-list MERGEs do.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            // This is the auxiliary-property variant of the receipt lookup. Here
                            // FAUXPROPID is part of the partition, so each property value keeps
                            // its own latest receipt.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                    AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FSUPPLYORGID = TT.FSTOCKORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID = TT.FPRICEUNITID,
                                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "C");
                            // A receipt whose FAUXPROPID differs from a row's property does not
                            // touch that row, which stays at its current value for later sources.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            break;
                        // Latest audited purchase order with a positive price. It ranks by
                        // purchase org and material master, and matches purchase org against the
                        // row's supply org.
                        case "D":  //优先采购订单价
                            // As with receipts, there is no date window, and order lines priced 0
                            // or below are left out before ranking. The order's purchase org must
                            // equal the row's supply org, so an order placed by org 100 never
                            // prices rows supplied by org 200. The currency comes from the order's
                            // finance page and the price unit from the order line.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID = TT.FPRICEUNITID,
                                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "D");
                            // The plain order MERGE runs first. Rows of materials flagged in
                            // T_BD_MATERIALAUXPTY are left to the auxiliary-property MERGE that
                            // follows.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            // This is the auxiliary-property variant of the purchase-order lookup,
                            // partitioned and matched on FAUXPROPID as well.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID  AND LT.FAUXPROPID=TT.FAUXPROPID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FPRICEUNITID,
                                    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "D");
                            // An order line whose FAUXPROPID matches none of the rows prices
                            // nothing, and each property of a flagged material is ranked on its
                            // own latest order.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            break;
                        // Period-end balance of the costing system for the current accounting year
                        // and period of the given accounting system, org and policy.
                        case "E": //财务月结值
                            // The dimension returned here limits the balances to the accounting
                            // policy in the arguments.
                            long dimesionId = SQPUtil.GetDimensionIDByAcctPolicy(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId);
                            // Item1 of the tuple goes into OTG.FYEAR and Item2 into OTG.FPERIOD,
                            // so the balances come from one year and period only. Both lookups
                            // take the same accounting system, org and policy from args, and "HS"
                            // is passed as it stands. dimesionId and currYearPeriod live in the
                            // scope of the whole switch block, so no other case of this switch can
                            // declare these names again.
                            Tuple<int, int> currYearPeriod = SQPUtil.GetSystemCurrYearPeriod(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId, "HS");
                            // Unit cost is amount divided by quantity, with zero quantity yielding
                            // 0 instead of a division error. It is rounded to the price digits of
                            // the base currency. For example, an amount of 1000 over a quantity of
                            // 3 at 2 digits gives 333.33. MAX picks one value per material when
                            // several stock dimensions exist. Matching ignores supply org, so all
                            // rows for the material take this value. The base currency is recorded
                            // as the source currency, and the tax price equals the non-tax price.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT DIM.FMASTERID  AS FMATERIALMASTERID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
        	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
        FROM T_HS_BALANCE BAL 
        INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
        INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
        INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
        INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
        WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4} AND DIM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
            AND DIM.FMASTERID  NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        GROUP BY DIM.FMASTERID ,MATB.FBASEUNITID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{5}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FBASEUNITID,
                                    LT.FRAWTAXPRICE = TT.FPRICE,LT.FRAWSRCTAXPRICE=TT.FPRICE ", args.TmpSimulateResultTableName,args.BaseCurrencyId.ToString(),dimesionId,currYearPeriod.Item1,currYearPeriod.Item2,"E");
                            // The currency column and the currency join both take
                            // args.BaseCurrencyId, and FPRICEDIGITS of that currency sets the
                            // rounding. For example, an amount of 500 over a quantity of 4 at 2
                            // digits gives 125.00. A balance with quantity 0 yields 0, which
                            // leaves the row unpriced at the next snapshot, so a later source can
                            // still fill it.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the balance lookup. It is
                            // grouped and matched per FAUXPROPID.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT DIM.FMASTERID AS FMATERIALMASTERID, DIM.FAUXPROPID,{1} AS FCURRENCYID ,MATB.FBASEUNITID,
        	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
        FROM T_HS_BALANCE BAL 
        INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
        INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
        INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
        INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
        WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4} AND DIM.FMASTERID  IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
            AND DIM.FMASTERID  IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        GROUP BY DIM.FMASTERID ,DIM.FAUXPROPID,MATB.FBASEUNITID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{5}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID ,LT.FPRICEUNITID=TT.FBASEUNITID,
                                    LT.FRAWTAXPRICE = TT.FPRICE,LT.FRAWSRCTAXPRICE=TT.FPRICE  ", args.TmpSimulateResultTableName, args.BaseCurrencyId.ToString(), dimesionId, currYearPeriod.Item1, currYearPeriod.Item2, "E");
                            // Each FAUXPROPID of a flagged material gets its own rounded unit
                            // cost. When several balance rows share one property, MAX keeps the
                            // largest of them.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Finance cost price. The work table is refilled from scratch, one row per
                        // distinct material and auxiliary property still unpriced, with the cost
                        // starting at 0. The finance service then writes costs into that table,
                        // and the result is merged back.
                        case "F": //财务成本价
                            // The table is cleared first so that rows from an earlier pass or
                            // source cannot leak into this merge.
                            strSql = string.Format(@"DELETE {0}", args.TmpCostPriceTableName);
                            // A DELETE with no WHERE empties the whole cost temp table. The raw
                            // and reference F cases both use this table in turn, so it can hold
                            // rows from another pass.
                            DBUtils.Execute(ctx, strSql);
                            // The rows added below write FORGID, FMATERIALMASTERID, FAUXPROPID and
                            // FCOSTPRICE. The DataTable built here for args.TmpCostPriceTableName
                            // must therefore carry those columns, or the DataRow indexer throws.
                            DataTable dtcostPrice = PrepareCostPriceDataTable(args.TmpCostPriceTableName);
                            // DISTINCT folds all unpriced rows that share a master and an
                            // auxiliary property into one cost request. For example, three
                            // unpriced rows for master 7 with property 0, spread over two supply
                            // orgs, become the single pair (7, 0).
                            strSql = string.Format("SELECT distinct FMATERIALMASTERID,FAUXPROPID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0 ", args.TmpSimulateResultTableName);
                            DynamicObjectCollection materialAuxPtys = DBUtils.ExecuteDynamicObject(ctx, strSql);
                            // When no unpriced rows remain, the service call and the merge are
                            // skipped.
                            if (!ObjectUtils.IsNullOrEmpty(materialAuxPtys) && materialAuxPtys.Count > 0)
                            {
                                // The loop only adds DataRows in memory, one per pair, and nothing
                                // reaches the database until BulkInserts runs.
                                foreach (DynamicObject auxptys in materialAuxPtys)
                                {
                                    DataRow dr = dtcostPrice.NewRow();
                                    // Every row is keyed to the accounting org from the arguments,
                                    // whatever the supply org of the quote row.
                                    dr["FORGID"] = args.AcctOrgId;
                                    // Both ids pass through Convert.ToInt64, so the selected
                                    // columns must hold integral values for the rows to be built.
                                    dr["FMATERIALMASTERID"] = Convert.ToInt64(auxptys["FMATERIALMASTERID"]);
                                    dr["FAUXPROPID"] =Convert.ToInt64(auxptys["FAUXPROPID"]);
                                    // FCOSTPRICE starts at 0. If the finance service leaves a row
                                    // at 0, the MERGE below still writes 0 with source 'F', and
                                    // the row stays unpriced at the next snapshot.
                                    dr["FCOSTPRICE"] = 0;
                                    dtcostPrice.Rows.Add(dr);
                                }
                                // All rows are inserted in one call before the service runs,
                                // because the service works only on what the temp table holds at
                                // the moment it is called.
                                DBUtils.BulkInserts(ctx, dtcostPrice);
                                // The service is resolved through
                                // IxbeNo.BD.Contracts.ServiceFactory with the caller's context
                                // every time this case runs.
                                IFINServiceForSCM serviceFINSCM = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForSCM>(ctx);
                                // The service fills FCOSTPRICE in the temp table in place. The
                                // MERGE that follows reads whatever it leaves there, including 0.
                                serviceFINSCM.GetMaterialCostPriceForTempTable(ctx, args.TmpCostPriceTableName);
                                // The unpriced filter sits in the ON clause here, because the
                                // source table is not restricted by it. The currency is always the
                                // base currency, and the base unit is the price unit.
                                strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT BAL.FORGID,BAL.FMATERIALMASTERID,BAL.FAUXPROPID,BAL.FCOSTPRICE,TMB.FBASEUNITID
        FROM {1} BAL 
        JOIN T_BD_MATERIALBASE TMB ON BAL.FMATERIALMASTERID = TMB.FMATERIALID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND ISNULL(FRAWPRICEOLD,0) = 0) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{2}',LT.FRAWPRICE = TT.FCOSTPRICE,LT.FRAWSRCPRICE=TT.FCOSTPRICE,LT.FRAWSRCCURRENCYID={3},LT.FPRICEUNITID=TT.FBASEUNITID,
                                    LT.FRAWTAXPRICE = TT.FCOSTPRICE,LT.FRAWSRCTAXPRICE=TT.FCOSTPRICE  ", args.TmpSimulateResultTableName, args.TmpCostPriceTableName, "F", args.BaseCurrencyId.ToString());
                                // The temp rows built above are one per master and auxiliary
                                // property, so a result row meets at most one of them. FORGID is
                                // selected but takes no part in the match, which means a single
                                // cost reaches rows of every supply org for that pair.
                                DBUtils.Execute(ctx, strSql);
                            }
                            break;
                        // Price list of type '4'. It has the same structure, ranking and validity
                        // window as the purchase-list source, with separate MERGEs for materials
                        // whose auxiliary properties do not affect price and for those whose
                        // properties do.
                        case "G": //指定供应商的价格
                            // The issued-org arm selects PURISSUE.FISSUEORGID without an alias,
                            // but UNION ALL takes its column names from the first SELECT, so the
                            // column is still read as FUSEORGID. For example, a type '4' list
                            // owned by org 100 and issued to org 200 can price rows supplied by
                            // either org. The coefficient division and the validity window work as
                            // in the purchase-list source.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                        AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
                    FROM T_PUR_PRICELIST PUR
                    JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
                    JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
                    JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
                    WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                        AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                        AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                        AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "G", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Within each org and material, the list with the higher
                            // FDEFPRICELISTID wins, and a later approval breaks ties, exactly as
                            // in source B.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the type '4' lookup,
                            // matched on FAUXPROPID as well.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICESOURCE='{1}',LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,LT.FPRICEUNITID=TT.FUNITID,
                                        LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "G", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Rows of flagged materials whose property has no type '4' entry stay
                            // as they were and remain open to later sources.
                            DBUtils.Execute(ctx, strSql);
                            break;
                    }
                }
                // This is the reference price chain. It has the same sources as the raw chain, but
                // it reads the FREFPRICEOLD snapshot and writes the FREF* columns. Raw prices are
                // never read or changed here.
                if (StringUtils.EqualsIgnoreCase(item.PriceType, "B"))
                {
                    // FREFPRICEOLD is a separate snapshot, so the reference chain's zero test
                    // never looks at raw prices. A row can therefore be raw-priced by one source
                    // and reference-priced by another.
                    strSql = string.Format(@"UPDATE {0} SET FREFPRICEOLD = FREFPRICE", args.TmpSimulateResultTableName);
                    DBUtils.Execute(ctx, strSql); //先将FREFPRICE保存到FREFPRICEOLD上
                    // The same codes as in the raw chain choose the same kind of lookup. Only the
                    // column family that is written differs, and FREFPRICESOURCE records which
                    // code priced the row.
                    switch (item.PriceSource)
                    {
                        // Reference cost from the material's stock page, matched by FMATERIALID.
                        // Tax and non-tax reference prices get the same value.
                        case "A": //成本价
                            // The reference chain keeps its own unit column, FREFPRICEUNITID,
                            // which is set here to the base unit. The unit section converts
                            // FREFPRICE_1 from that unit separately from the raw price. A
                            // reference cost of 0 is written as 0 and leaves the row open to the
                            // next reference source.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT TM.FMATERIALID,TMS.FCURRENCYID,TMS.FREFCOST,TMB.FBASEUNITID
        FROM T_BD_MATERIAL TM
        JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID = TMB.FMATERIALID
        JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID 
        WHERE TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
        ) TT ON (LT.FMATERIALID = TT.FMATERIALID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FREFCOST,LT.FREFSRCPRICE=TT.FREFCOST,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID = TT.FBASEUNITID,
                                    LT.FREFTAXPRICE = TT.FREFCOST,LT.FREFSRCTAXPRICE=TT.FREFCOST", args.TmpSimulateResultTableName, "A");
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Purchase price list for the reference price. Own-org and issued-org
                        // entries are unioned, the default list is preferred, then the latest
                        // approval. Only entries valid at some point today count.
                        case "B": //采购价
                            // Ranking and the coefficient division are the same as in the raw
                            // purchase-list source. For example, two valid lists for org 100 with
                            // FDEFPRICELISTID 1 and 0 give the price from the first, even when the
                            // second was approved later.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "B", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Rows of materials flagged in T_BD_MATERIALAUXPTY are not reached by
                            // this MERGE; the next MERGE handles them.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the reference
                            // purchase-list lookup.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='2' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "B", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // A match needs the same supply org, master and FAUXPROPID; every
                            // other row keeps its reference price.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Outsourcing price list for the reference price. FPRICEBASE is the
                        // divisor, with 0 treated as 1.
                        case "Z": //物料外协价
                            // The row-level audit and forbid checks and the FPRICEBASE divisor are
                            // the same as in the raw outsourcing source. For example, FPRICEBASE 4
                            // and FPRICE 10 give 2.5. The price unit is the entry's FPRICEUNITID,
                            // which is stored as FREFPRICEUNITID.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A'  AND PURE.FFORBIDSTATUS = '0'
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName,"Z", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Both arms read only entries whose master still has an unpriced
                            // reference row, so materials that are already reference-priced add no
                            // rows to the source.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the reference outsourcing
                            // lookup.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' AND PURE.FFORBIDSTATUS = '0'
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "Z", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Because FAUXPROPID is part of the match, each property value of a
                            // flagged material can end up with a different outsourcing price.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Latest audited receipt for the reference price, per stock org and
                        // material master, with a positive price only.
                        case "C": //优先采购入库价
                            // The inner query also selects TE.FMATERIALID, but the outer SELECT
                            // drops it, so matching uses only the master and the stock org. As in
                            // the raw chain, the newest audited receipt with a positive price
                            // wins, and no date window applies.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT FSTOCKORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (
        	SELECT TH.FSTOCKORGID,TE.FMATERIALID,TM.FMASTERID AS FMATERIALMASTERID, 
        			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
        			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
        	FROM T_STK_INSTOCK TH
        	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
        	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
        	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
        	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                    AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FSUPPLYORGID = TT.FSTOCKORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "C");
                            // Rows of flagged materials are handled by the next MERGE.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            // This is the auxiliary-property variant of the reference receipt
                            // lookup, with FAUXPROPID in the partition.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT FSTOCKORGID,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (
        	SELECT TH.FSTOCKORGID,TE.FMATERIALID,TM.FMASTERID AS FMATERIALMASTERID, TE.FAUXPROPID,
        			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
        			   ROW_NUMBER() OVER(PARTITION BY TH.FSTOCKORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
        	FROM T_STK_INSTOCK TH
        	JOIN T_STK_INSTOCKFIN THF ON TH.FID = THF.FID
        	JOIN T_STK_INSTOCKENTRY TE ON TH.FID = TE.FID
        	JOIN T_STK_INSTOCKENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
        	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                    AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FSUPPLYORGID = TT.FSTOCKORGID AND LT.FAUXPROPID = TT.FAUXPROPID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "C");
                            // Each property value is ranked on its own, so property A of a
                            // material can take a newer receipt than property B of the same
                            // material.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            break;
                        // Latest audited purchase order for the reference price, per purchase org
                        // and material master.
                        case "D":  //优先采购订单价
                            // Orders are filtered only by audit status and a positive price. The
                            // purchase org must equal the row's supply org for the price to land
                            // on that row.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                    AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "D");
                            // Rows of flagged materials are left to the auxiliary-property MERGE
                            // that follows.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            // This is the auxiliary-property variant of the reference
                            // purchase-order lookup.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FAUXPROPID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (
        	SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID,TE.FAUXPROPID, 
        			   TEF.FPRICEUNITID,TEF.FPRICE,TEF.FTAXPRICE,THF.FSETTLECURRID AS FCURRENCYID,
        			   ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID,TE.FAUXPROPID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
        	FROM T_PUR_POORDER TH
        	JOIN T_PUR_POORDERFIN THF ON TH.FID = THF.FID
        	JOIN T_PUR_POORDERENTRY TE ON TH.FID = TE.FID
        	JOIN T_PUR_POORDERENTRY_F TEF ON TE.FENTRYID = TEF.FENTRYID
        	JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                    AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID  AND LT.FAUXPROPID = TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,LT.FREFPRICEUNITID=TT.FPRICEUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE ", args.TmpSimulateResultTableName, "D");
                            // The currency and unit come from the winning order line and its
                            // finance page, as in the raw chain.
                            SQPUtil.ExecuteMergeSQL(ctx, strSql);
                            break;
                        // Period-end balance for the reference price. The unit cost is amount over
                        // quantity, 0 when the quantity is 0, rounded to the base currency's price
                        // digits.
                        case "E": //财务月结值
                            // dimesionId can be declared again here because this switch is a
                            // separate block from the raw chain's switch. Within one switch, every
                            // case shares one scope.
                            long dimesionId = SQPUtil.GetDimensionIDByAcctPolicy(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId);
                            // It passes the same accounting system, org, policy and "HS" as the
                            // raw chain, so raw and reference balance prices come from one year
                            // and period.
                            Tuple<int, int> currYearPeriod = SQPUtil.GetSystemCurrYearPeriod(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId, "HS");
                            // For example, an amount of 90 over a quantity of 8 at 2 price digits
                            // gives 11.25. The match uses the master alone, so every row of that
                            // material takes the value whatever its supply org.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT DIM.FMASTERID  AS FMATERIALMASTERID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
        	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
        FROM T_HS_BALANCE BAL 
        INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
        INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
        INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
        INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
        WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4} AND DIM.FMASTERID  IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
            AND DIM.FMASTERID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        GROUP BY DIM.FMASTERID,MATB.FBASEUNITID 
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{5}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FBASEUNITID,
                                        LT.FREFTAXPRICE = TT.FPRICE,LT.FREFSRCTAXPRICE=TT.FPRICE ", args.TmpSimulateResultTableName, args.BaseCurrencyId.ToString(), dimesionId, currYearPeriod.Item1, currYearPeriod.Item2, "E");
                            // The plain balance MERGE covers masters that are not in the flagged
                            // FMATERIALID list. The auxiliary-property MERGE that follows covers
                            // the rest.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the reference balance
                            // lookup, grouped and matched per FAUXPROPID.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT DIM.FMASTERID  AS FMATERIALMASTERID,DIM.FAUXPROPID, {1} AS FCURRENCYID ,MATB.FBASEUNITID,
        	MAX(ROUND(CASE WHEN BAL.FQTY=0 THEN 0 ELSE (BAL.FAMOUNT/BAL.FQTY) END, CURR.FPRICEDIGITS)) AS FPRICE 
        FROM T_HS_BALANCE BAL 
        INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID=BAL.FDIMEENTRYID 
        INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID= BAL.FID 
        INNER JOIN T_BD_MATERIALBASE MATB ON MATB.FMATERIALID=DIM.FMASTERID 
        INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={1}
        WHERE OTG.FDIMENSIONID={2} AND OTG.FYEAR={3}  AND OTG.FPERIOD = {4} AND DIM.FMASTERID  IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
            AND DIM.FMASTERID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        GROUP BY DIM.FMASTERID,DIM.FAUXPROPID,MATB.FBASEUNITID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID = TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{5}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FBASEUNITID,
                                        LT.FREFTAXPRICE = TT.FPRICE,LT.FREFSRCTAXPRICE=TT.FPRICE  ", args.TmpSimulateResultTableName, args.BaseCurrencyId.ToString(), dimesionId, currYearPeriod.Item1, currYearPeriod.Item2, "E");
                            // When two balance rows exist for one property, MAX keeps the larger
                            // rounded unit cost.
                            DBUtils.Execute(ctx, strSql);
                            break;
                        // Finance cost for the reference price. The temp table is rebuilt for rows
                        // with no reference price yet, filled by the finance service, then merged.
                        case "F": //财务成本价
                            // The cost temp table is emptied again, because the raw F case or an
                            // earlier reference F pass may have left rows in it.
                            strSql = string.Format(@"DELETE {0}", args.TmpCostPriceTableName);
                            DBUtils.Execute(ctx, strSql);
                            DataTable dtcostPrice = PrepareCostPriceDataTable(args.TmpCostPriceTableName);
                            // The unpriced test here uses FREFPRICEOLD, so the pairs sent to the
                            // finance service can differ from those sent by the raw F case.
                            strSql = string.Format("SELECT distinct FMATERIALMASTERID,FAUXPROPID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0 ", args.TmpSimulateResultTableName);
                            DynamicObjectCollection materialAuxPtys = DBUtils.ExecuteDynamicObject(ctx, strSql);
                            // Both the null check and the count test must pass. An empty result
                            // skips the insert, the service call and the merge, which leaves the
                            // cost table empty.
                            if (!ObjectUtils.IsNullOrEmpty(materialAuxPtys) && materialAuxPtys.Count > 0)
                            {
                                foreach (DynamicObject auxptys in materialAuxPtys)
                                {
                                    DataRow dr = dtcostPrice.NewRow();
                                    // Every request is made under args.AcctOrgId, the same org the
                                    // raw chain uses.
                                    dr["FORGID"] = args.AcctOrgId;
                                    dr["FMATERIALMASTERID"] = Convert.ToInt64(auxptys["FMATERIALMASTERID"]);
                                    dr["FAUXPROPID"] = Convert.ToInt64(auxptys["FAUXPROPID"]);
                                    // Cost starts at 0, and any row the service does not fill is
                                    // merged as a reference price of 0.
                                    dr["FCOSTPRICE"] = 0;
                                    dtcostPrice.Rows.Add(dr);
                                }
                                // The insert must finish before the service call below, which
                                // works on the rows now in the table.
                                DBUtils.BulkInserts(ctx, dtcostPrice);
                                IFINServiceForSCM serviceFINSCM = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForSCM>(ctx);
                                // The service writes FCOSTPRICE in place, and the MERGE below
                                // reads the table after the call returns.
                                serviceFINSCM.GetMaterialCostPriceForTempTable(ctx, args.TmpCostPriceTableName);
                                // The unpriced filter on FREFPRICEOLD is in the ON clause, because
                                // the temp table source is not filtered. The base currency and
                                // base unit are written as the source currency and unit.
                                strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT BAL.FORGID,BAL.FMATERIALMASTERID,BAL.FAUXPROPID,BAL.FCOSTPRICE,TMB.FBASEUNITID
        FROM {1} BAL 
        JOIN T_BD_MATERIALBASE TMB ON BAL.FMATERIALMASTERID = TMB.FMATERIALID
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID AND ISNULL(FREFPRICEOLD,0) = 0) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{2}',LT.FREFPRICE = TT.FCOSTPRICE,LT.FREFSRCPRICE=TT.FCOSTPRICE,LT.FREFSRCCURRENCYID={3},LT.FREFPRICEUNITID=TT.FBASEUNITID,
                                        LT.FREFTAXPRICE = TT.FCOSTPRICE,LT.FREFSRCTAXPRICE=TT.FCOSTPRICE  ", args.TmpSimulateResultTableName, args.TmpCostPriceTableName, "F", args.BaseCurrencyId.ToString());
                                // Source code 'F' is written to FREFPRICESOURCE for each matched
                                // row, together with the base currency and the base unit.
                                DBUtils.Execute(ctx, strSql);
                            }
                            break;
                        // Type '4' price list for the reference price.
                        case "G": //指定供应商的价格
                            // Type '4' lists are combined over own and issued orgs, ranked by
                            // FDEFPRICELISTID and then by approval date, and bounded by today's
                            // window, as in the raw G case.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID ) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "G", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // Flagged materials are left for the next MERGE.
                            DBUtils.Execute(ctx, strSql);
                            // This is the auxiliary-property variant of the type '4' reference
                            // lookup.
                            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,PUR.FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICECOEFFICIENT = 0 THEN 1 ELSE PURE.FPRICECOEFFICIENT END AS FPRICECOEFFICIENT
            FROM T_PUR_PRICELIST PUR
            JOIN T_PUR_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_PUR_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='4' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FDISABLESTATUS='B' 
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FREFPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID) 
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICESOURCE='{1}' , LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID ,LT.FREFPRICEUNITID=TT.FUNITID,
                                        LT.FREFTAXPRICE = TT.FTAXPRICE,LT.FREFSRCTAXPRICE=TT.FTAXPRICE", args.TmpSimulateResultTableName, "G", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dbDate)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dbDate)));
                            // After this MERGE the pass ends. Rows whose reference price is still
                            // zero wait for the next reference entry.
                            DBUtils.Execute(ctx, strSql);
                            break;
                    }
                }
            }
            #region 清空自制件价格
            // This runs after all sources have been tried. Rows of class '3' with no BOM get their
            // raw and reference prices and sources blanked, whatever a source may have filled. A
            // single space is written as the source, not NULL.
            string strSqlTemp = string.Format(@"UPDATE {0} SET FRAWPRICESOURCE=' ',FRAWPRICE = 0,FREFPRICE=0,FRAWSRCPRICE=0,FREFSRCPRICE=0,FREFPRICESOURCE=' ' WHERE FERPCLSID = '3' AND ISNULL(FMATBOMID,0)=0 ", args.TmpSimulateResultTableName);
            // The reset runs once, after the loop and before the currency section. It zeroes
            // FRAWSRCPRICE and FREFSRCPRICE as well as the prices, because that section rebuilds
            // everything from the source columns. It leaves the currency and unit columns as a
            // source set them.
            DBUtils.Execute(ctx, strSqlTemp);
            #endregion
            #region 3.0版本处理，将单价按汇率折算为报价币别
                // strSqlTAX is shared by the conversion and unit sections and is overwritten
                // before each statement.
                string strSqlTAX = "";
                // GetTaxPrice chooses whether the tax-inclusive or the tax-exclusive source price
                // is carried into the quote currency.
                if (args.GetTaxPrice)
                {
                    // The _1 columns are first set to the unconverted source price. A row with no
                    // matching rate in V_CRE_NEWRATE is skipped by the MERGE below and keeps this
                    // value.
                    strSqlTAX = string.Format(@"UPDATE {0} SET FRAWPRICE_1=FRAWSRCTAXPRICE,FREFPRICE_1=FREFSRCTAXPRICE ", args.TmpSimulateResultTableName);
                    // The preset covers every row, including rows that no source priced. Their
                    // source price columns carry whatever they held before this method ran.
                    DBUtils.Execute(ctx, strSqlTAX);
                    // The conversion uses rate type 1 from the source currency to the quote
                    // currency, rounded to PriceScalar. For example, 10 at a rate of 6.5 with a
                    // scale of 2 gives 65.00.
                    strSqlTAX = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCTAXPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
        FROM {0} T1
            JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FRAWSRCCURRENCYID AND TR.FCYTOID={1}
        ) TT ON (LT.FENTRYID = TT.FENTRYID)
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE_1 = ROUND(TT.FRAWSRCTAXPRICE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    // Only rate type 1 is joined, and the target currency is args.QuoteCurrencyId.
                    // For example, a tax price of 3.456 at a rate of 1 with PriceScalar 2 becomes
                    // 3.46. The join on FENTRYID pairs each row with its own source price.
                    DBUtils.Execute(ctx, strSqlTAX);
                    strSqlTAX = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FREFSRCTAXPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
        FROM {0} T1
           JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FREFSRCCURRENCYID AND TR.FCYTOID={1}
        ) TT ON (LT.FENTRYID = TT.FENTRYID)
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE_1 = ROUND(TT.FREFSRCTAXPRICE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    // The reference price is converted from its own source currency,
                    // FREFSRCCURRENCYID. That currency can differ from the raw one when the two
                    // chains were priced by different sources.
                    DBUtils.Execute(ctx, strSqlTAX);
                }
                else
                {
                    // This is the tax-exclusive branch. It has the same preset followed by rate
                    // conversion, but starts from FRAWSRCPRICE and FREFSRCPRICE.
                    strSqlTAX = string.Format(@"UPDATE {0} SET FRAWPRICE_1=FRAWSRCPRICE,FREFPRICE_1=FREFSRCPRICE ", args.TmpSimulateResultTableName);
                    // In the tax-exclusive preset as well, rows that find no rate keep their price
                    // in the source currency.
                    DBUtils.Execute(ctx, strSqlTAX);
                    strSqlTAX = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
        FROM {0} T1
            JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FRAWSRCCURRENCYID AND TR.FCYTOID={1}
        ) TT ON (LT.FENTRYID = TT.FENTRYID)
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE_1 = ROUND(TT.FRAWSRCPRICE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    // For example, a price of 8 in a currency whose rate to the quote currency is
                    // 0.125, with PriceScalar 4, becomes 1.0000.
                    DBUtils.Execute(ctx, strSqlTAX);
                    strSqlTAX = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FREFSRCPRICE,TR.FEXCHANGERATE AS FEXCHANGERATE
        FROM {0} T1
           JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FREFSRCCURRENCYID AND TR.FCYTOID={1}
        ) TT ON (LT.FENTRYID = TT.FENTRYID)
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE_1 = ROUND(TT.FREFSRCPRICE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    // As above, only rows whose reference source currency has a type 1 rate to the
                    // quote currency are changed.
                    DBUtils.Execute(ctx, strSqlTAX);
                }
            #endregion
            #region 处理辅助属性
            // From here on, the final FRAWPRICE and FREFPRICE are rebuilt only from the converted
            // _1 columns. They are zeroed first so that no source-currency value survives in them.
            strSqlTAX =string.Format(@"UPDATE {0} SET FRAWPRICE=0,FREFPRICE=0 ", args.TmpSimulateResultTableName);
            // This must follow the conversion section, because up to this point FRAWPRICE and
            // FREFPRICE still held source-currency values.
            DBUtils.Execute(ctx, strSqlTAX);
            // Rows with material type '2' also have their converted prices zeroed, so every unit
            // step below yields 0 for them.
            strSqlTAX = string.Format(@"UPDATE {0} SET FRAWPRICE=0,FREFPRICE=0,FRAWPRICE_1=0,FREFPRICE_1=0 WHERE FMATERIALTYPE = '2' ", args.TmpSimulateResultTableName);
            // Placed after the conversion, it overrides the _1 values just computed. If it ran
            // before the conversion, the preset there would refill _1 from the source columns and
            // these rows would be priced again.
            DBUtils.Execute(ctx, strSqlTAX);
            #endregion
            #region 处理单位
            // Where the quote unit already equals the price unit, the converted price is copied
            // without conversion.
            strSqlTAX = string.Format(@"UPDATE {0}  SET FRAWPRICE = FRAWPRICE_1 WHERE FUNITID = FPRICEUNITID ", args.TmpSimulateResultTableName);
            // Comparing FUNITID with FPRICEUNITID handles rows that need no unit factor. For
            // example, a row quoted and priced in the same unit with FRAWPRICE_1 4.2 gets
            // FRAWPRICE 4.2.
            DBUtils.Execute(ctx, strSqlTAX);
            strSqlTAX = string.Format(@"UPDATE {0}  SET FREFPRICE = FREFPRICE_1 WHERE FUNITID = FREFPRICEUNITID ", args.TmpSimulateResultTableName);
            // The reference price compares the quote unit with its own FREFPRICEUNITID, so the raw
            // and reference prices of one row can take different paths.
            DBUtils.Execute(ctx, strSqlTAX);
            // The arguments name the price unit column, the target unit column, the converted
            // price column and the output price column, rounded to PriceScalar.
            UpdateUnitPrice(ctx, "FPRICEUNITID", "FUNITID", "FRAWPRICE_1", "FRAWPRICE", args.TmpSimulateResultTableName, args.PriceScalar);
            // UpdateUnitPrice is called once for each price family, with the same table and scale.
            UpdateUnitPrice(ctx, "FREFPRICEUNITID", "FUNITID", "FREFPRICE_1", "FREFPRICE", args.TmpSimulateResultTableName, args.PriceScalar);
            #endregion
            #region 处理map单位
            // The FPRICEUNIT* columns are filled in the same way, keyed on FMPRICEUNITID. A direct
            // copy is used when it equals the price unit.
            strSqlTAX = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE_1 WHERE FMPRICEUNITID = FPRICEUNITID ", args.TmpSimulateResultTableName);
            // FMPRICEUNITID is a third unit column, and these copies take the _1 values, which are
            // already in the quote currency.
            DBUtils.Execute(ctx, strSqlTAX);
            strSqlTAX = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFPRICE_1 WHERE FMPRICEUNITID = FREFPRICEUNITID ", args.TmpSimulateResultTableName);
            // The reference copy tests FREFPRICEUNITID, the reference chain's own unit, against
            // FMPRICEUNITID.
            DBUtils.Execute(ctx, strSqlTAX);
            // When FMPRICEUNITID equals the quote unit, the price already computed for the quote
            // unit is taken. This overwrites the copy above for rows where both conditions hold.
            strSqlTAX = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE,FPRICEUNITREFPRICE = FREFPRICE  WHERE FMPRICEUNITID = FUNITID ", args.TmpSimulateResultTableName);
            // It reads FRAWPRICE and FREFPRICE, so it must run after the quote-unit section has
            // built them.
            DBUtils.Execute(ctx, strSqlTAX);
            // This converts from the price unit to FMPRICEUNITID for the remaining rows, using the
            // same helper and scale.
            UpdateUnitPrice(ctx, "FPRICEUNITID", "FMPRICEUNITID", "FRAWPRICE_1", "FPRICEUNITRAWPRICE", args.TmpSimulateResultTableName, args.PriceScalar);
            // These last two calls write FPRICEUNITRAWPRICE and FPRICEUNITREFPRICE from the _1
            // columns and end the method, and nothing later in it reads those columns.
            UpdateUnitPrice(ctx, "FREFPRICEUNITID", "FMPRICEUNITID", "FREFPRICE_1", "FPRICEUNITREFPRICE", args.TmpSimulateResultTableName, args.PriceScalar);
            #endregion
        }
    }
}
