using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core;
using IxbeNo.SCM.Core.SAL;
using IxbeNo.SCM.Common;
using Newtonsoft.Json;
using System;
using System.Transactions;
using IxbeNo.BD.Contracts;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 模拟报价服务
    /// </summary>
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        #region 获取自制件成本
        /// <summary>
        /// 获取自制件价格
        /// </summary>
        private void  GetSelfMadeOverOrgPriceInfo(Context ctx, SimulateParameter args,int level)
        {
            #region  自制件

            //本级不包含原价的自制件及委外加工费：原价=原价old
            string sql = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE WHERE FERPCLSID = '2' AND FLEVEL={1}  ", args.TmpSimulateResultTableName,level);
            // Prices rows with FERPCLSID '2' at the given level. Copying FRAWPRICE into
            // FRAWPRICEOLD records which rows already carry a price. The price-list merges below
            // only consider rows whose FRAWPRICEOLD is 0, so they leave a row that was priced
            // before this call untouched.
            DBUtils.Execute(ctx, sql);

            // The system date from ITimeService decides which price-list entries are in force. The
            // merges keep entries effective on or before the end of that day and expiring on or
            // after its start, so an entry valid for any part of the day qualifies.
            ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();
            DateTime now = timeService.GetSystemDateTime(ctx);

            //用原价取采购价目表、出口销售价格（FRAWPRICEOLD不为则）原价的要重置
            sql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID NOT IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0 AND LT.FLEVEL={4} ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,
    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE,
    LT.FRAWAMOUNT = LT.FQTY*TT.FPRICE,LT.FRAWREFAMOUNT = LT.FQTY*TT.FPRICE,
    LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,
    LT.FSUBAMOUNT=0,LT.FSUBREFAMOUNT=0,LT.FSUBEXPENSE=0,LT.FSUBREFEXPENSE=0,LT.FSUBPRICEUNITEXPENSE=0,LT.FSUBPRICEUNITREFEXPENSE=0,
    LT.FRAWPRICESOURCE='{1}',LT.FREFPRICESOURCE='{1}',
    LT.FPRICEUNITID=TT.FUNITID,LT.FREFPRICEUNITID=TT.FUNITID,
    LT.FSUBPRICEUNITID=TT.FUNITID,LT.FSUBREFPRICEUNITID=TT.FUNITID ",
                args.TmpSimulateResultTableName, "Z",
                DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)),
                DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)),level);
            // Handles materials none of whose auxiliary properties affect price. Entries come from
            // 'Material' price lists that pass the status filters, taken both under each list's
            // own use organization and under each organization it is issued to, so one entry can
            // price several supply organizations. Each price is divided by its price base, with 0
            // treated as 1: 120 with base 10 gives 12. FDEFPRICELISTID is the constant '0' in both
            // branches, so within an organization and material the latest approval date wins. A
            // matched row of quantity 5 at 12 gets FRAWAMOUNT 60, zeroed sub-expense columns and
            // source "Z".
            DBUtils.Execute(ctx, sql);

            //辅助属性值
            sql = string.Format(@"MERGE INTO {0} LT USING (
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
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
                AND TM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE ISNULL(FRAWPRICEOLD,0) = 0)
                AND TM.FMATERIALID IN (SELECT FMATERIALID FROM T_BD_MATERIALAUXPTY WHERE FISAFFECTPRICE = '1')
                AND PURE.FEFFECTIVEDATE<={2}  AND  PURE.FEXPRIYDATE>={3}
            ) T
         GROUP BY T.FUSEORGID,T.FMATERIALMASTERID,T.FAUXPROPID,T.FCURRENCYID,T.FDEFPRICELISTID ,T.FAPPROVEDATE,T.FUNITID
    ) TU  WHERE TU.FROW = 1
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FUSEORGID AND LT.FAUXPROPID=TT.FAUXPROPID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0 AND LT.FLEVEL={4}  ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FPRICE,LT.FRAWSRCPRICE=TT.FPRICE,LT.FRAWSRCCURRENCYID=TT.FCURRENCYID,
    LT.FRAWTAXPRICE = TT.FTAXPRICE,LT.FRAWSRCTAXPRICE=TT.FTAXPRICE,
    LT.FRAWAMOUNT = LT.FQTY*TT.FPRICE,LT.FRAWREFAMOUNT = LT.FQTY*TT.FPRICE,
    LT.FREFPRICE = TT.FPRICE,LT.FREFSRCPRICE=TT.FPRICE,LT.FREFSRCCURRENCYID=TT.FCURRENCYID,
    LT.FSUBAMOUNT=0,LT.FSUBREFAMOUNT=0,LT.FSUBEXPENSE=0,LT.FSUBREFEXPENSE=0,LT.FSUBPRICEUNITEXPENSE=0,LT.FSUBPRICEUNITREFEXPENSE=0,
    LT.FRAWPRICESOURCE='{1}',LT.FREFPRICESOURCE='{1}',
    LT.FPRICEUNITID=TT.FUNITID,LT.FREFPRICEUNITID=TT.FUNITID,
    LT.FSUBPRICEUNITID=TT.FUNITID,LT.FSUBREFPRICEUNITID=TT.FUNITID ",
                args.TmpSimulateResultTableName, "Z",
                DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.EndDateTimeOfDay(now)),
                DateTimeFormatUtils.ToKSQlFormat(DateTimeFormatUtils.BeginDateTimeOfDay(now)), level);

            // Same lookup for materials whose auxiliary property does affect price. Partitioning
            // and matching also on FAUXPROPID means a row is priced only from an entry for its
            // exact property value. The IN here and the NOT IN in the previous merge split the
            // materials, so no row is updated by both.
            DBUtils.Execute(ctx, sql);
            //是否含税
            if (args.GetTaxPrice)
            {
                // For tax-inclusive pricing, rows priced here whose stock unit differs from the
                // price unit get FRAWPRICE rebuilt from the tax price. It uses the general
                // conversion rate (FMATERIALID 0) from the price unit to the stock unit and rounds
                // to PriceScalar places. Example: tax price 24, numerator 12, denominator 1 gives
                // 24*1/12 = 2. Rows with no such rate, or a non-positive numerator or denominator,
                // keep their price; FFLAG 'C' marks each converted row.
                sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWTAXPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z",level);

                DBUtils.Execute(ctx, sql);

                // Reference-price counterpart, keyed on the reference price unit. It also starts
                // from FRAWTAXPRICE, since the merges fill the raw and reference prices from the
                // same entry.
                sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FRAWTAXPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z",level);

                DBUtils.Execute(ctx, sql);
            }
            else
            {
                // Without tax, the conversion reads and writes the same column, so FRAWPRICE is
                // scaled in place. Executing this statement a second time for the same level would
                // convert an already converted price again.
                sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z", level);


                DBUtils.Execute(ctx, sql);

                // In-place reference-price conversion, with the same run-once rule as the raw
                // price above.
                sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z", level);


                DBUtils.Execute(ctx, sql);

            }
            // Where the pricing unit FMPRICEUNITID equals the price-list unit, the price per
            // pricing unit is simply the price already computed. This statement and the next cover
            // the raw and reference sides.
            sql = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE  WHERE FMPRICEUNITID = FPRICEUNITID AND FERPCLSID = '2' AND FRAWPRICESOURCE='{1}' AND FLEVEL={2}", args.TmpSimulateResultTableName, "Z", level);
            DBUtils.Execute(ctx, sql);
            sql = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFPRICE WHERE FMPRICEUNITID = FREFPRICEUNITID AND FERPCLSID = '2'  AND FREFPRICESOURCE='{1}' AND FLEVEL={2}", args.TmpSimulateResultTableName, "Z", level);
            DBUtils.Execute(ctx, sql);
            // Otherwise the price per pricing unit is FRAWPRICE, as left by the branch above,
            // scaled by the general rate from the price-list unit to FMPRICEUNITID and rounded to
            // PriceScalar places. Rows without a usable rate keep their previous
            // FPRICEUNITRAWPRICE.
            sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID  AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z", level);


            DBUtils.Execute(ctx, sql);

            // Reference side of the same conversion. It selects rows by FRAWPRICESOURCE, which the
            // merges set to "Z" together with FREFPRICESOURCE.
            sql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}' AND LT.FLEVEL={3})
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ", args.TmpSimulateResultTableName, args.PriceScalar, "Z", level);

            DBUtils.Execute(ctx, sql);

            //外销直接通过计价数量，*价目单价
            sql = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FPRICEUNITQTY*FPRICEUNITRAWPRICE,FSUBAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITEXPENSE,FRAWREFAMOUNT = FPRICEUNITQTY*FPRICEUNITREFPRICE,FSUBREFAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITREFEXPENSE
WHERE FERPCLSID = '2' AND FRAWPRICESOURCE='{1}' AND FLEVEL={2}", args.TmpSimulateResultTableName, "Z", level);
            // Final amounts use the pricing quantity rather than FQTY and replace the FQTY-based
            // amounts the merges wrote: a pricing quantity of 5 at a pricing-unit price of 12
            // gives 60. The merges zeroed the sub-expense unit prices, so sub amounts come out as
            // 0 for the rows priced here.
            DBUtils.Execute(ctx, sql);
            #endregion

        }
        #endregion

        /// <summary>
        /// 获取成本组成
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tmpSimulateProductTableName"></param>
        /// <param name="tmpSimulateResultTableName"></param>
        /// <param name="quoteCurrencyId"></param>
        /// <param name="quoteOrgId"></param>
        private void GetExpenseInfo(Context ctx, string tmpSimulateProductTableName, string tmpSimulateResultTableName, long quoteCurrencyId, long quoteOrgId)
        {
            // Takes standard labor time, wage, FVFO rate and piece price from T_SAL_STDEXCPROP
            // records with FBILLSTATUS 'A' offered by quoteOrgId. Each record's currency is
            // converted to quoteCurrencyId through V_CRE_NEWRATE with rate type 1, defaulting to a
            // rate of 1 when no rate row exists. The amounts computed below are rounded to this
            // many decimal places.
            int decimalLength = 10;
            //标准经验档案
            string sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM(
    SELECT T1.FSUPPLYORGID,T1.FPRODUCTID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCHOUR,T1.FCPAYRATE,T1.FCHANGERATE,T1.FCPERPRICE,T1.FLOCALCURRID,T1.FAUDITORG,
        T1.FCREATEDATE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE,  ROW_NUMBER() OVER(PARTITION BY T1.FSUPPLYORGID,TM.FMASTERID ORDER BY T1.FCREATEDATE DESC) AS FROW
    FROM T_SAL_STDEXCPROP T1
    JOIN T_BD_MATERIAL TM ON T1.FPRODUCTID = TM.FMATERIALID
    LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={1}
    WHERE T1.FOFFERORGID = {2} AND T1.FBILLSTATUS = 'A' 
    ) T WHERE FROW = 1  
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FSUPPLYORGID AND LT.FISSKIP='0' ) 
WHEN MATCHED THEN UPDATE SET LT.FSTDLABORTIME = TT.FCHOUR,LT.FSTDWAGE=TT.FCPAYRATE,LT.FVFO=TT.FCHANGERATE,
        LT.FPCSPRICE=TT.FCPERPRICE,LT.FEXPCURRENCYID = TT.FLOCALCURRID ,LT.FEXPEXCHANGERATE = TT.FEXCHANGERATE  ", tmpSimulateResultTableName, quoteCurrencyId, quoteOrgId);
            // First pass: the latest record by creation date for each supply organization and
            // material master. It is applied to result rows with the same supply organization
            // whose FISSKIP is '0'.
            SQPUtil.ExecuteMergeSQL(ctx, sql);

            //这里需要转
            sql = string.Format(@"UPDATE {0} SET FREFPRICEOLD= FSTDLABORTIME", tmpSimulateResultTableName);
            // FREFPRICEOLD is reused as a marker holding the labor time just found. Rows left at 0
            // or NULL, whether unmatched or matched to a record with zero hours, are the ones the
            // fallback below may fill.
            DBUtils.Execute(ctx, sql);

            //找不到对应供应组织的数据用缺省值0，用最新数据+、处理共用吗（需要保留）原始供应组织的问题
            sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM(
    SELECT T1.FSUPPLYORGID,T1.FPRODUCTID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCHOUR,T1.FCPAYRATE,T1.FCHANGERATE,T1.FCPERPRICE,T1.FLOCALCURRID,T1.FAUDITORG,
        T1.FCREATEDATE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE,  ROW_NUMBER() OVER(PARTITION BY TM.FMASTERID ORDER BY T1.FCREATEDATE DESC) AS FROW
    FROM T_SAL_STDEXCPROP T1
    JOIN T_BD_MATERIAL TM ON T1.FPRODUCTID = TM.FMATERIALID
    LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={1}
    WHERE T1.FOFFERORGID = {2} AND T1.FBILLSTATUS = 'A' AND T1.FSUPPLYORGID = 0
    ) T WHERE FROW = 1  
) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND ISNULL(LT.FREFPRICEOLD,0) = 0) 
WHEN MATCHED THEN UPDATE SET LT.FSTDLABORTIME = TT.FCHOUR,LT.FSTDWAGE=TT.FCPAYRATE,LT.FVFO=TT.FCHANGERATE,
        LT.FPCSPRICE=TT.FCPERPRICE,LT.FEXPCURRENCYID = TT.FLOCALCURRID ,LT.FEXPEXCHANGERATE = TT.FEXCHANGERATE  ", tmpSimulateResultTableName, quoteCurrencyId, quoteOrgId);
            // Fallback pass: records whose FSUPPLYORGID is 0 serve as shared defaults. The latest
            // one per material master, whatever the supply organization, fills any marked row of
            // that material. This pass does not check FISSKIP, so a row skipped above that has no
            // labor time can be filled here.
            SQPUtil.ExecuteMergeSQL(ctx, sql);



            // Amounts scale by pricing quantity and exchange rate: quantity 100, 0.5 hours, wage
            // 20 and rate 1 give a labor expense of 1000. Manufacturing uses FVFO in place of the
            // wage, and the piece amount is quantity times piece price.
            sql = string.Format(@"UPDATE {0} SET FLABOREXPENSE=ROUND(FPRICEUNITQTY*FSTDLABORTIME*FSTDWAGE*ISNULL(FEXPEXCHANGERATE,1),{1}),
                    FMANUFACTUREEXPENSE=ROUND(FPRICEUNITQTY*FSTDLABORTIME*FVFO*ISNULL(FEXPEXCHANGERATE,1),{1}),
                    FPCSAMOUNT=ROUND(FPRICEUNITQTY*FPCSPRICE*ISNULL(FEXPEXCHANGERATE,1),{1}) ", tmpSimulateResultTableName, decimalLength);
            DBUtils.Execute(ctx, sql);

            // For rows with FERPCLSID '3' and no FMATBOMID, every expense column fetched or
            // computed above is cleared.
            sql = string.Format(@"UPDATE {0} SET FSTDLABORTIME=0,FSTDWAGE = 0,FVFO=0,FPCSPRICE=0,FLABOREXPENSE=0,FMANUFACTUREEXPENSE=0,FPCSAMOUNT=0 WHERE FERPCLSID = '3' AND ISNULL(FMATBOMID,0)=0 ", tmpSimulateResultTableName);
            DBUtils.Execute(ctx, sql);

            //汇率放后面，原因：取数的汇率本位币为 关联供应组织本位币
            sql = string.Format(@"UPDATE {0} SET FSTDWAGE = FSTDWAGE*ISNULL(FEXPEXCHANGERATE,1),FVFO=FVFO*ISNULL(FEXPEXCHANGERATE,1),FPCSPRICE=FPCSPRICE*ISNULL(FEXPEXCHANGERATE,1) ", tmpSimulateResultTableName);
            // Unit rates are converted only now, after the amounts above have already applied the
            // exchange rate once. Converting them earlier would apply the rate to those amounts
            // twice.
            DBUtils.Execute(ctx, sql);



            //产品取标准工时
            sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM(
    SELECT T1.FSUPPLYORGID,T1.FPRODUCTID,TM.FMASTERID AS FMATERIALMASTERID,T1.FCHOUR,T1.FCPAYRATE,T1.FCHANGERATE,T1.FCPERPRICE,T1.FLOCALCURRID,T1.FAUDITORG,
        T1.FCREATEDATE,ISNULL(TR.FEXCHANGERATE,1) AS FEXCHANGERATE,  ROW_NUMBER() OVER(PARTITION BY T1.FSUPPLYORGID,TM.FMASTERID ORDER BY T1.FCREATEDATE DESC) AS FROW
    FROM T_SAL_STDEXCPROP T1
    JOIN T_BD_MATERIAL TM ON T1.FPRODUCTID = TM.FMATERIALID
    LEFT JOIN V_CRE_NEWRATE TR ON FRATETYPEID = 1 AND FCYFORID=T1.FLOCALCURRID AND FCYTOID={1}
    WHERE T1.FOFFERORGID = {2} AND T1.FBILLSTATUS = 'A' 
    ) T WHERE FROW = 1  
) TT ON (LT.FPRODUCTMASTERID = TT.FMATERIALMASTERID AND LT.FSUPPLYORGID = TT.FSUPPLYORGID ) 
WHEN MATCHED THEN UPDATE SET LT.FLABOREXPENSE=ROUND(LT.FPRICEUNITQTY*TT.FCHOUR*TT.FCPAYRATE*ISNULL(TT.FEXCHANGERATE,1),{3}),
                    LT.FMANUFACTUREEXPENSE=ROUND(LT.FPRICEUNITQTY*TT.FCHOUR*TT.FCHANGERATE*ISNULL(TT.FEXCHANGERATE,1),{3}),
                    LT.FPRICEAMOUNT=ROUND(LT.FPRICEUNITQTY*TT.FCPERPRICE*ISNULL(TT.FEXCHANGERATE,1),{3}) ", tmpSimulateProductTableName, quoteCurrencyId, quoteOrgId, decimalLength);
            // Product-table counterpart: the same latest record per supply organization and
            // material is matched on FPRODUCTMASTERID and supply organization. The product's
            // labor, manufacturing and FPRICEAMOUNT are computed from its own pricing quantity
            // with the same rounding. There is no shared-default fallback here, so a product with
            // no record for its supply organization keeps its previous values.
            SQPUtil.ExecuteMergeSQL(ctx, sql);
        }

    }
}
