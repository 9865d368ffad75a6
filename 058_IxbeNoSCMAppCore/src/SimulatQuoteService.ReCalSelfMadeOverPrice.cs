/*
 * Recalculates material prices in a simulated-quote result table for rows with ERP class '2' and
 * raw price source 'Z', taking prices from audited material price lists valid on the current
 * system date. The current raw price is first saved to FRAWPRICEOLD, and nothing else runs if no
 * row qualifies. Two MERGEs then fill prices, currencies, units and amounts: one for materials
 * whose auxiliary property does not affect price, and one keyed also by auxiliary property. Later
 * steps convert prices between units only for rows whose saved price was zero, then recompute
 * amounts; each step reads columns written by earlier ones, so the order must be kept.
 */
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using Kingdee.BOS.Contracts;
using System;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// All work is SQL on the table named by args.TmpSimulateResultTableName. args.GetTaxPrice
        /// chooses whether unit conversion starts from the tax-inclusive or the tax-exclusive
        /// price, and args.PriceScalar is the decimal count passed to ROUND.
        /// </summary>
        private void ReCalSelfMadeOverPriceInfo(Context ctx, ReCalcSimulateParameter args)
        {
            ITimeService iTimeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            // The date only bounds price-list entries: an entry qualifies when its effective date
            // is on or before the end of this day and its expiry date is on or after its start.
            DateTime dtQuer= iTimeService.GetSystemDateTime(ctx);
            // This snapshot must come before any MERGE overwrites FRAWPRICE, because the
            // conversion steps filter on FRAWPRICEOLD = 0 and so touch only rows whose raw price
            // was zero before this call.
            String sqlstring = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE WHERE FERPCLSID = '2' AND  FRAWPRICESOURCE='{1}' ", args.TmpSimulateResultTableName, "Z");
            int count = DBUtils.Execute(ctx, sqlstring);
            // count is the number of class '2' rows with source 'Z'; when it is zero, the whole
            // recalculation is skipped.
            if (count > 0)
            {
                //更新生产设置表中取采购价
                sqlstring = string.Format(@"MERGE INTO {0} LT USING (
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
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' 
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{1}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,
    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE,
    LT.FRAWAMOUNT = LT.FQTY*TT.FPRICE,LT.FRAWREFAMOUNT = LT.FQTY*TT.FPRICE,
    LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,
    LT.FSUBAMOUNT=0,LT.FSUBREFAMOUNT=0,LT.FSUBEXPENSE=0,LT.FSUBREFEXPENSE=0,LT.FSUBPRICEUNITEXPENSE=0,LT.FSUBPRICEUNITREFEXPENSE=0,
    LT.FPRICEUNITID=TT.FUNITID,LT.FREFPRICEUNITID=TT.FUNITID,
    LT.FSUBPRICEUNITID=TT.FUNITID,LT.FSUBREFPRICEUNITID=TT.FUNITID ",
    args.TmpSimulateResultTableName,
    "Z",
    DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dtQuer)),
    DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dtQuer)));
                // Rows come from the price list's use organisation and, through the UNION ALL,
                // from each issue organisation, and are matched to the result row's supply
                // organisation. Prices are divided by the price base, with 0 treated as 1: a price
                // of 500 at base 100 gives 5, and with FQTY 20 the raw amount becomes 100.
                // FDEFPRICELISTID is '0' in every row, so ROW_NUMBER in effect keeps the group
                // with the latest approve date per organisation and material.
                DBUtils.Execute(ctx, sqlstring);

                //更新生产设置表中取采购价——辅助属性
                sqlstring = string.Format(@"MERGE INTO {0} LT USING (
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
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' 
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            UNION ALL
            SELECT PURISSUE.FISSUEORGID AS FUSEORGID,TM.FMASTERID AS FMATERIALMASTERID,PURE.FAUXPROPID,PUR.FCURRENCYID,'0' FDEFPRICELISTID,PUR.FAPPROVEDATE,PURE.FPRICEUNITID FUNITID,
	            PURE.FPRICE,PURE.FTAXPRICE,CASE WHEN PURE.FPRICEBASE = 0 THEN 1 ELSE PURE.FPRICEBASE END AS FPRICECOEFFICIENT
            FROM T_IOS_PRICELIST PUR
            JOIN T_IOS_PRICELIST_ISSUE PURISSUE ON PUR.FID = PURISSUE.FID 
            JOIN T_IOS_PRICELISTENTRY PURE ON PUR.FID = PURE.FID
            JOIN T_BD_MATERIAL TM ON PURE.FMATERIALID = TM.FMATERIALID
            WHERE PUR.FPRICETYPE='Material' AND PUR.FFORBIDSTATUS='A' AND PUR.FDOCUMENTSTATUS='C' AND PURE.FROWAUDITSTATUS='A' 
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{1}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,
    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE,
    LT.FRAWAMOUNT = LT.FQTY*TT.FPRICE,LT.FRAWREFAMOUNT = LT.FQTY*TT.FPRICE,
    LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,
    LT.FSUBAMOUNT=0,LT.FSUBREFAMOUNT=0,LT.FSUBEXPENSE=0,LT.FSUBREFEXPENSE=0,LT.FSUBPRICEUNITEXPENSE=0,LT.FSUBPRICEUNITREFEXPENSE=0,
    LT.FPRICEUNITID=TT.FUNITID,LT.FREFPRICEUNITID=TT.FUNITID,
    LT.FSUBPRICEUNITID=TT.FUNITID,LT.FSUBREFPRICEUNITID=TT.FUNITID ",
    args.TmpSimulateResultTableName,
    "Z",
    DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(dtQuer)),
    DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(dtQuer)));
                // Same selection, but only for materials with a price-affecting auxiliary
                // property. It is partitioned and matched also by FAUXPROPID, so a row is priced
                // only from an entry with its own auxiliary property value. Both MERGEs zero the
                // sub-expense columns and set all four price unit columns to the list's unit.
                DBUtils.Execute(ctx, sqlstring);

                //重新核算含税单价
                sqlstring = string.Empty;

                // The conversions below use only general rates (FMATERIALID = 0) with a positive
                // numerator and denominator. Rows without such a rate are not matched and keep the
                // list price.
                if (args.GetTaxPrice)
                {
                    //物料详情含税单价
                    sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0  AND LT.FRAWPRICESOURCE='{1}')
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWTAXPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        "Z",
        args.PriceScalar);
                    // This step starts from the tax-inclusive price. With FRAWTAXPRICE 12,
                    // numerator 12, denominator 1 and PriceScalar 2, FRAWPRICE becomes 1.00. Each
                    // converted row gets FFLAG 'C'.
                    DBUtils.Execute(ctx, sqlstring);

                    sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0  AND LT.FREFPRICESOURCE='{1}' )
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FRAWTAXPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
args.TmpSimulateResultTableName,
"Z",
args.PriceScalar);
                    // The reference price is also derived from FRAWTAXPRICE, using the rate from
                    // the reference price unit to FUNITID. It applies only to rows whose reference
                    // price source is 'Z'.
                    DBUtils.Execute(ctx, sqlstring);


                }
				else
                {
                    //物料详情不含税单价
                    sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0  AND LT.FRAWPRICESOURCE='{1}')
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        "Z",
        args.PriceScalar);
                    // FRAWPRICE is converted in place, so this statement must run once per call;
                    // running it again would apply the rate a second time.
                    DBUtils.Execute(ctx, sqlstring);
                    sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0  AND LT.FREFPRICESOURCE='{1}' )
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        "Z",
        args.PriceScalar);
                    // The same in-place conversion for FREFPRICE, using the reference price unit.
                    DBUtils.Execute(ctx, sqlstring);
                }

                // Where FMPRICEUNITID equals the price unit, the price is copied unchanged. This
                // copy has no FRAWPRICEOLD filter, and it must follow the conversions because it
                // reads FRAWPRICE.
                sqlstring = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE  WHERE FMPRICEUNITID = FPRICEUNITID AND FERPCLSID = '2'  AND FRAWPRICESOURCE='{1}'",
                    args.TmpSimulateResultTableName, 
                    "Z");
                DBUtils.Execute(ctx, sqlstring);

                // Reference-price counterpart of the copy above, keyed on the reference price unit
                // and the reference price source.
                sqlstring = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFPRICE WHERE FMPRICEUNITID = FREFPRICEUNITID AND FERPCLSID = '2'  AND FREFPRICESOURCE='{1}'",
                    args.TmpSimulateResultTableName,
                    "Z");
                DBUtils.Execute(ctx, sqlstring);

                //价格源单价
                sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID  AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0 AND FRAWPRICESOURCE='{1}' )
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
args.TmpSimulateResultTableName,
"Z",
args.PriceScalar);
                // Where FMPRICEUNITID differs, the price unit price is derived from FRAWPRICE with
                // the rate from the price unit to FMPRICEUNITID. For example, FRAWPRICE 1.00 with
                // numerator 1 and denominator 1000 gives 1000.00.
                DBUtils.Execute(ctx, sqlstring);
                sqlstring = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0 AND FREFPRICESOURCE='{1}'  )
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
args.TmpSimulateResultTableName,
"Z",
args.PriceScalar);
                // Reference counterpart, reading FREFPRICE and the reference price unit.
                DBUtils.Execute(ctx, sqlstring);

                // This runs last because it reads the price unit prices set above. It replaces the
                // FQTY-based amounts from the MERGEs with price-unit quantity times price, for
                // example 3 × 1000.00 = 3000.00. Sub amounts come out 0 on rows the MERGEs
                // matched, because those MERGEs zeroed the sub expenses.
                sqlstring = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FPRICEUNITQTY*FPRICEUNITRAWPRICE,FSUBAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITEXPENSE,FRAWREFAMOUNT = FPRICEUNITQTY*FPRICEUNITREFPRICE,FSUBREFAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITREFEXPENSE
WHERE FERPCLSID = '2' AND FRAWPRICEOLD = 0 AND FRAWPRICESOURCE='{1}' ",
args.TmpSimulateResultTableName,
"Z");
                DBUtils.Execute(ctx, sqlstring);
            }
        }
    }
}
