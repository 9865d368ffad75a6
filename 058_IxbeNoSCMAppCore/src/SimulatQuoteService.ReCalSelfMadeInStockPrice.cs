/*
 * Refreshes the prices of rows with FERPCLSID '2' in a temporary simulation result table from the
 * latest inventory accounting prices, converts those prices between units, and recomputes amounts.
 * It then reads the temporary product and result tables back into a result object.
 * ReCalSelfMadeInStockPriceInfo works only through SQL on the table named by
 * args.TmpSimulateResultTableName. It must therefore run before GetReCalcSimulateResult reads that
 * table, or the results will not show the refreshed prices. Raw and reference prices go through
 * parallel steps, and each is gated by its own source flag 'P'. Products are linked to their
 * result rows by FGID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;


/// <summary>
/// 根据成本版本生成模拟报价
/// </summary>
namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {


        //重新计算自制品的原材料成本
        private void ReCalSelfMadeInStockPriceInfo(Context ctx, ReCalcSimulateParameter args)
        {
            // FRAWPRICEOLD keeps the price from before the refresh; the final amount update only
            // recalculates rows whose old price was 0. If no self-made row has a raw price source
            // of 'P', nothing else in this method runs.
            string sql = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE WHERE FERPCLSID = '2' AND  FRAWPRICESOURCE='{1}' ",
                args.TmpSimulateResultTableName, "P");
            int rows = DBUtils.Execute(ctx, sql);
            if (rows > 0)
            {
                // The merges below use only accounting records whose FDIMENSIONID equals this id,
                // which comes from the accounting system, org and policy in args. Prices are
                // therefore taken from that policy's records only.
                long dimensionId = SQPUtil.GetDimensionIDByAcctPolicy(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId);
                //重取选中自制品的原材料单价，无原材料的不计算

                sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM (
SELECT TM.FMASTERID FMATERIALMASTERID,SEQ.FACCTGPRICE,TMB.FBASEUNITID,
	ROW_NUMBER() OVER (PARTITION BY TM.FMASTERID ORDER BY ACTG.FDATE DESC) AS FROWINDEX
FROM T_HS_OUTINSTOCKSEQ SEQ
JOIN T_HS_INIVSTOCKDIMENSION DIM ON SEQ.FDIMEENTRYID = DIM.FENTRYID
JOIN T_BD_MATERIAL TM ON DIM.FMATERIALID = TM.FMATERIALID
JOIN T_BD_MATERIALBASE TMB ON DIM.FMATERIALID = TMB.FMATERIALID
JOIN T_HS_OUTACCTG ACTG ON SEQ.FACCTGID = ACTG.FID
	WHERE SEQ.FINOUTINDEX = '1'  AND ACTG.FDIMENSIONID = {1}
) T WHERE FROWINDEX = 1 
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}' ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FACCTGPRICE,LT.FRAWAMOUNT = LT.FQTY*TT.FACCTGPRICE,LT.FPRICEUNITID=TT.FBASEUNITID",
                args.TmpSimulateResultTableName, dimensionId, "P", args.BaseCurrencyId);

                // For each material master, the subquery ranks the in-stock records (FINOUTINDEX
                // '1') by accounting date, newest first, and keeps rank 1, so each master gives
                // one price. For example, a record from the earlier of two dates is dropped. A
                // matched row gets that price, FRAWAMOUNT = FQTY * price, and FPRICEUNITID set to
                // the material's base unit. Rows with no such record keep their old values.
                SQPUtil.ExecuteMergeSQL(ctx, sql);

                // Same as the raw-price merge, but it refreshes the reference price of rows whose
                // reference price source is 'P'. Each price keeps its own source flag, so one may
                // be refreshed without the other.
                sql = string.Format(@"MERGE INTO {0} LT USING (
SELECT * FROM (
SELECT TM.FMASTERID FMATERIALMASTERID,SEQ.FACCTGPRICE,TMB.FBASEUNITID,
	ROW_NUMBER() OVER (PARTITION BY TM.FMASTERID ORDER BY ACTG.FDATE DESC) AS FROWINDEX
FROM T_HS_OUTINSTOCKSEQ SEQ
JOIN T_HS_INIVSTOCKDIMENSION DIM ON SEQ.FDIMEENTRYID = DIM.FENTRYID
JOIN T_BD_MATERIAL TM ON DIM.FMATERIALID = TM.FMATERIALID
JOIN T_BD_MATERIALBASE TMB ON DIM.FMATERIALID = TMB.FMATERIALID
JOIN T_HS_OUTACCTG ACTG ON SEQ.FACCTGID = ACTG.FID
	WHERE SEQ.FINOUTINDEX = '1'  AND ACTG.FDIMENSIONID = {1}
) T WHERE FROWINDEX = 1 
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE = '{2}' ) 
        WHEN MATCHED THEN UPDATE SET FREFPRICE = TT.FACCTGPRICE,FRAWREFAMOUNT = LT.FQTY*TT.FACCTGPRICE,LT.FREFPRICEUNITID=TT.FBASEUNITID ",
        args.TmpSimulateResultTableName,
        dimensionId,
        "P", args.BaseCurrencyId);

                // After both merges, FPRICEUNITID and FREFPRICEUNITID hold the base unit of each
                // refreshed row. The conversion steps below compare these ids with FUNITID and
                // FMPRICEUNITID, so the merges must run first.
                SQPUtil.ExecuteMergeSQL(ctx, sql);
                /*******************单价处理****************************************
                 * 因为库存会计政策，总账与明细的单位/单价关系不一定匹配，该处需要对单价处理
                 * *****************************************************************
                 */
                //材料明细单价
                string updateSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{1}')
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName, "P", args.PriceScalar);
                // Converts FRAWPRICE from FPRICEUNITID into FUNITID. It uses only generic rates
                // (FMATERIALID 0) whose numerator and denominator are both positive, so the
                // division cannot hit zero. Example: price 24, numerator 12, denominator 1,
                // PriceScalar 2 gives ROUND(24*1/12, 2) = 2.00. Rows whose units already match, or
                // that have no such rate, are left as they are. Converted rows get FFLAG 'C'.
                DBUtils.Execute(ctx, updateSql);

                // Reference-price counterpart of the detail-unit rescaling, driven by
                // FREFPRICEUNITID and FREFPRICESOURCE.
                updateSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE = '{1}')
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName, "P", args.PriceScalar);
                DBUtils.Execute(ctx, updateSql);

                //根据直接更新总账 PriceUnit----
                updateSql = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWPRICE  WHERE FMPRICEUNITID = FPRICEUNITID AND FRAWPRICESOURCE = '{1}' ",
                    args.TmpSimulateResultTableName, "P");
                // When the ledger price unit FMPRICEUNITID already equals FPRICEUNITID, no rate is
                // needed and the price is copied. These two copies are not limited to FERPCLSID
                // '2'. Rows with different units are filled by the merges below.
                DBUtils.Execute(ctx, updateSql);
                updateSql = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFPRICE WHERE FMPRICEUNITID = FREFPRICEUNITID AND FREFPRICESOURCE = '{1}' ",
                    args.TmpSimulateResultTableName, "P");
                DBUtils.Execute(ctx, updateSql);


                //总账计价单位
                updateSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID  AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{1}')
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName, "P", args.PriceScalar);
                // Writes FRAWPRICE, as the earlier steps left it, converted from FPRICEUNITID into
                // FMPRICEUNITID, into FPRICEUNITRAWPRICE. FRAWPRICE itself is not changed. The
                // same positive generic-rate rule applies, so a row without a rate keeps whatever
                // FPRICEUNITRAWPRICE it had.
                DBUtils.Execute(ctx, updateSql);
                updateSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE = '{1}')
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{2}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName, "P", args.PriceScalar);
                // Reference-price counterpart: converts FREFPRICE from FREFPRICEUNITID into
                // FMPRICEUNITID and stores it in FPRICEUNITREFPRICE.
                DBUtils.Execute(ctx, updateSql);

                //***********************单价处理完成***********************************

                sql = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FPRICEUNITQTY*FPRICEUNITRAWPRICE,FSUBAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITEXPENSE,FRAWREFAMOUNT = FPRICEUNITQTY*FPRICEUNITREFPRICE,FSUBREFAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITREFEXPENSE
WHERE FERPCLSID = '2' AND FRAWPRICEOLD = 0 AND FRAWPRICESOURCE = '{1}' ",
args.TmpSimulateResultTableName, "P");
                // Replaces the FQTY-based amounts set by the merges with price-unit quantity times
                // price-unit price. Example: FPRICEUNITQTY 3 and FPRICEUNITRAWPRICE 2.00 give
                // FRAWAMOUNT 6.00. The sub amounts reuse FSUBPRICEUNITEXPENSE and
                // FSUBPRICEUNITREFEXPENSE, which this method never changes. The reference amounts
                // are also gated by the raw source flag, not by FREFPRICESOURCE.
                DBUtils.Execute(ctx, sql);
            }
        }

        /// <summary>
        /// Builds the result from the temporary product and result tables. Each product collects
        /// the result rows with the same FGID; a product with none gets an empty list.
        /// FCUSTOMEXPENSE is read but not put into the product.
        /// </summary>
        private ReCalcSimulateResult GetReCalcSimulateResult(Context ctx, ReCalcSimulateParameter args)
        {
            ReCalcSimulateResult result = new ReCalcSimulateResult();
            List<SimulateResultProduct> productList = new List<SimulateResultProduct>();

            String sql = string.Format("SELECT * FROM {0}", args.TmpSimulateProductTableName);
            // Both temporary tables are read in full, once, and all later matching happens in
            // memory.
            DynamicObjectCollection simulateProducts = DBUtils.ExecuteDynamicObject(ctx, sql);

            sql = string.Format("SELECT * FROM {0}", args.TmpSimulateResultTableName);
            DynamicObjectCollection allSimulateSubItems = DBUtils.ExecuteDynamicObject(ctx, sql);

            foreach (DynamicObject row in simulateProducts)
            {
                var productInfo = new SimulateResultProduct();
                long gId = Convert.ToInt64(row["FGID"]);
                int rowIndex = Convert.ToInt32(row["FROWINDEX"]);
                long productId = Convert.ToInt64(row["FPRODUCTID"]);
                decimal rawCost = Convert.ToDecimal(row["FRAWCOST"]);
                decimal subCost = Convert.ToDecimal(row["FSUBEXPENSE"]);
                decimal manufactureExpense = Convert.ToDecimal(row["FMANUFACTUREEXPENSE"]);
                decimal laborExpense = Convert.ToDecimal(row["FLABOREXPENSE"]);
                decimal pcsAmount = Convert.ToDecimal(row["FPRICEAMOUNT"]);
                decimal customExpense = Convert.ToDecimal(row["FCUSTOMEXPENSE"]);

                // EntryId takes FGID, the same key used below to pick this product's result rows.
                productInfo.EntryId = gId;
                productInfo.RowIndex = rowIndex;
                productInfo.ProductId = productId;
                productInfo.MaterialCost = rawCost;
                productInfo.SubCost = subCost;
                productInfo.ManufactureExpense = manufactureExpense;
                productInfo.LaborExpense = laborExpense;
                productInfo.PcsAmount = pcsAmount;
                
                var subItemList = new List<SimulateResultSubItem>();
                // Filters the full result set again for every product, so the work grows with
                // products times rows.
                var subItems = allSimulateSubItems.Where(p => Convert.ToInt64(p["FGID"]) == gId);
                foreach (DynamicObject subItem in subItems)
                {
                    var subItemInfo = new SimulateResultSubItem();

                    int srcRowIndex = Convert.ToInt32(subItem["FROWINDEX"]);
                    string rowId = Convert.ToString(subItem["FENTRYID"]);
                    // Sub items take the ledger price-unit prices (FPRICEUNITRAWPRICE,
                    // FPRICEUNITREFPRICE) filled in by the recalculation, not FRAWPRICE or
                    // FREFPRICE.
                    decimal rawPrice = Convert.ToDecimal(subItem["FPRICEUNITRAWPRICE"]);
                    decimal rawRefPrice = Convert.ToDecimal(subItem["FPRICEUNITREFPRICE"]);
                    decimal subPrice = Convert.ToDecimal(subItem["FSUBPRICEUNITEXPENSE"]);
                    decimal subRefPrice = Convert.ToDecimal(subItem["FSUBPRICEUNITREFEXPENSE"]);
                    decimal rawAmount = Convert.ToDecimal(subItem["FRAWAMOUNT"]);
                    decimal subAmount = Convert.ToDecimal(subItem["FSUBAMOUNT"]);
                    decimal mfg = Convert.ToDecimal(subItem["FMANUFACTUREEXPENSE"]);
                    decimal labor = Convert.ToDecimal(subItem["FLABOREXPENSE"]);
                    decimal pcsSubAmount = Convert.ToDecimal(subItem["FPCSAMOUNT"]);
                    decimal stdLaborTime = Convert.ToDecimal(subItem["FSTDLABORTIME"]);
                    decimal stdWage = Convert.ToDecimal(subItem["FSTDWAGE"]);
                    decimal vfo = Convert.ToDecimal(subItem["FVFO"]);
                    decimal pcsPrice = Convert.ToDecimal(subItem["FPCSPRICE"]);

                    subItemInfo.RowId = rowId;
                    subItemInfo.RowIndex = srcRowIndex;
                    subItemInfo.RawPrice = rawPrice;
                    subItemInfo.RawRefPrice = rawRefPrice;
                    subItemInfo.SubPrice = subPrice;
                    subItemInfo.SubRefPrice = subRefPrice;
                    subItemInfo.RawAmount = rawAmount;
                    subItemInfo.SubAmount = subAmount;
                    subItemInfo.ManufactureExpense = mfg;
                    subItemInfo.LaborExpense = labor;
                    subItemInfo.PcsAmount = pcsSubAmount;
                    subItemInfo.StdLaborTime = stdLaborTime;
                    subItemInfo.StdWage = stdWage;
                    // ChangeRate is filled from the FVFO column.
                    subItemInfo.ChangeRate = vfo;
                    subItemInfo.PcsPrice = pcsPrice;
                    subItemList.Add(subItemInfo);
                }

                productInfo.SubItemInfo = subItemList;
                productList.Add(productInfo);
            }

            result.ProductInfo = productList;
            // IsSuccess is always set to true here. A failing query throws out of the method
            // before any result is returned.
            result.IsSuccess = true;
            return result;
        }
    }
}
