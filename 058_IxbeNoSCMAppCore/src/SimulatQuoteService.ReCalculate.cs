/*
 * Rebuilds a simulated quote's cost figures for the products passed in. ReCalculateSimulateData
 * creates session temp tables and derives accounting ids and currency digits. It writes each
 * product and its BOM sub-items into those tables, assigns BOM levels, then runs a fixed chain of
 * pricing and summing steps before building the result and dropping the tables. Temp table names
 * and derived values travel on the ReCalcSimulateParameter object, so each step relies on the
 * earlier ones having filled it. Other helpers renumber detail rows depth-first through parent row
 * links, and turn an operation result into a SimulateResult with a success flag, error text and
 * created bill info.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.Core.SAL;

namespace IxbeNo.SCM.App.Core
{
    public partial class SimulatQuoteService : ISimulateQuoteService
    {
        /// <summary>
        /// Numbers rows depth-first: each level-1 row takes the next number, and all of its
        /// descendants (linked through PARENTROWID) follow it before the next root. Example: roots
        /// A and B, where A has a child A1, gives A=1, A1=2, B=3. Rows not reachable from a level-1
        /// row keep their old Seq.
        /// </summary>
        private void SetDetailSeq(DynamicObjectCollection detailInfos)
        {
            // Convert.ToInt64 turns a null FBOMLevel into 0, so such rows are never treated as
            // roots; the query is deferred and runs again for Count and for the foreach.
            var rootdetailInfos = detailInfos.Where(p => Convert.ToInt64(p["FBOMLevel"]) == 1);
            int i = 1;
            if (ObjectUtils.IsNullOrEmpty(rootdetailInfos) == false && rootdetailInfos.Count() > 0)
            {
                foreach (var detailInfo in rootdetailInfos)
                {
                    detailInfo["Seq"] = i++;
                    // FDetailSeq always mirrors Seq, so both must be kept in step if the numbering
                    // changes.
                    detailInfo["FDetailSeq"] = detailInfo["Seq"];
                    string rowid = Convert.ToString(detailInfo["ROWID"]);
                    // The counter is handed on by ref, so the subtree below this root consumes
                    // numbers before the next root is numbered.
                    SetSubDetailSeq(detailInfos, rowid, ref i);
                }

            }
        }

        /// <summary>
        /// Recursive step of SetDetailSeq: numbers the direct children of rowId in collection
        /// order, and descends into each child before moving to its next sibling. The shared ref
        /// counter keeps numbers unique and increasing across the whole tree.
        /// </summary>
        private void SetSubDetailSeq(DynamicObjectCollection detailInfos, string rowId, ref int i)
        {
            var subdetailInfos = detailInfos.Where(p => Convert.ToString(p["PARENTROWID"]) == rowId);
            if (ObjectUtils.IsNullOrEmpty(subdetailInfos) == false && subdetailInfos.Count() > 0)
            {
                foreach (var subdeatailinfo in subdetailInfos)
                {
                    subdeatailinfo["Seq"] = i++;
                    subdeatailinfo["FDetailSeq"] = subdeatailinfo["Seq"];

                    string rid = Convert.ToString(subdeatailinfo["ROWID"]);
                    // Recursion depth equals the depth of the parent chain below the root.
                    SetSubDetailSeq(detailInfos, rid, ref i);
                }
            }
        }

        /// <summary>
        /// Maps a platform operation result onto the simulation result. On failure it sets
        /// IsSuccess false and appends the messages. On success it adds one SimulateResultBillInfo
        /// for each saved quote whose FEntity has rows.
        /// </summary>
        private void AnalyseOperationResult(IOperationResult operresult, SimulateResult simresult)
        {
            if (operresult.IsSuccess == false)
            {
                simresult.IsSuccess = false;
                if (operresult.ValidationErrors.Count > 0)
                {
                    foreach (var error in operresult.ValidationErrors)
                    {
                        // Messages accumulate with two spaces before each one. string.Format
                        // prints a null Message as empty, so null followed by errors "x" and "y"
                        // becomes "  x  y".
                        simresult.Message = string.Format("{0}  {1}", simresult.Message, error.Message);
                    }
                    
                }
                else
                {
                    // The interaction result's ReturnData is read into a local but does not feed
                    // the message.
                    if (operresult is Kingdee.BOS.Core.Interaction.InteractionFormResult)
                    {
                        var intelres = operresult as Kingdee.BOS.Core.Interaction.InteractionFormResult;
                        var info = intelres.ReturnData;
                    }
                    // A failure without validation errors only appends two spaces and returns,
                    // leaving IsSuccess false.
                    simresult.Message = string.Format("{0}  {1}", simresult.Message, "");
                    return;
                }

            }
            else
            {
                simresult.IsSuccess = true;
                //处理返回的报价单信息
                if (operresult.SuccessDataEnity.Count() > 0)
                {
                    // The list is replaced only when at least one entity succeeded; with none,
                    // ResultBillInfo keeps whatever it held before.
                    simresult.ResultBillInfo = new List<SimulateResultBillInfo>();
                    foreach (var quote in operresult.SuccessDataEnity)
                    {
                        var collection = quote["FEntity"] as DynamicObjectCollection;
                        if (collection.Count > 0)
                        {
                            // Product and BOM come from the first entry row only; later rows of
                            // the same quote do not affect the result, and the auxiliary property
                            // id is always 0 here.
                            long productid = Convert.ToInt64(collection[0]["FMaterialId_Id"]);
                            long bomid = Convert.ToInt64(collection[0]["FBomId_Id"]);
                            long auxpropid = 0;
                            var resbill = new SimulateResultBillInfo();
                            resbill.ProductId = productid;
                            resbill.BomId = bomid;
                            resbill.AuxpropId = auxpropid;
                            resbill.BillId = Convert.ToInt64(quote["Id"]);
                            resbill.BillNo = Convert.ToString(quote["FBillNo"]);

                            simresult.ResultBillInfo.Add(resbill);
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Runs the whole recalculation inside one SessionScope, so the session temp tables created
        /// in the first step live for every later step. The order matters: levels must exist before
        /// prices are looked up, sub-item amounts must be recomputed before self-made items are
        /// repriced, and product totals are summed last. Any exception is logged under "SAL" and
        /// returned as IsSuccess false with the exception text.
        /// </summary>
        public ReCalcSimulateResult ReCalculateSimulateData(Context ctx, ReCalcSimulateParameter args)
        {
            ReCalcSimulateResult res = new ReCalcSimulateResult();
            try
            {
                using (var tran = new Kingdee.BOS.App.Data.SessionScope())
                {
                    
                    //第一步，创建临时表
                    CreateTempTable(ctx, args);
                    //第二步，更新设置参数取值
                    InitParamExt(ctx, args);

                    //第三步，创建计算结果数据（计算项相关多不赋值）
                    ExpandProductBomInfo(ctx, args);
                    //第五步，更新层级
                    RefreshSubItemLevel(ctx, args, 1);
                    //第六部，刷新子项原材料价格信息
                    GetRawPriceInfo(ctx, args);
                    //第七步，取自制品的取价序号和材料成本
                    GetSubPriceInfo(ctx, args);

                    //第七步，刷新匹配计算项的取价序号、单价、金额等信息
                    GetNewExpenseInfo(ctx, args.TmpSimulateProductTableName, args.TmpSimulateResultTableName, args.QuoteCurrencyId, args.QuoteOrgId);
                    //第八步，重新计算子项的金额
                    ReCalCalcSubItemAmount(ctx, args.TmpSimulateResultTableName);

                    // Self-made items are repriced after sub-item amounts are recomputed and
                    // before SumPriceToProduct, so the product totals include the repriced values.
                    ReCalSelfMadePriceInfo(ctx, args);

                    //第九步，计算父项的金额
                    SumPriceToProduct(ctx, args.TmpSimulateProductTableName, args.TmpSimulateResultTableName, args.AmountScalar, true);

                    //第十步，从产品和子项中获取信息，组装成报价单数
                    res = GetReCalcSimulateResult(ctx,args);

                    // Reached only after the result has been built; the catch block does not call
                    // it.
                    DeleteTempTable(ctx, args);

                    return res;
                }
            }
            catch (Exception ex)
            {

                Logger.Error("SAL", ex.Message, ex);
                res.IsSuccess = false;
                res.Message = ex.Message;
                return res;
            }
        }

        /// <summary>
        /// Stores the three generated temp table names on args. Every later step formats these
        /// names directly into its SQL, so this must run first.
        /// </summary>
        private void CreateTempTable(Context ctx, ReCalcSimulateParameter args)
        {
            //创建成本产品临时表
            args.TmpSimulateProductTableName = SQPUtil.CreateSimulateProductTable(ctx);
            //创建物料成本计算结果工作表
            args.TmpSimulateResultTableName = SQPUtil.CreateSimulateResultTable(ctx);
            //创建取价信息临时表
            args.TmpCostPriceTableName = SQPUtil.CreateCostPriceTempTable(ctx);
        }

        /// <summary>
        /// Drops the same three session tables that CreateTempTable named.
        /// </summary>
        private void DeleteTempTable(Context ctx,ReCalcSimulateParameter args)
        {
            DBUtils.DropSessionTemplateTable(ctx,args.TmpSimulateProductTableName);
            DBUtils.DropSessionTemplateTable(ctx, args.TmpSimulateResultTableName);
            DBUtils.DropSessionTemplateTable(ctx, args.TmpCostPriceTableName);
        }

        /// <summary>
        /// Resolves a chain of ids, each query feeding the next. The default accounting system
        /// leads to the accounting org that has the quote org as main or sub org. That org's
        /// default accounting policy leads to the policy currency, stored as the base currency.
        /// ExecuteScalar is given 0 as its default, so a missing row yields 0 and the next query
        /// then filters on id 0.
        /// </summary>
        private void InitParamExt(Context ctx, ReCalcSimulateParameter args)
        {
            string sql = "SELECT FACCTSYSTEMID FROM T_ORG_ACCOUNTSYSTEM WHERE FISDEFAULT = '1' ";
            long acctsystemid = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            args.AcctSystemId = acctsystemid;
            sql = string.Format(@"SELECT T1.FMAINORGID FROM T_ORG_ACCTSYSENTRY T1
	JOIN T_ORG_ACCTSYSDETAIL T3 ON T1.FENTRYID = T3.FENTRYID
	WHERE T1.FACCTSYSTEMID = {0} AND ( FMAINORGID = {1}  OR T3.FSUBORGID = {1} )", acctsystemid, args.QuoteOrgId);

            // When more than one entry matches, the scalar takes the first row returned.
            long acctorgid = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            args.AcctOrgId = acctorgid;
            sql = string.Format(@"SELECT T1.FDEFACCTPOLICY FROM T_ORG_ACCTSYSENTRY T1 WHERE T1.FACCTSYSTEMID = {0} AND T1.FMAINORGID={1} ", acctsystemid, acctorgid);

            long acctpolicyid = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            args.AcctPolicyId = acctpolicyid;
            sql = string.Format(@"SELECT FCURRENCYID 
FROM T_FA_ACCTPOLICY 
WHERE FACCTPOLICYID = {0} ", acctpolicyid);

            long basecurrencyid = DBUtils.ExecuteScalar<long>(ctx, sql, 0);
            args.BaseCurrencyId = basecurrencyid;
            sql = string.Format(@"SELECT FPRICEDIGITS,FAMOUNTDIGITS FROM T_BD_CURRENCY WHERE FCURRENCYID = {0}", args.QuoteCurrencyId);

            // Price and amount digits come from the quote currency. If that currency is not found,
            // PriceScalar and AmountScalar keep their incoming values.
            var dyobj = DBUtils.ExecuteDynamicObject(ctx, sql).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(dyobj) == false)
            {
                args.PriceScalar = Convert.ToInt32(dyobj["FPRICEDIGITS"]);
                args.AmountScalar = Convert.ToInt32(dyobj["FAMOUNTDIGITS"]);
            }
        }

        /// <summary>
        /// Writes one product row per input product, keyed by FGID = EntryId. Each of its sub-items
        /// becomes one row in the result table carrying the same FGID and ProductId, so later steps
        /// can join sub-items back to their product. FLEVEL is written as 0 here and set properly
        /// by RefreshSubItemLevel.
        /// </summary>
        private void ExpandProductBomInfo(Context ctx, ReCalcSimulateParameter args)
        {
            foreach (var item in args.ProductInfo)
            {
                //写入产品信息
                string productsql = string.Format(@"INSERT INTO {0}(FGID,FROWINDEX,FPRODUCTID,FBOMID,FUNITID,FQTY,FPRICEUNITID,FPRICEUNITQTY,FSUPPLYORGID,FERPCLSID,FTHISSUBEXPSOURCE) 
VALUES(@FGID,@FROWINDEX,@FPRODUCTID,@FBOMID,@FUNITID,@FQTY,@FPRICEUNITID,@FPRICEUNITQTY,@FSUPPLYORGID,@FERPCLSID,@FSUBPRICESOURCE)",
                    args.TmpSimulateProductTableName);
                // The @FSUBPRICESOURCE parameter fills column FTHISSUBEXPSOURCE, because values
                // bind by name to the VALUES list.
                var productparam = new SqlParam[]
                {
                    new SqlParam("@FGID", KDDbType.String, item.EntryId.ToString()),
                    new SqlParam("@FROWINDEX", KDDbType.Int64, item.RowIndex),
                    new SqlParam("@FPRODUCTID", KDDbType.Int64, item.ProductId),
                    new SqlParam("@FBOMID", KDDbType.Int64, item.BomId),
                    new SqlParam("@FUNITID", KDDbType.Int64, item.UnitId),
                    new SqlParam("@FQTY", KDDbType.Decimal, item.Qty),
                    new SqlParam("@FPRICEUNITID", KDDbType.Int64, item.PriceUnitId),
                    new SqlParam("@FPRICEUNITQTY", KDDbType.Decimal, item.PriceUnitQty),
                    new SqlParam("@FSUPPLYORGID", KDDbType.Int64, item.SupplyOrgId),
                    new SqlParam("@FERPCLSID", KDDbType.String, item.ErpClsId),
                    new SqlParam("@FSUBPRICESOURCE", KDDbType.String, item.SubPriceSource),
                };
                DBUtils.Execute(ctx, productsql, productparam);

                //写入子项信息，只保留手工录入的价格
                foreach (var subitem in item.SubItemInfo)
                {
                    // Prices and amounts start at 0. Only a source equal to the constant compared
                    // below carries the input value over; every other row stays 0 for the later
                    // pricing steps to fill.
                    decimal rawprice = 0;
                    decimal rawamount = 0;
                    decimal subamount = 0;
                    if (subitem.RawPriceSource == "5a1e233157fc32")
                    {
                        rawprice = subitem.RawPrice;
                        rawamount = subitem.RawAmount;
                    }
                    decimal refprice = 0;
                    if (subitem.RawRefPriceSource == "5a1e233157fc32")
                    {
                        refprice = subitem.RawRefPrice;
                    }
                    decimal subprice = 0;
                    if (subitem.SubPriceSource == "5a1e233157fc32")
                    {
                        subprice = subitem.SubPrice;
                        subamount = subitem.SubAmount;
                    }
                    decimal subrefprice = 0;
                    if (subitem.SubRefPriceSource == "5a1e233157fc32")
                    {
                        subrefprice = subitem.SubRefPrice;
                    }

                    string insertsql = string.Format(@"INSERT INTO {0}(FENTRYID,FPARENTENTRYID,FROWINDEX,FGID,FPRODUCTID,FMATERIALID,FMATERIALMASTERID,FAUXPROPID,FERPCLSID,FUNITID,FQTY,FLEVEL,FRAWPRICESOURCE,FREFPRICESOURCE,FSUBEXPSOURCE,FSUBREFEXPSOURCE,
    FRAWPRICE, FREFPRICE,FSUBEXPENSE,FSUBREFEXPENSE,FSUPPLYORGID,FMATERIALTYPE,FREPLACEGROUP,FMPRICEUNITID,FPRICEUNITQTY,FISCALC,FPRICEUNITRAWPRICE,FPRICEUNITREFPRICE,FSUBPRICEUNITEXPENSE,FSUBPRICEUNITREFEXPENSE,FRAWAMOUNT,FSUBAMOUNT)
VALUES( @FENTRYID,@FPARENTENTRYID,@FROWINDEX,@FGID,@FPRODUCTID,@FMATERIALID,@FMATERIALMASTERID,@FAUXPROPID,@FERPCLSID,@FUNITID,@FQTY,@FLEVEL,@FRAWPRICESOURCE,@FREFPRICESOURCE,@FSUBEXPSOURCE,@FSUBREFEXPSOURCE,
    @FRAWPRICE, @FREFPRICE,@FSUBEXPENSE,@FSUBREFEXPENSE,@FSUPPLYORGID,@FMATERIALTYPE,@FREPLACEGROUP,@FPRICEUNITID,@FPRICEUNITQTY,@FISCALC,@FPRICEUNITRAWPRICE,@FPRICEUNITREFPRICE,@FSUBPRICEUNITEXPENSE,@FSUBPRICEUNITREFEXPENSE,@FRAWAMOUNT,@FSUBAMOUNT)",
                        args.TmpSimulateResultTableName);
                    // The price-unit price columns get the same values as the base-unit prices,
                    // with no unit conversion at this point. FENTRYID and FPARENTENTRYID hold the
                    // row ids that the level and summing queries use to link parent and child.
                    var subitemparam = new SqlParam[]
                    {
                        new SqlParam("@FENTRYID", KDDbType.String, subitem.RowId),
                        new SqlParam("@FPARENTENTRYID", KDDbType.String, subitem.ParentRowId),
                        new SqlParam("@FROWINDEX", KDDbType.Int64, subitem.RowIndex),
                        new SqlParam("@FGID", KDDbType.String, item.EntryId.ToString()),
                        new SqlParam("@FPRODUCTID", KDDbType.Int64, item.ProductId),
                        new SqlParam("@FMATERIALID", KDDbType.Int64, subitem.MaterialId),
                        new SqlParam("@FMATERIALMASTERID", KDDbType.Int64, subitem.MaterialMasterId),
                        new SqlParam("@FAUXPROPID", KDDbType.Int64, subitem.AuxPropId),
                        new SqlParam("@FERPCLSID", KDDbType.String, subitem.ERPClsId),
                        new SqlParam("@FUNITID", KDDbType.Int64, subitem.UnitId),
                        new SqlParam("@FQTY", KDDbType.Decimal, subitem.Qty),
                        new SqlParam("@FLEVEL", KDDbType.Int32, 0),
                        new SqlParam("@FRAWPRICESOURCE", KDDbType.String, subitem.RawPriceSource),
                        new SqlParam("@FREFPRICESOURCE", KDDbType.String, subitem.RawRefPriceSource),
                        new SqlParam("@FSUBEXPSOURCE", KDDbType.String, subitem.SubPriceSource),
                        new SqlParam("@FSUBREFEXPSOURCE", KDDbType.String, subitem.SubRefPriceSource),
                        new SqlParam("@FRAWPRICE", KDDbType.Decimal, rawprice),
                        new SqlParam("@FREFPRICE", KDDbType.Decimal, refprice),
                        new SqlParam("@FSUBEXPENSE", KDDbType.Decimal, subprice),
                        new SqlParam("@FSUBREFEXPENSE", KDDbType.Decimal, subrefprice),
                        new SqlParam("@FSUPPLYORGID", KDDbType.Decimal, subitem.SupplyOrgId),
                        new SqlParam("@FMATERIALTYPE", KDDbType.String, subitem.MaterialType),
                        new SqlParam("@FREPLACEGROUP", KDDbType.Int32, subitem.ReplaceGroup),
                        new SqlParam("@FPRICEUNITID", KDDbType.Int64, subitem.PriceUnitId),
                        new SqlParam("@FPRICEUNITQTY", KDDbType.Decimal, subitem.PriceUnitQty),
                        new SqlParam("@FISCALC", KDDbType.String, subitem.IsCalc),
                        new SqlParam("@FPRICEUNITRAWPRICE", KDDbType.Decimal, rawprice),
                        new SqlParam("@FPRICEUNITREFPRICE", KDDbType.Decimal, refprice),
                        new SqlParam("@FSUBPRICEUNITEXPENSE", KDDbType.Decimal, subprice),
                        new SqlParam("@FSUBPRICEUNITREFEXPENSE", KDDbType.Decimal, subrefprice),
                        new SqlParam("@FRAWAMOUNT", KDDbType.Decimal, rawamount),
                        new SqlParam("@FSUBAMOUNT", KDDbType.Decimal, subamount),
                    };
                    DBUtils.Execute(ctx, insertsql, subitemparam);
                }
            }
        }

        /// <summary>
        /// Converts a quantity between units of one material. Equal source and target units return
        /// the quantity unchanged without calling the service; otherwise the rate comes from
        /// IUnitConvertService for the given material master id.
        /// </summary>
        public decimal UnitConvertQty(Context ctx,long materialmasterId,long srcunitId,decimal srcqty,long destunitId)
        {
            if (srcunitId == destunitId)
            {
                return srcqty;
            }
            IUnitConvertService svr = ServiceHelper.GetService<IUnitConvertService>();
            var unitrate = svr.GetUnitConvertRate(ctx, new IxbeNo.Core.BD.ServiceArgs.GetUnitConvertRateArgs
            {
                MasterId = materialmasterId,
                SourceUnitId = srcunitId,
                DestUnitId = destunitId
            });
            return unitrate.ConvertQty(srcqty, "");
        }
        /// <summary>
        /// Assigns BOM levels one depth at a time by recursion. Level 1 marks rows whose parent id
        /// is null, blank, or not present in the table. Level n marks rows whose parent sits at
        /// level n-1. Example: A (no parent), B under A, C under B. Calls 1, 2 and 3 set A=1, B=2,
        /// C=3; call 4 marks none, its count is 0, and recursion stops.
        /// </summary>
        private void RefreshSubItemLevel(Context ctx, ReCalcSimulateParameter args, int level)
        {
            if (level == 1)
            {
                // ISNULL maps a null parent to a single space, so null and blank parent ids are
                // both treated as top level.
                string cursql = string.Format(@"UPDATE {0} SET FLEVEL = 1 WHERE (ISNULL(FPARENTENTRYID,' ') = ' ' OR FPARENTENTRYID NOT IN (SELECT FENTRYID FROM {0}) ) ", args.TmpSimulateResultTableName);
                DBUtils.Execute(ctx, cursql);

            }
            else
            {
                // Each pass reads only the previous level, so it relies on level-1 rows being
                // marked before level 2, and so on.
                string cursql = string.Format(@"UPDATE {0} SET FLEVEL = {1} WHERE FPARENTENTRYID IN ( SELECT FENTRYID FROM {0} WHERE FLEVEL = {2} ) ", args.TmpSimulateResultTableName, level, level - 1);
                DBUtils.Execute(ctx, cursql);
            }

            //防止出现循环层次的情况,上限20
            if (level == 20)
            {
                // Stops after level 20 whatever remains. Rows deeper than that, or rows whose
                // parent links loop, keep FLEVEL 0.
                return;
            }

            // Recursion continues only while the level just written has rows; an empty level ends
            // it.
            string checksql = string.Format(@"SELECT COUNT(1) FROM {0} WHERE FLEVEL = {1}",
                args.TmpSimulateResultTableName, level);
            int cnt = DBUtils.ExecuteScalar<int>(ctx, checksql, 0);
            if (cnt > 0)
            {
                int newlevel = level + 1;
                RefreshSubItemLevel(ctx, args, newlevel);
            }

        }

        /// <summary>
        /// Recomputes self-made item prices, running the in-stock pass before the over pass.
        /// </summary>
        private void ReCalSelfMadePriceInfo(Context ctx, ReCalcSimulateParameter args)
        {
            ReCalSelfMadeInStockPriceInfo(ctx, args);
            ReCalSelfMadeOverPriceInfo(ctx, args);
        }
        
        /// <summary>
        /// Rolls child amounts up into their parents, from the deepest level down to level 2.
        /// Because the deepest level is processed first, a parent's amount is already updated
        /// before it is summed into its own parent. Only parents with ERP class '2', source 'Q' and
        /// a positive quantity are updated.
        /// </summary>
        private void ReCalSelfMadeSumPrice(Context ctx, string subItemTableName)
        {
            string checksql = string.Format(@"SELECT MAX(FLEVEL) FROM {0}", subItemTableName);
            // With a maximum level of 1 or less the loop body never runs, because it needs i > 1.
            int maxlevel = DBUtils.ExecuteScalar<int>(ctx, checksql, 1);
            for (int i = maxlevel; i > 1; i--)
            {
                // Example: children at this level with FRAWAMOUNT 30 and 20 under a parent with
                // FQTY 5 give the parent FRAWAMOUNT 50 and FRAWPRICE 10. The price-unit price is
                // 50 divided by FPRICEUNITQTY. The FQTY > 0 condition keeps zero quantities out of
                // that division.
                var cursql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} 
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FRAWPRICESOURCE = '{2}'  AND LT.FQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWAMOUNT = TT.FRAWPRICE,LT.FRAWPRICE = TT.FRAWPRICE/LT.FQTY,LT.FPRICEUNITRAWPRICE = TT.FRAWPRICE/LT.FPRICEUNITQTY
", subItemTableName, i, "Q");

                DBUtils.Execute(ctx, cursql);
              // Same roll-up for reference amounts: it is matched on FREFPRICESOURCE instead and
              // writes FRAWREFAMOUNT, FREFPRICE and FPRICEUNITREFPRICE, leaving the raw figures
              // from the first merge untouched.
              cursql = string.Format(@"MERGE INTO {0} LT USING (
SELECT FPARENTENTRYID,SUM(FRAWAMOUNT) AS FRAWPRICE,SUM(FRAWREFAMOUNT) AS FREFPRICE,SUM(FSUBAMOUNT) AS FSUBEXPENSE,SUM(FSUBREFAMOUNT) AS FSUBREFEXPENSE,
SUM(FLABOREXPENSE) AS FLABOREXPENSE,SUM(FMANUFACTUREEXPENSE) AS FMANUFACTUREEXPENSE,SUM(FPCSAMOUNT) AS FPCSAMOUNT
FROM {0}
WHERE FLEVEL = {1} 
GROUP BY FPARENTENTRYID
) TT ON (LT.FENTRYID = TT.FPARENTENTRYID AND LT.FERPCLSID = '2' AND LT.FREFPRICESOURCE = '{2}'  AND LT.FQTY > 0 ) 
WHEN MATCHED THEN UPDATE SET LT.FRAWREFAMOUNT = TT.FREFPRICE,LT.FREFPRICE=TT.FREFPRICE/LT.FQTY,LT.FPRICEUNITREFPRICE=TT.FREFPRICE/LT.FPRICEUNITQTY
", subItemTableName, i, "Q");
                // Both merges for level i finish before level i-1 is processed, so each level
                // reads totals already written for the level below.
                DBUtils.Execute(ctx, cursql);
            }

        }


    }
}
