/*
 * Prices the subcomponent rows of a simulated quote held in the temporary table
 * args.TmpSimulateResultTableName, then converts those prices into the quote currency and into the
 * row's units. GetSubPriceInfo walks args.SubPriceInfo in ascending Prior order. Each entry's
 * PriceType picks the column group to fill: FSUBEXPENSE for "A", FSUBREFEXPENSE for "B". Its
 * PriceSource picks the data: price lists, payables, or purchase orders of business type 'WW'. The
 * temporary table is the only state shared between steps, so the order of the statements decides
 * the result, and UpdateProductSubAmount runs last.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using System.Data;
using System.Linq;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// 模拟报价子件取价
        /// </summary>
        private void GetSubPriceInfo(Context ctx, SimulateParameter args)
        {
            // The platform time service supplies the system time for this context. It is read
            // once, so every price-list query in the loop uses the same day window.
            var time = ServiceHelper.GetService<ITimeService>();
            // now sets the price-list validity check. An entry qualifies when its FEFFECTIVEDATE
            // is no later than the end of today and its FEXPIRYDATE is no earlier than the start
            // of today, so an entry valid at any moment of today counts.
            var now = time.GetSystemDateTime(ctx);
            // Runs before the loop that reads args.SubPriceInfo and writes prices into the
            // temporary table.
            GetProductSubPriceInfo(ctx, args);
            // Lower Prior values run first. Each MERGE only reads materials that still have a row
            // whose target price is null or zero, so a material already priced on all its rows is
            // not looked up again by later entries. LINQ OrderBy is stable, so entries with equal
            // Prior keep their list order.
            foreach (var info in args.SubPriceInfo.OrderBy(p => p.Prior))
            {
                #region 采购类型
                // PriceType is compared ignoring case. Type "A" fills FSUBEXPENSE, FSUBTAXEXPENSE,
                // their FSUBSRC copies, FSUBSRCCURRENCYID and FSUBPRICEUNITID. Any PriceType other
                // than "A" or "B" leaves the table unchanged.
                if (StringUtils.EqualsIgnoreCase(info.PriceType, "A"))
                {
                    // Unlike PriceType, the switch compares PriceSource case-sensitively, so a
                    // lowercase "a" matches no case and the entry does nothing. The letter of the
                    // case that runs is written into FSUBEXPSOURCE of every row it prices.
                    switch (info.PriceSource)
                    {
                        // Price-list source. Candidate prices come from each list's own FUSEORGID
                        // and, through the UNION ALL, from every FISSUEORGID in
                        // T_PUR_PRICELIST_ISSUE, so an issued list also prices rows of those orgs.
                        // The MERGE has only a WHEN MATCHED branch, so it updates existing rows
                        // and never adds any.
                        case "A":
                            {
                                // Each entry price is divided by its price coefficient, with 0
                                // read as 1. For example, price 120 with coefficient 12 gives 10,
                                // and with coefficient 0 gives 120. Entries sharing org, material,
                                // currency, FDEFPRICELISTID, FAPPROVEDATE and unit collapse to
                                // their highest per-unit price. Within each org and material, the
                                // row with the highest FDEFPRICELISTID and then the latest
                                // FAPPROVEDATE is kept. Only rows with FERPCLSID '3' whose
                                // FSUPPLYORGID equals that org get the price.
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBEXPSOURCE='{1}',LT.FSUBEXPENSE = TT.FPRICE,LT.FSUBSRCEXPENSE=TT.FPRICE,
                                        LT.FSUBTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCTAXEXPENSE=TT.FTAXPRICE,
                                        LT.FSUBSRCCURRENCYID=TT.FCURRENCYID ,LT.FSUBPRICEUNITID = TT.FUNITID",
                              args.TmpSimulateResultTableName,
                              "A", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)));
                                // This first pass leaves out materials listed in
                                // T_BD_MATERIALAUXPTY with FISAFFECTPRICE '1'. Its match ignores
                                // FAUXPROPID, so the one chosen price is written to every row of
                                // that material, org and FERPCLSID.
                                DBUtils.Execute(ctx, sql);
                                // Second pass for materials whose auxiliary properties affect
                                // price. It also matches on FAUXPROPID, so each property
                                // combination gets its own price. The ROW_NUMBER partition also
                                // takes FAUXPROPID, so each combination per org and material
                                // reaches the merge.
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBEXPSOURCE='{1}',LT.FSUBEXPENSE = TT.FPRICE,LT.FSUBSRCEXPENSE=TT.FPRICE,
                                        LT.FSUBTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCTAXEXPENSE=TT.FTAXPRICE,
                                        LT.FSUBSRCCURRENCYID=TT.FCURRENCYID ,LT.FSUBPRICEUNITID = TT.FUNITID",
                              args.TmpSimulateResultTableName,
                              "A", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)));
                                // In the second pass, a row whose FAUXPROPID matches no valid
                                // price-list entry stays at zero. A later entry in the loop can
                                // then price it.
                                DBUtils.Execute(ctx, sql);
                                break;
                            }
                        // Payable source. It takes entries with FDOCUMENTSTATUS 'C' and a positive
                        // price, and keeps the one with the latest FAPPROVEDATE per purchase org
                        // and material. There is no auxiliary-property split, no coefficient
                        // division and no date window. One payable price, with the header currency
                        // and the entry's price unit, goes to every FAUXPROPID row of the material
                        // and org.
                        case "B":
                            {
                                // string.Format receives only the table name and the source letter
                                // here, so the text must not use {2} or {3}; either would throw a
                                // FormatException.
                                var sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (	
                SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID, 
        			           TE.FPRICEUNITID,TE.FPRICE,TE.FTAXPRICE,TH.FCURRENCYID AS FCURRENCYID,
        			           ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
                FROM T_AP_PAYABLE TH
                JOIN T_AP_PAYABLEENTRY TE ON TH.FID = TE.FID
                JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
                WHERE TH.FDOCUMENTSTATUS='C'  AND TE.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBEXPSOURCE='{1}',LT.FSUBEXPENSE = TT.FPRICE,LT.FSUBSRCEXPENSE=TT.FPRICE,
                                    LT.FSUBTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCTAXEXPENSE=TT.FTAXPRICE,
                                    LT.FSUBSRCCURRENCYID=TT.FCURRENCYID ,LT.FSUBPRICEUNITID = TT.FPRICEUNITID",
                                    args.TmpSimulateResultTableName,
                                    "B");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
                                break;
                            }
                        // Purchase-order source, limited to FBUSINESSTYPE 'WW', FDOCUMENTSTATUS
                        // 'C' and a positive entry price. Price and price unit come from
                        // T_PUR_POORDERENTRY_F, and the currency comes from FSETTLECURRID in
                        // T_PUR_POORDERFIN. The order with the latest FAPPROVEDATE per purchase
                        // org and material wins.
                        case "C":
                            {
                                // First pass, for materials whose auxiliary properties do not
                                // affect price. It is matched without FAUXPROPID, like the first
                                // price-list pass.
                                var sql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBEXPSOURCE='{1}',LT.FSUBEXPENSE = TT.FPRICE,LT.FSUBSRCEXPENSE=TT.FPRICE,LT.FSUBTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCTAXEXPENSE=TT.FTAXPRICE,
                                    LT.FSUBSRCCURRENCYID=TT.FCURRENCYID ,LT.FSUBPRICEUNITID = TT.FPRICEUNITID",
                                    args.TmpSimulateResultTableName,
                                    "C");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
                                // Second pass, for price-affecting materials. The ROW_NUMBER
                                // partition and the match both include FAUXPROPID, so each
                                // property combination takes the latest order that carried it.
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
        	WHERE TH.FDOCUMENTSTATUS='C' AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBEXPENSE,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FAUXPROPID=TT.FAUXPROPID  AND LT.FERPCLSID='3' AND LT.FSUPPLYORGID = TT.FPURCHASEORGID) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBEXPSOURCE='{1}',LT.FSUBEXPENSE = TT.FPRICE,LT.FSUBSRCEXPENSE=TT.FPRICE,LT.FSUBTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCTAXEXPENSE=TT.FTAXPRICE,
                                    LT.FSUBSRCCURRENCYID=TT.FCURRENCYID ,LT.FSUBPRICEUNITID = TT.FPRICEUNITID ",
                                    args.TmpSimulateResultTableName,
                                    "C");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
                                break;
                            }
                    }
                }
                #endregion
                #region 参考供价
                // Type "B" repeats the three sources with the same filters and ranking, but uses
                // the reference group. FSUBREFEXPENSE decides which materials still need a price.
                // The MERGEs write FSUBREFEXPSOURCE, FSUBREFEXPENSE, FSUBREFTAXEXPENSE, their
                // FSUBSRCREF copies, currency and unit. Purchase and reference prices fill
                // independently, so one row can get them from different sources.
                if (StringUtils.EqualsIgnoreCase(info.PriceType, "B"))
                {
                    switch (info.PriceSource)
                    {
                        case "A":
                            {
                                // This uses the same ranking as the purchase price-list case:
                                // price over coefficient with 0 read as 1, the highest
                                // FDEFPRICELISTID and then the latest FAPPROVEDATE per org and
                                // material, and validity within today.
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPSOURCE='{1}',LT.FSUBREFEXPENSE = TT.FPRICE,LT.FSUBSRCREFEXPENSE=TT.FPRICE,
                                        LT.FSUBREFTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCREFTAXEXPENSE=TT.FTAXPRICE,
                                        LT.FSUBSRCREFCURRENCYID=TT.FCURRENCYID ,LT.FSUBREFPRICEUNITID = TT.FUNITID",
                                    args.TmpSimulateResultTableName,
                                    "A", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)));
                                // Materials without price-affecting auxiliary properties are now
                                // handled. The next statement prices the rest per FAUXPROPID.
                                DBUtils.Execute(ctx, sql);
                                // Price-affecting auxiliary properties. The match and the
                                // ROW_NUMBER partition both include FAUXPROPID.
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPIRYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID='3'  ) 
        WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPSOURCE='{1}',LT.FSUBREFEXPENSE = TT.FPRICE,LT.FSUBSRCREFEXPENSE=TT.FPRICE,
                                        LT.FSUBREFTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCREFTAXEXPENSE=TT.FTAXPRICE,
                                        LT.FSUBSRCREFCURRENCYID=TT.FCURRENCYID ,LT.FSUBREFPRICEUNITID = TT.FUNITID",
                                        args.TmpSimulateResultTableName,
                                        "A", DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)), DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)));
                                DBUtils.Execute(ctx, sql);
                                break;
                            }
                        case "B":
                            {
                                // This takes the latest payable per purchase org and material with
                                // a positive price. It applies to every FAUXPROPID row, because
                                // the payable query has no auxiliary split.
                                var sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT FPURCHASEORGID,FMATERIALMASTERID,FCURRENCYID,FPRICEUNITID,FPRICE,FTAXPRICE
        FROM (	
                SELECT TH.FPURCHASEORGID,TM.FMASTERID AS FMATERIALMASTERID, 
        			           TE.FPRICEUNITID,TE.FPRICE,TE.FTAXPRICE,TH.FCURRENCYID AS FCURRENCYID,
        			           ROW_NUMBER() OVER(PARTITION BY TH.FPURCHASEORGID,TM.FMASTERID ORDER BY TH.FAPPROVEDATE DESC) AS FROW
                FROM T_AP_PAYABLE TH
                JOIN T_AP_PAYABLEENTRY TE ON TH.FID = TE.FID
                JOIN T_BD_MATERIAL TM ON TE.FMATERIALID = TM.FMATERIALID
                WHERE TH.FDOCUMENTSTATUS='C'  AND TE.FPRICE > 0 AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID   AND LT.FERPCLSID='3') 
        WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPSOURCE='{1}',LT.FSUBREFEXPENSE = TT.FPRICE,LT.FSUBSRCREFEXPENSE=TT.FPRICE,
                                    LT.FSUBREFTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCREFTAXEXPENSE=TT.FTAXPRICE,
                                    LT.FSUBSRCREFCURRENCYID=TT.FCURRENCYID,LT.FSUBREFPRICEUNITID = TT.FPRICEUNITID ",
                                    args.TmpSimulateResultTableName,
                                    "B");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
                                break;
                            }
                        case "C":
                            {
                                // Purchase-order reference prices use the same two passes as the
                                // purchase type: first the non-affecting materials, then the
                                // price-affecting ones matched per FAUXPROPID.
                                var sql = string.Format(@"MERGE INTO {0} LT USING (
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
        	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID  AND LT.FERPCLSID='3') 
        WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPSOURCE='{1}',LT.FSUBREFEXPENSE = TT.FPRICE,LT.FSUBSRCREFEXPENSE=TT.FPRICE,
                                    LT.FSUBREFTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCREFTAXEXPENSE=TT.FTAXPRICE,
                                    LT.FSUBSRCREFCURRENCYID=TT.FCURRENCYID ,LT.FSUBREFPRICEUNITID = TT.FPRICEUNITID",
                                    args.TmpSimulateResultTableName,
                                    "C");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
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
        	WHERE TH.FDOCUMENTSTATUS='C'  AND TEF.FPRICE > 0 AND TH.FBUSINESSTYPE = 'WW' AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FSUBREFEXPENSE,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
        ) T 
        WHERE FROW = 1
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FPURCHASEORGID AND LT.FAUXPROPID=TT.FAUXPROPID  AND LT.FERPCLSID='3') 
        WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPSOURCE='{1}',LT.FSUBREFEXPENSE = TT.FPRICE,LT.FSUBSRCREFEXPENSE=TT.FPRICE,
                                     LT.FSUBREFTAXEXPENSE = TT.FTAXPRICE,LT.FSUBSRCREFTAXEXPENSE=TT.FTAXPRICE,
                                     LT.FSUBSRCREFCURRENCYID=TT.FCURRENCYID,LT.FSUBREFPRICEUNITID = TT.FPRICEUNITID ",
                                     args.TmpSimulateResultTableName,
                                     "C");
                                SQPUtil.ExecuteMergeSQL(ctx, sql);
                                break;
                            }
                    }
                }
                #endregion

            }
            //转换计价单位
            {
                // Copies the current prices of every row into the FSUBSRC columns, including rows
                // that no MERGE touched. The conversions below therefore always read the FSUBSRC
                // values. For merged rows the values are already equal.
                var sql1 = string.Format(@"UPDATE {0} SET FSUBSRCREFEXPENSE=FSUBREFEXPENSE,FSUBSRCEXPENSE = FSUBEXPENSE,FSUBSRCREFTAXEXPENSE =FSUBREFTAXEXPENSE,FSUBSRCTAXEXPENSE = FSUBTAXEXPENSE", args.TmpSimulateResultTableName);
                DBUtils.Execute(ctx, sql1);
                // GetTaxPrice decides whether the _1 columns start from tax-inclusive or
                // tax-exclusive source prices. The unit steps further down read only the _1
                // columns, so this flag decides which kind of price reaches them.
                if (args.GetTaxPrice)
                {
                    // Seeds the _1 columns with the unconverted tax-inclusive prices before the
                    // currency MERGEs run.
                    sql1 = string.Format(@"UPDATE {0} SET FSUBREFEXPENSE_1=FSUBSRCREFTAXEXPENSE,FSUBEXPENSE_1=FSUBSRCTAXEXPENSE ", args.TmpSimulateResultTableName);
                    DBUtils.Execute(ctx, sql1);
                    // The MERGE source is the table itself, left-joined to V_CRE_NEWRATE with
                    // FRATETYPEID 1, from the row's reference currency to args.QuoteCurrencyId.
                    // Every row therefore matches by FENTRYID, and the factor is 1 when no rate is
                    // found. The product is rounded to args.PriceScalar places: for example, 20.5
                    // at rate 7.2 with scalar 2 gives 147.60.
                    sql1 = string.Format(
                        @"MERGE INTO {0} LT USING (
            SELECT T1.FENTRYID,T1.FSUBSRCREFTAXEXPENSE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE
            FROM {0} T1
            LEFT JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FSUBSRCREFCURRENCYID AND TR.FCYTOID={1}
            ) TT ON (LT.FENTRYID = TT.FENTRYID)
            WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPENSE_1 = ROUND(TT.FSUBSRCREFTAXEXPENSE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    DBUtils.Execute(ctx, sql1);
                    // Applies the same conversion to the purchase price, using FSUBSRCCURRENCYID,
                    // which can differ from the reference currency of the same row.
                    sql1 = string.Format(
                        @"MERGE INTO {0} LT USING (
            SELECT T1.FENTRYID,T1.FSUBSRCTAXEXPENSE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE
            FROM {0} T1
            LEFT JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FSUBSRCCURRENCYID AND TR.FCYTOID={1}
            ) TT ON (LT.FENTRYID = TT.FENTRYID)
            WHEN MATCHED THEN UPDATE SET LT.FSUBEXPENSE_1 = ROUND(TT.FSUBSRCTAXEXPENSE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    DBUtils.Execute(ctx, sql1);
                }
                else
                {
                    // Tax-exclusive counterpart of the branch above. It uses the same seeding, the
                    // same rate lookup with default factor 1, and the same rounding to
                    // args.PriceScalar.
                    sql1 = string.Format(@"UPDATE {0} SET FSUBREFEXPENSE_1=FSUBSRCREFEXPENSE,FSUBEXPENSE_1=FSUBSRCEXPENSE ", args.TmpSimulateResultTableName);
                    DBUtils.Execute(ctx, sql1);
                    sql1 = string.Format(@"MERGE INTO {0} LT USING (
            SELECT T1.FENTRYID,T1.FSUBSRCREFEXPENSE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE
            FROM {0} T1
            LEFT JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FSUBSRCREFCURRENCYID AND TR.FCYTOID={1}
            ) TT ON (LT.FENTRYID = TT.FENTRYID)
            WHEN MATCHED THEN UPDATE SET LT.FSUBREFEXPENSE_1 = ROUND(TT.FSUBSRCREFEXPENSE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    DBUtils.Execute(ctx, sql1);
                    sql1 = string.Format(@"MERGE INTO {0} LT USING (
            SELECT T1.FENTRYID,T1.FSUBSRCEXPENSE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE
            FROM {0} T1
            LEFT JOIN V_CRE_NEWRATE TR ON TR.FRATETYPEID = 1 AND TR.FCYFORID=T1.FSUBSRCCURRENCYID AND TR.FCYTOID={1}
            ) TT ON (LT.FENTRYID = TT.FENTRYID)
            WHEN MATCHED THEN UPDATE SET LT.FSUBEXPENSE_1 = ROUND(TT.FSUBSRCEXPENSE*TT.FEXCHANGERATE,{2}) ", args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.PriceScalar);
                    DBUtils.Execute(ctx, sql1);
                }
                {
                    //用于后续流转,物料为外购件不取带转换系数价格
                    var sql = string.Format(@"UPDATE {0} SET FSUBREFEXPENSE=0,FSUBEXPENSE=0 ", args.TmpSimulateResultTableName);
                    // The unconverted prices are cleared from FSUBEXPENSE and FSUBREFEXPENSE. From
                    // here on these columns only receive values derived from the _1 columns, and a
                    // row that no unit step reaches keeps 0.
                    DBUtils.Execute(ctx, sql);
                    // Rows with FMATERIALTYPE '2' also lose their converted _1 prices. Every value
                    // derived from _1 below therefore starts from 0 for them.
                    sql = string.Format(@"UPDATE {0} SET FSUBREFEXPENSE=0,FSUBEXPENSE=0,FSUBREFEXPENSE_1=0,FSUBEXPENSE_1=0 WHERE FMATERIALTYPE = '2' ", args.TmpSimulateResultTableName);
                    DBUtils.Execute(ctx, sql);
                    //物料基本单位→计价单位（个数*N；时间*N；长度*N，总重量，净重）
                    {
                        // Where the row's FUNITID equals the purchase price unit, no unit
                        // conversion is needed and the converted price is copied directly. Rows
                        // with different units still hold the 0 set above at this point.
                        var sql2 = string.Format(@"UPDATE {0}  SET FSUBEXPENSE = FSUBEXPENSE_1 WHERE FUNITID = FSUBPRICEUNITID ", args.TmpSimulateResultTableName);//单位相等
                        DBUtils.Execute(ctx, sql2);
                        // Same direct copy for the reference price, checked against its own price
                        // unit FSUBREFPRICEUNITID.
                        sql2 = string.Format(@"UPDATE {0}  SET FSUBREFEXPENSE = FSUBREFEXPENSE_1 WHERE FUNITID = FSUBREFPRICEUNITID ", args.TmpSimulateResultTableName);//单位相等
                        DBUtils.Execute(ctx, sql2);
                        // UpdateUnitPrice receives the price-unit column, the target unit column,
                        // the converted source column, the column to fill, the table and
                        // args.PriceScalar. It runs after the direct copies.
                        UpdateUnitPrice(ctx, "FSUBPRICEUNITID", "FUNITID", "FSUBEXPENSE_1", "FSUBEXPENSE", args.TmpSimulateResultTableName, args.PriceScalar);
                        UpdateUnitPrice(ctx, "FSUBREFPRICEUNITID", "FUNITID", "FSUBREFEXPENSE_1", "FSUBREFEXPENSE", args.TmpSimulateResultTableName, args.PriceScalar);

                        //物料基本单位→计价单位（个数*N；时间*N；长度*N，总重量，净重）
                        sql2 = string.Format(@"UPDATE {0}  SET FSUBPRICEUNITEXPENSE = FSUBEXPENSE_1 WHERE FMPRICEUNITID = FSUBPRICEUNITID ", args.TmpSimulateResultTableName);//单位相等
                        // The main price unit FMPRICEUNITID gets the same treatment. When it
                        // equals the purchase price unit, FSUBPRICEUNITEXPENSE takes the converted
                        // price directly.
                        DBUtils.Execute(ctx, sql2);
                        sql2 = string.Format(@"UPDATE {0}  SET FSUBPRICEUNITREFEXPENSE = FSUBREFEXPENSE_1 WHERE FMPRICEUNITID = FSUBREFPRICEUNITID ", args.TmpSimulateResultTableName);//单位相等
                        // Same for FSUBPRICEUNITREFEXPENSE, compared with the reference price
                        // unit.
                        DBUtils.Execute(ctx, sql2);
                        //物料基本单位→计价单位（个数*N；时间*N；长度*N，总重量，净重）
                        sql2 = string.Format(@"UPDATE {0}  SET FSUBPRICEUNITEXPENSE = FSUBEXPENSE,FSUBPRICEUNITREFEXPENSE = FSUBREFEXPENSE  WHERE FMPRICEUNITID = FUNITID ", args.TmpSimulateResultTableName);//单位相等
                        // When the main price unit equals the base unit, the base-unit prices
                        // computed above are reused, so the base-unit steps must run first. This
                        // statement runs after the direct copies and overwrites them for rows that
                        // meet both conditions.
                        DBUtils.Execute(ctx, sql2);
                        // The remaining main-price-unit rows are converted from the _1 columns.
                        // The column roles match the base-unit calls, with FMPRICEUNITID as the
                        // target unit.
                        UpdateUnitPrice(ctx, "FSUBPRICEUNITID", "FMPRICEUNITID", "FSUBEXPENSE_1", "FSUBPRICEUNITEXPENSE", args.TmpSimulateResultTableName, args.PriceScalar);
                        UpdateUnitPrice(ctx, "FSUBREFPRICEUNITID", "FMPRICEUNITID", "FSUBREFEXPENSE_1", "FSUBPRICEUNITREFEXPENSE", args.TmpSimulateResultTableName, args.PriceScalar);
                        // Runs last, on args.TmpSimulateProductTableName rather than the result
                        // table, once every subcomponent price column has been filled.
                        UpdateProductSubAmount(ctx, args.TmpSimulateProductTableName);
                    }
                }
            }
        }
    }
}
