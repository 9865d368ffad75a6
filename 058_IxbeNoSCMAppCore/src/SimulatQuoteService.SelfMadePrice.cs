/*
 * Fills unit-converted prices, quantities and amounts in temporary simulation tables and prices
 * rows of type '2' level by level. GetSelfMadePriceInfo clears those rows, then works from the
 * deepest FLEVEL up to level 1. At each level it applies the configured rules in ascending Prior
 * order, rolling up child amounts or taking the latest accounting price. Every rule handler first
 * copies FRAWPRICE into FRAWPRICEOLD and only fills rows whose copy is 0, so the first rule that
 * prices a row wins. The unit helpers query distinct material and unit pairs, ask the unit
 * conversion service for a rate, and write the converted values back with SQL.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        #region 推荐实现类

        #region 销售价格取值
        /// <summary>
        /// 更新价格信息
        /// </summary>
        private void UpdateUnitPrice(Context ctx, string srcUnitFieldName, string destUnitFieldName, string srcPriceFieldName, string destPriceFieldName, string subItemTableName, int priceScalar)
        {
            // Picks only rows whose two unit columns differ, whose material type is not '2' and
            // whose destination price is still null or 0, so prices that are already set are never
            // overwritten.
            string strSql = string.Format(@"SELECT FMATERIALMASTERID,{0},{1} FROM {2} WHERE {0} <> {1}  AND FMATERIALTYPE <> '2' AND ISNULL({3},0) = 0 ",
                        srcUnitFieldName,
                        destUnitFieldName,
                        subItemTableName,
                        destPriceFieldName);
            DynamicObjectCollection queryResult = DBUtils.ExecuteDynamicObject(ctx, strSql);
            // One service instance serves every conversion in the loop below.
            var unitConvertServ = ServiceHelper.GetService<IUnitConvertService>();
            if (!ObjectUtils.IsNullOrEmpty(queryResult)
                && queryResult.Count > 0)
            {
                // Holds the "master|source unit|destination unit" keys already handled; one UPDATE
                // covers every row with that key, so a repeated key would only repeat the same
                // work.
                List<string> convertInfo = new List<string>();

                foreach (var item in queryResult)
                {
                    long masterId = Convert.ToInt64(item["FMATERIALMASTERID"]);
                    long baseUnitId = Convert.ToInt64(item[srcUnitFieldName]);
                    long qtyUnitId = Convert.ToInt64(item[destUnitFieldName]);

                    string unitConvertKey = string.Format("{0}|{1}|{2}", masterId, baseUnitId, qtyUnitId);
                    if (!convertInfo.Contains(unitConvertKey))
                    {
                        var args = new GetUnitConvertRateArgs()
                        {
                            MasterId = masterId,
                            DestUnitId = qtyUnitId,
                            SourceUnitId = baseUnitId
                        };
                        // The rate is asked for in the direction source unit to destination unit
                        // for this material master.
                        var unitInfo = unitConvertServ.GetUnitConvertRate(ctx, args);

                        // Prices scale by denominator over numerator. For example, numerator 1 and
                        // denominator 12 give 12, so a source price of 2.5 becomes 30 before
                        // rounding to priceScalar places.
                        decimal valScalar = System.Convert.ToDecimal(unitInfo.ConvertDenominator / unitInfo.ConvertNumerator);
                        // A non-positive ratio leaves the destination price at 0, but the key is
                        // still recorded below so the pair is not looked up again.
                        if (valScalar > 0)
                        {
                            // The WHERE clause repeats the selection filters and uses the unit ids
                            // returned by the service, so it writes only rows of this pair that
                            // are still unpriced.
                            string strUpdateUnitQty = string.Format("UPDATE {0} SET {1}=ROUND({2}*{3},{4}) WHERE FMATERIALMASTERID={5} AND {6}={7} AND {8}={9} AND FMATERIALTYPE <> '2' AND ISNULL({1},0) = 0",
                                subItemTableName,
                                destPriceFieldName,
                                srcPriceFieldName,
                                valScalar,
                                priceScalar,
                                masterId,
                                srcUnitFieldName,
                                unitInfo.SourceUnitId,
                                destUnitFieldName,
                                unitInfo.DestUnitId);
                            DBUtils.Execute(ctx, strUpdateUnitQty);
                        }

                        convertInfo.Add(unitConvertKey);
                    }
                }
            }
        }

        /// <summary>
        /// Fills FTHISSUBAMOUNT for rows with FERPCLSID '3'. When both units match it multiplies
        /// directly; otherwise it scales by a unit rate for each product and unit pair.
        /// </summary>
        private void UpdateProductSubAmount(Context ctx, string subItemTableName)
        {
            // Rows whose price unit equals the sub-price unit need no conversion: amount =
            // FPRICEUNITQTY × FTHISSUBEXPENSE.
            string strUpdatePriceFromMaterial = string.Format("UPDATE {0} SET FTHISSUBAMOUNT =FPRICEUNITQTY*FTHISSUBEXPENSE WHERE FERPCLSID='3' AND FPRICEUNITID = FTHISSUBPRICEUNITID ",
                        subItemTableName);
            DBUtils.Execute(ctx, strUpdatePriceFromMaterial);

            // Only rows whose two units differ reach the conversion loop.
            string strSql = string.Format(@"SELECT FPRODUCTMASTERID,FPRICEUNITID,FPRICEUNITQTY,FTHISSUBPRICEUNITID,FTHISSUBEXPENSE,FTHISSUBCURRENCYID FROM {0} WHERE FERPCLSID='3' AND FPRICEUNITID<>FTHISSUBPRICEUNITID ",
                        subItemTableName);
            DynamicObjectCollection queryResult = DBUtils.ExecuteDynamicObject(ctx, strSql);
            var unitConvertServ = ServiceHelper.GetService<IUnitConvertService>();
            if (!ObjectUtils.IsNullOrEmpty(queryResult)
                && queryResult.Count > 0)
            {
                List<string> convertInfo = new List<string>();

                foreach (var item in queryResult)
                {
                    long masterId = Convert.ToInt64(item["FPRODUCTMASTERID"]);
                    long baseUnitId = Convert.ToInt64(item["FPRICEUNITID"]);
                    long qtyUnitId = Convert.ToInt64(item["FTHISSUBPRICEUNITID"]);

                    // Same de-duplication by "product|price unit|sub unit" as in UpdateUnitPrice,
                    // because one UPDATE covers all rows of a key.
                    string unitConvertKey = string.Format("{0}|{1}|{2}", masterId, baseUnitId, qtyUnitId);
                    if (!convertInfo.Contains(unitConvertKey))
                    {
                        var args = new GetUnitConvertRateArgs()
                        {
                            MasterId = masterId,
                            DestUnitId = qtyUnitId,
                            SourceUnitId = baseUnitId
                        };
                        var unitInfo = unitConvertServ.GetUnitConvertRate(ctx, args);

                        // Denominator over numerator, as for prices. With numerator 1 and
                        // denominator 1000, quantity 2 and expense 0.5, the amount becomes 2 × 0.5
                        // × 1000 = 1000.
                        decimal valScalar = System.Convert.ToDecimal(unitInfo.ConvertDenominator / unitInfo.ConvertNumerator);
                        if (valScalar > 0)
                        {
                            // This UPDATE matches on product and both unit ids only and has no
                            // FERPCLSID filter, so it writes every row with that combination.
                            string strUpdateUnitQty = string.Format("UPDATE {0} SET FTHISSUBAMOUNT=FPRICEUNITQTY*FTHISSUBEXPENSE*{1} WHERE FPRODUCTMASTERID={2} AND FPRICEUNITID={3} AND FTHISSUBPRICEUNITID={4}",
                                subItemTableName,
                                valScalar,
                                masterId,
                                unitInfo.SourceUnitId,
                                unitInfo.DestUnitId);
                            DBUtils.Execute(ctx, strUpdateUnitQty);
                        }

                        convertInfo.Add(unitConvertKey);
                    }
                }
            }
        }
        #endregion

        #region 自制件取价

        /// <summary>
        /// 取单位引用值，更新单位换算值，价格单位为0的处理
        /// </summary>
        private void UpdateUnitQty(Context ctx, string srcUnitFieldName, string destUnitFieldName, string srcQtyFieldName, string destQtyFieldName, string subItemTableName, string materialFieldName, string pkFieldName, Dictionary<long, int> dctUnitScalar)
        {
            // Selects rows whose two units differ and whose destination quantity is null or 0.
            // Table, key and material column names all come from the caller.
            string strSql = string.Format(@"SELECT {0},{1},{2} FROM {3} WHERE {1} <> {2}  AND ISNULL({4},0) = 0 ",
                        materialFieldName,
                        srcUnitFieldName,
                        destUnitFieldName,
                        subItemTableName,
                        destQtyFieldName);
            DynamicObjectCollection queryResult = DBUtils.ExecuteDynamicObject(ctx, strSql);
            var unitConvertServ = ServiceHelper.GetService<IUnitConvertService>();
            if (!ObjectUtils.IsNullOrEmpty(queryResult)
                && queryResult.Count > 0)
            {
                List<string> convertInfo = new List<string>();

                foreach (var item in queryResult)
                {
                    long masterId = Convert.ToInt64(item[materialFieldName]);
                    long baseUnitId = Convert.ToInt64(item[srcUnitFieldName]);
                    long qtyUnitId = Convert.ToInt64(item[destUnitFieldName]);

                    string unitConvertKey = string.Format("{0}|{1}|{2}", masterId, baseUnitId, qtyUnitId);
                    if (!convertInfo.Contains(unitConvertKey))
                    {
                        var args = new GetUnitConvertRateArgs()
                        {
                            MasterId = masterId,
                            DestUnitId = qtyUnitId,
                            SourceUnitId = baseUnitId
                        };
                        // The rounding precision is looked up for the destination unit, using the
                        // caller's dctUnitScalar dictionary.
                        int scalar = GetUnitScalar(ctx, qtyUnitId, dctUnitScalar);
                        var unitInfo = unitConvertServ.GetUnitConvertRate(ctx, args);

                        // Quantities use numerator over denominator, the reverse of the price
                        // helpers. For example, numerator 12 and denominator 1 turn a source
                        // quantity of 3 into 36 before SQPUtil.DeCeiling applies the unit
                        // precision.
                        decimal valScalar = System.Convert.ToDecimal(unitInfo.ConvertNumerator / unitInfo.ConvertDenominator);
                        if (valScalar > 0)
                        {
                            // Unlike the price helpers, quantities are converted in C# row by row,
                            // so this reads each unfilled row's key and source quantity for the
                            // current pair.
                            string strQtyUpdate = string.Format("SELECT {0} AS FID,{1} AS FSRCQTY,{2} AS FDESTQTY FROM {3} WHERE {4}={5} AND {6}={7} AND {8}={9} AND ISNULL({2},0) = 0",
                                pkFieldName,
                                srcQtyFieldName,
                                destQtyFieldName,
                                subItemTableName,
                                materialFieldName,
                                masterId,
                                srcUnitFieldName,
                                unitInfo.SourceUnitId,
                                destUnitFieldName,
                                unitInfo.DestUnitId);
                            DynamicObjectCollection qtyInfo = DBUtils.ExecuteDynamicObject(ctx, strQtyUpdate);
                            foreach (var qty in qtyInfo)
                            {
                                string key = Convert.ToString(qty["FID"]);
                                decimal srcQty = Convert.ToDecimal(qty["FSRCQTY"]);

                                // The product is passed to SQPUtil.DeCeiling together with the
                                // destination unit's precision.
                                decimal destQty = SQPUtil.DeCeiling(srcQty * valScalar, scalar);

                                // Each row is updated by its key, which is written between quotes
                                // whatever the key column's type.
                                string strUpdateUnitQty = string.Format("UPDATE {0} SET {1}= {2} WHERE {3}='{4}' ",
                                    subItemTableName,
                                    destQtyFieldName,
                                    destQty,
                                    pkFieldName,
                                    key);
                                DBUtils.Execute(ctx, strUpdateUnitQty);
                            }
                        }

                        // The key is recorded even when the ratio is not positive, so that pair is
                        // not looked up again.
                        convertInfo.Add(unitConvertKey);
                    }
                }
            }
        }

        /// <summary>
        /// Entry point for pricing rows of type '2'. The order of levels and rules decides which
        /// source supplies each row's price.
        /// </summary>
        private void GetSelfMadePriceInfo(Context ctx, SimulateParameter args)
        {
            // Clears every price, amount and source column on rows of type '2'. Each rule later
            // fills only rows whose price is still 0, so without this reset earlier values would
            // block all rules.
            string strSql = string.Format(@"UPDATE {0} SET FRAWPRICE=0, FREFPRICE=0, FPRICEUNITRAWPRICE=0,FPRICEUNITREFPRICE=0 ,FRAWPRICESOURCE=' ',FREFPRICESOURCE=' ',FRAWAMOUNT =0,FRAWREFAMOUNT=0,FSUBAMOUNT=0,FSUBREFAMOUNT = 0
WHERE FERPCLSID = '2' ", args.TmpSimulateResultTableName);
            DBUtils.Execute(ctx, strSql);

            // The deepest level decides where the bottom-up loop starts.
            strSql = string.Format(@"SELECT MAX(FLEVEL) FROM {0}", args.TmpSimulateResultTableName);
            int maxLevel = DBUtils.ExecuteScalar<int>(ctx, strSql, 1);

            // Runs from the deepest level up, so children are priced before a parent sums them.
            // For example, with maxLevel 3 the order is 3, 2, 1.
            for (int level = maxLevel; level >= 1; level--)
            {
                // Rules run in ascending Prior. Because each handler skips rows already priced,
                // the earliest rule that yields a price for a row decides it.
                var orderedRuleList = from p in args.SelfMadePriceInfo
                                      orderby p.Prior
                                      select p;
                foreach (var rule in orderedRuleList)
                {
                    switch (rule.PriceSource)
                    {
                        // "Q" sums the child rows at level + 1 into their parent rows.
                        case "Q":
                            SelfMadeSumPrice(ctx, args.TmpSimulateResultTableName, level);
                            break;
                        // "P" takes the latest accounting price for the material.
                        case "P":
                            GetSelfMadeInStockPriceInfo(ctx, args, level);
                            break;
                        // Any PriceSource value other than Q, P or Z is ignored by this switch.
                        case "Z":
                            GetSelfMadeOverOrgPriceInfo(ctx, args, level);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Sums the FISCALC '1' children at level + 1 into their parents of type '2' and divides by
        /// the parent's quantities to get unit prices. At the deepest level there are no rows at
        /// level + 1, so nothing changes.
        /// </summary>
        private void SelfMadeSumPrice(Context ctx, string subItemTableName, int level)
        {
            // Snapshots the current price so the MERGE below touches only parents that no earlier
            // rule has priced (FRAWPRICEOLD = 0).
            string strSql = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE  WHERE FERPCLSID = '2' AND FLEVEL = {1}", subItemTableName, level);
            DBUtils.Execute(ctx, strSql);

            int parentLevel = level + 1;
            // Example: children with FRAWAMOUNT 40 and 60, and a parent with FQTY 4 and
            // FPRICEUNITQTY 2, give FRAWAMOUNT 100, FRAWPRICE 25 and FPRICEUNITRAWPRICE 50. FQTY >
            // 0 keeps parents with no quantity out. FREFPRICESOURCE is left unchanged here.
            strSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0  AND LT.FQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY,
LT.FRAWPRICESOURCE='{2}' ", subItemTableName, parentLevel, "Q");
            DBUtils.Execute(ctx, strSql);
        }

        /// <summary>
        /// Recomputes every parent already marked with raw source "Q" from its children, going from
        /// the deepest level up to level 2. Level 1 rows have no parent, so the loop stops before
        /// 1.
        /// </summary>
        private void SelfMadeSumPriceByAll(Context ctx, string subItemTableName, bool IsReCal = false)
        {
            // The MERGE reads children at the current level and writes to the rows their
            // FPARENTENTRYID points to, so deeper totals are finished before the levels above
            // them.
            string strSql = string.Format(@"SELECT MAX(FLEVEL) FROM {0}", subItemTableName);
            int maxLevel = DBUtils.ExecuteScalar<int>(ctx, strSql, 1);

            for (int level = maxLevel; level > 1; level--)
            {
                if (IsReCal)
                {
                    // The recalculation form leaves FREFPRICESOURCE as it is. It also requires
                    // FPRICEUNITQTY > 0 before dividing by it.
                    strSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
    SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}'  AND LT.FQTY > 0 AND LT.FPRICEUNITQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY ", subItemTableName, level, "Q");
                    DBUtils.Execute(ctx, strSql);
                }
                else
                {
                    // Without IsReCal the same roll-up also sets FREFPRICESOURCE to "Q". It also
                    // needs both FQTY and FPRICEUNITQTY above 0 before dividing by them.
                    strSql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} AND FISCALC = '1'
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE='{2}'  AND LT.FQTY > 0 AND LT.FPRICEUNITQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,
LT.FRAWREFAMOUNT=TT.FREFPRICE,
LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,
LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,
LT.FREFPRICESOURCE = '{2}',
LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY,
LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY
", subItemTableName, level, "Q", "Q");
                    DBUtils.Execute(ctx, strSql);
                }
            }
        }

        /// <summary>
        /// Prices unpriced rows of type '2' at one level from accounting records, then converts the
        /// price into the line unit and the price unit, and finally recomputes the amounts. The
        /// steps must run in this order because later steps read FRAWSRCPRICE and the units set by
        /// the first MERGE.
        /// </summary>
        private void GetSelfMadeInStockPriceInfo(Context ctx, SimulateParameter args, int level)
        {
            // The snapshot means the MERGE below fills only rows no earlier rule has priced at
            // this level.
            string strSql = string.Format(@"UPDATE {0} SET FRAWPRICEOLD = FRAWPRICE WHERE FERPCLSID = '2' AND FLEVEL={1} ", args.TmpSimulateResultTableName, level);
            DBUtils.Execute(ctx, strSql);

            // The accounting dimension comes from the accounting system, organisation and policy
            // in args, and limits which accounting records are used.
            long dimId = SQPUtil.GetDimensionIDByAcctPolicy(ctx, args.AcctSystemId, args.AcctOrgId, args.AcctPolicyId);
            // ROW_NUMBER ordered by FDATE descending keeps one record per material master, the
            // most recent one. The matched row gets that price for raw and reference, the base
            // currency, amounts of FQTY × price, zeroed sub-expense fields, source "P", and the
            // material's base unit as every price unit.
            strSql = string.Format(@"MERGE INTO {0} LT USING (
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
        ) TT ON (LT.FMATERIALMASTERID = TT.FMATERIALMASTERID AND LT.FERPCLSID = '2' AND LT.FRAWPRICEOLD = 0 AND LT.FLEVEL = {4} ) 
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = TT.FACCTGPRICE,LT.FRAWSRCPRICE=TT.FACCTGPRICE,LT.FRAWSRCCURRENCYID={2},
    LT.FRAWAMOUNT = LT.FQTY*TT.FACCTGPRICE,FRAWREFAMOUNT = LT.FQTY*TT.FACCTGPRICE,
    LT.FREFPRICE = TT.FACCTGPRICE,LT.FREFSRCPRICE=TT.FACCTGPRICE,LT.FREFSRCCURRENCYID={2},
    LT.FSUBAMOUNT=0,LT.FSUBREFAMOUNT=0,LT.FSUBEXPENSE=0,LT.FSUBREFEXPENSE=0,LT.FSUBPRICEUNITEXPENSE=0,LT.FSUBPRICEUNITREFEXPENSE=0,
    LT.FRAWPRICESOURCE='{3}',LT.FREFPRICESOURCE='{3}',
    LT.FPRICEUNITID=TT.FBASEUNITID,LT.FREFPRICEUNITID=TT.FBASEUNITID,
    LT.FSUBPRICEUNITID=TT.FBASEUNITID,LT.FSUBREFPRICEUNITID=TT.FBASEUNITID ",
    args.TmpSimulateResultTableName,
    dimId,
    args.BaseCurrencyId,
    "P",
    level);
            // This MERGE goes through SQPUtil.ExecuteMergeSQL, while the later ones use
            // DBUtils.Execute.
            SQPUtil.ExecuteMergeSQL(ctx, strSql);

            // Converts FRAWPRICE from the price unit into the line unit FUNITID, using the generic
            // rate (FMATERIALID = 0) and only positive rate parts. For example, numerator 1,
            // denominator 12 and price 3 give 36, rounded to PriceScalar places, and the row is
            // flagged 'C'.
            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}' AND LT.FLEVEL = {3}  )
        WHEN MATCHED THEN UPDATE SET LT.FRAWPRICE = ROUND(LT.FRAWPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        args.PriceScalar,
        "P",
        level);
            DBUtils.Execute(ctx, strSql);
            // Same conversion for FREFPRICE, using the reference price unit. Rows are still
            // selected by the raw source "P".
            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}' AND LT.FLEVEL = {3} )
        WHEN MATCHED THEN UPDATE SET LT.FREFPRICE = ROUND(LT.FREFPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        args.PriceScalar,
        "P",
        level);
            DBUtils.Execute(ctx, strSql);

            // When the target price unit FMPRICEUNITID already equals the price unit, the source
            // price carries over unchanged.
            strSql = string.Format(@"UPDATE {0}  SET FPRICEUNITRAWPRICE = FRAWSRCPRICE  WHERE FMPRICEUNITID = FPRICEUNITID AND FERPCLSID = '2' AND FRAWPRICESOURCE = '{1}' AND FLEVEL = {2}  ", args.TmpSimulateResultTableName, "P", level);
            DBUtils.Execute(ctx, strSql);

            // Same carry-over for the reference price when FMPRICEUNITID equals FREFPRICEUNITID.
            strSql = string.Format(@"UPDATE {0}  SET FPRICEUNITREFPRICE = FREFSRCPRICE WHERE FMPRICEUNITID = FREFPRICEUNITID AND FERPCLSID = '2'  AND FRAWPRICESOURCE = '{1}' AND FLEVEL = {2} ", args.TmpSimulateResultTableName, "P", level);
            DBUtils.Execute(ctx, strSql);

            // This reads the base-unit source price, so the conversion into the line unit above
            // does not affect it. The rate used here is keyed from FPRICEUNITID.
            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FRAWSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID  AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}' AND LT.FLEVEL = {3} )
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITRAWPRICE = ROUND(TT.FRAWSRCPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        args.PriceScalar,
        "P",
        level);
            DBUtils.Execute(ctx, strSql);
            // Converts the reference source price into FMPRICEUNITID, like the raw-price MERGE
            // above, but keyed from FREFPRICEUNITID.
            strSql = string.Format(@"MERGE INTO {0} LT USING (
        SELECT T1.FENTRYID,T1.FREFSRCPRICE,TU.FCONVERTNUMERATOR,TU.FCONVERTDENOMINATOR
        FROM {0} T1
            JOIN T_BD_UNITCONVERTRATE TU ON  T1.FREFPRICEUNITID = TU.FCURRENTUNITID AND T1.FMPRICEUNITID = TU.FDESTUNITID AND TU.FMATERIALID = 0
		WHERE T1.FMPRICEUNITID <> T1.FREFPRICEUNITID AND TU.FCONVERTNUMERATOR >0 AND TU.FCONVERTDENOMINATOR>0
        ) TT ON (LT.FENTRYID = TT.FENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}' AND LT.FLEVEL = {3})
        WHEN MATCHED THEN UPDATE SET LT.FPRICEUNITREFPRICE = ROUND(TT.FREFSRCPRICE*TT.FCONVERTDENOMINATOR/TT.FCONVERTNUMERATOR,{1}) ,LT.FFLAG = 'C' ",
        args.TmpSimulateResultTableName,
        args.PriceScalar,
        "P",
        level);
            DBUtils.Execute(ctx, strSql);
            // Amounts are recomputed from the price-unit quantity and price-unit prices. The
            // sub-expense fields were set to 0 by the first MERGE, so those rows get sub amounts
            // of 0.
            strSql = string.Format(@"UPDATE {0} SET FRAWAMOUNT = FPRICEUNITQTY*FPRICEUNITRAWPRICE,FSUBAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITEXPENSE,FRAWREFAMOUNT = FPRICEUNITQTY*FPRICEUNITREFPRICE,FSUBREFAMOUNT=FPRICEUNITQTY*FSUBPRICEUNITREFEXPENSE
WHERE FERPCLSID = '2' AND FRAWPRICESOURCE = '{1}' AND FLEVEL = {2} ", args.TmpSimulateResultTableName, "P", level);
            DBUtils.Execute(ctx, strSql);
        }

        #endregion

        #endregion
    }
}
