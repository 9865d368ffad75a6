/*
 * Builds SQL insert statements that fill temporary tables for a product cost-restore comparison
 * report, using a current range and a comparison ("Diff") range. The data covered is completed
 * quantities and hours, restored material usage, and per-product cost totals. Each Insert method
 * picks its source tables, appends an optional product-range join, and adds one SqlObject to the
 * caller's list. It runs nothing; execution is left to the caller. Unsplit table names come from
 * ProductResDiffRptPara, and split tables from FilterCondition replace them when EnableSplitTable
 * is set. GetUseTable places the current costing period against the filter's bounds, and
 * GetMaterialIdByProductId gathers every material reachable from a set of products.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品成本还原对比分析
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        public int GetUseTable()
        {
            // Returns 1 when the current costing period is after FilterMAXSAcctgId, 0 when it
            // is before FilterMinSAcctgId, and 2 in every other case.
            // Callers branch on these three codes, so keep their meaning if the checks change.
            Tuple<int, int> curYearPeriod = CommonFunction.GetSystemCurrYearPeriod(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId, "HS");
            // The current period's accounting id is looked up for the "HS" system from the
            // system's current year and period, so the result follows the system clock of costing,
            // not the report's filter period.
            long currSAcctgId = CommonFunction.GetAcctgID(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId, FilterCondition.AcntPolicyId, curYearPeriod.Item1, curYearPeriod.Item2);
            if (currSAcctgId > FilterCondition.FilterMAXSAcctgId)//会计期间晚于最大会计期间（超过动态拆分最小会计年度+最大可拆年数）
            {
                return 1;
            }
            // A period equal to the minimum or the maximum falls through
            // to 2.
            if (currSAcctgId < FilterCondition.FilterMinSAcctgId)//会计期间早于最小会计期间（早于动态拆分最小会计年度）
            {
                return 0;
            }
            return 2;//会计期间位于最大最小期间之间（动态拆分最小会计年度与最大可拆年数之间）
        }

        /// <summary>
        /// 通过产品获取物料ID
        /// </summary>
        /// <param name="AllProductIds">所有物料集</param>
        /// <param name="proDuctIds">产品集</param>
        /// <param name="needRestoreIds">要还原的物料</param>
        private void GetMaterialIdByProductId(Dictionary<long, List<long>> AllProductIds, List<long> proDuctIds, ref Dictionary<long, string> needRestoreIds)
        {
            // A null or empty list ends the recursion, so the walk stops at the first level that
            // turns up no material not already collected.
            if (proDuctIds == null || proDuctIds.Count == 0)
            {
                return;
            }
            // Gathers the children of every product at this level; a product absent from
            // AllProductIds adds nothing and is not an error.
            List<long> listMaterialIds = new List<long>();
            foreach (long proId in proDuctIds)
            {
                if (AllProductIds.ContainsKey(proId))
                    listMaterialIds.AddRange(AllProductIds[proId]);
            }

            // Drops ids already in needRestoreIds and records the rest, so only newly found ids go
            // down another level; this stops a product that leads back to itself from looping
            // forever. For example, with 5 already known and the list [5, 7, 7]: 5 is removed, the
            // first 7 is added, and the second 7 is removed, leaving [7].
            for (var i = 0; i < listMaterialIds.Count; i++)
            {
                if (needRestoreIds.ContainsKey(listMaterialIds[i]))
                {
                    // List.Remove deletes the first equal value, not necessarily index i, but
                    // every copy holds the same id, so stepping i back by one still visits each
                    // remaining element once.
                    listMaterialIds.Remove(listMaterialIds[i]);
                    i--;
                }
                else
                    needRestoreIds.Add(listMaterialIds[i], "");
            }
            // needRestoreIds is shared by reference across every level, so it ends up holding the
            // whole reachable set with empty string values.
            GetMaterialIdByProductId(AllProductIds, listMaterialIds.Distinct().ToList(), ref needRestoreIds);
        }

        /// <summary>
        /// 插入当期/期初的产品完工入库数和完工工时
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strCurrDiffWorkHour"></param>
        /// <param name="strProductRangeTable"></param>
        private void InsertCompleteWorkHourAndQtyToTable(List<SqlObject> sqlobjs, string strCurrDiffWorkHour, string strProductRangeTable)
        {
            //当期单据
            InsertCompleteWorkHourAndQtyToTable(sqlobjs, strCurrDiffWorkHour, strProductRangeTable, CB_TrueFalse.True_True);
            //期初单据
            InsertCompleteWorkHourAndQtyToTable(sqlobjs, strCurrDiffWorkHour, strProductRangeTable, CB_TrueFalse.False_False);
        }

        /// <summary>
        /// isCurPeriod picks the source tables and the period bounds written into the parameters;
        /// its int value also becomes the FISCURPERIOD column of every row inserted.
        /// </summary>
        private void InsertCompleteWorkHourAndQtyToTable(List<SqlObject> sqlobjs, string strCurrDiffWorkHour
            , string strProductRangeTable, CB_TrueFalse isCurPeriod)
        {
            //拆分表名应该只有一份
            string table_S_CB_PROORDERINFO = string.Empty;
            string table_S_CB_CostCalExpense = string.Empty;
            string table_S_CB_CostMatterial = string.Empty;
            //未拆分表名
            if (isCurPeriod == CB_TrueFalse.True_True)
            {
                // True_True reads the current-range tables; any other value reads the comparison
                // tables.
                table_S_CB_PROORDERINFO = ProductResDiffRptPara.S_CB_PROORDERINFO;
                table_S_CB_CostCalExpense = ProductResDiffRptPara.S_CB_CostCalExpense;
                table_S_CB_CostMatterial = ProductResDiffRptPara.S_CB_CostMatterial;
            }
            else
            {
                table_S_CB_PROORDERINFO = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
                table_S_CB_CostCalExpense = ProductResDiffRptPara.Diff_CB_CostCalExpense;
                table_S_CB_CostMatterial = ProductResDiffRptPara.Diff_CB_CostMatterial;
            }
            //已拆分表名
            if (EnableSplitTable)
            {
                if (isCurPeriod == CB_TrueFalse.True_True)
                {
                    // With split tables enabled, these names replace the defaults chosen above,
                    // again by period side.
                    table_S_CB_PROORDERINFO = FilterCondition.SplitInfoTable;
                    table_S_CB_CostCalExpense = FilterCondition.SplitCostCalExpenseTable;
                    table_S_CB_CostMatterial = FilterCondition.SplitCostMaterialTable;
                }
                else
                {
                    table_S_CB_PROORDERINFO = FilterCondition.SplitDiffInfoTable;
                    table_S_CB_CostCalExpense = FilterCondition.SplitDiffCostCalExpenseTable;
                    table_S_CB_CostMatterial = FilterCondition.SplitDiffCostMaterialTable;
                }
            }
            StringBuilder strSql = new StringBuilder();
            // {0} and {1} stay literal until the string.Format call at the end, so all text
            // appended after them must be free of unescaped braces or that final Format will
            // throw.
            strSql.AppendLine(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FCOMPLETEHOUR,FCOMPLETEQTY,FISCURPERIOD) \n");
            strSql.AppendLine(" select TMP.FPRODUCTID,SUM(TMP.FCOMPLETEHOUR) AS FCOMPLETEHOUR,SUM(TMP.FCOMPLETEQTY) AS FCOMPLETEQTY,{1} AS FISCURPERIOD \n");
            strSql.AppendFormat(" FROM ( \n");
            //横向结存表按工单流水去重
            strSql.AppendFormat(" select tmp01.FPRODUCTID,0 AS FCOMPLETEHOUR,SUM(tmp01.FCOMPLETEQTY) AS FCOMPLETEQTY from(");
            // The inner query groups per accounting period and per order-dimension row (order
            // type, number, sequence, bill and entry), and the next level sums those groups per
            // product.
            strSql.AppendFormat(" select product.FACCTGID,productDime.FPRODUCTID,0 AS FCOMPLETEHOUR, \n");
            // For the QTZZ order type, MAX takes one copy of each in-quantity across the joined
            // expense rows instead of adding them. For example, three rows each with a qualified
            // quantity of 10 give 10, where SUM would give 30.
            strSql.AppendFormat(" CASE WHEN productDime.FPROORDERTYPE='{0}' THEN MAX(masResult.FQUALIFIEDINQTY)+MAX(masResult.FDYSINQTY)+MAX(masResult.FWASTEINQTY)  \n", ProOrderType.QTZZ.ToString());
            strSql.AppendFormat(" ELSE SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) END AS FCOMPLETEQTY ");
            strSql.AppendFormat(" FROM {0} product  \n", table_S_CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  \n", table_S_CB_CostCalExpense);
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetCurrFilterString());
            // 注：2019-12-27，根据生产批次核算，修改时间：2020-1-6 
            strSql.AppendFormat(" group by product.FACCTGID,productDime.FPRODUCTID,productDime.FPROORDERTYPE,productDime.FPRODUCTNO,productDime.FBILLSEQ,productDime.FBILLID,productDime.FBILLENTRYID \n");
            //merge小工单类型,FACCTGID,FPRODUCTID
            strSql.AppendFormat("   ) tmp01  group by tmp01.FPRODUCTID ");
            // Second branch: the FCOMPLETEHOUR column is the sum of the three in-quantities from
            // material rows of expense type omssCN, and its quantity column is 0, so each branch
            // fills only one of the two totals.
            strSql.AppendFormat(" UNION ALL \n");
            strSql.AppendFormat(" select productDime.FPRODUCTID,SUM(masResult.FQUALIFIEDINQTY)+SUM(masResult.FDYSINQTY)+SUM(masResult.FWASTEINQTY) AS FCOMPLETEHOUR,0 AS FCOMPLETEQTY \n");
            strSql.AppendFormat(" FROM {0} product  \n", table_S_CB_PROORDERINFO);//FCBPRODUCT
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  \n", table_S_CB_CostMatterial);//FCBCOSTMaterial
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetDiffFilterString());
            // This adds an AND, so the filter string must already open a WHERE clause.
            strSql.AppendFormat(" AND masResult.FEXPTYPE='{0}' \n", (int)EnumExpType.omssCN);
            strSql.AppendFormat(" group by productDime.FPRODUCTID) TMP \n");
            strSql.AppendFormat(" group by TMP.FPRODUCTID \n");
            // The outer level merges the two branches per product and drops products whose hour
            // and quantity totals are both zero.
            strSql.AppendFormat(" having SUM(TMP.FCOMPLETEHOUR)<>0 or SUM(TMP.FCOMPLETEQTY)<>0 ");
            //参数
            List<SqlParam> listPara = new List<SqlParam>();
            //参数
            if (isCurPeriod == CB_TrueFalse.True_True)
            {
                // Accounting ids are encoded as Year*100+Period; for year y, period 3 becomes
                // y*100+3, so ids sort in period order across years. The current side uses the
                // filter's start and end.
                listPara.Add(new SqlParam("@FDIMEID", KDDbType.Int64, FilterCondition.DimeId));
                listPara.Add(new SqlParam("@FSTARTACCTGID", KDDbType.Int64, FilterCondition.Year * 100 + FilterCondition.Period));
                listPara.Add(new SqlParam("@FENDACCTGID", KDDbType.Int64, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod));
                listPara.Add(new SqlParam("@FDIMEID1", KDDbType.Int64, FilterCondition.DimeId));
                listPara.Add(new SqlParam("@FSTARTACCTGID1", KDDbType.Int64, FilterCondition.Year * 100 + FilterCondition.Period));
                listPara.Add(new SqlParam("@FENDACCTGID1", KDDbType.Int64, FilterCondition.EndYear * 100 + FilterCondition.EndPeriod));
            }
            else
            {
                // The comparison side builds the same parameter names from the Diff year and
                // period fields, so the same SQL text serves both sides.
                listPara.Add(new SqlParam("@FDIMEID", KDDbType.Int64, FilterCondition.DimeId));
                listPara.Add(new SqlParam("@FSTARTACCTGID", KDDbType.Int64, FilterCondition.DiffYear * 100 + FilterCondition.DiffPeriod));
                listPara.Add(new SqlParam("@FENDACCTGID", KDDbType.Int64, FilterCondition.DiffEndYear * 100 + FilterCondition.DiffEndPeriod));
                listPara.Add(new SqlParam("@FDIMEID1", KDDbType.Int64, FilterCondition.DimeId));
                listPara.Add(new SqlParam("@FSTARTACCTGID1", KDDbType.Int64, FilterCondition.DiffYear * 100 + FilterCondition.DiffPeriod));
                listPara.Add(new SqlParam("@FENDACCTGID1", KDDbType.Int64, FilterCondition.DiffEndYear * 100 + FilterCondition.DiffEndPeriod));
            }
            // The table-valued @FID parameter is added only when more than one cost center is
            // included; with zero or one, no @FID parameter is sent.
            if (FilterCondition.IncludedCostCenterIds != null && FilterCondition.IncludedCostCenterIds.Length > 1)
                listPara.Add(new SqlParam("@FID", KDDbType.udt_inttable, FilterCondition.IncludedCostCenterIds.Distinct().ToArray()));
            // Fills {0} with the target table and {1} with the numeric value of isCurPeriod.
            sqlobjs.Add(new SqlObject(string.Format(strSql.ToString(), strCurrDiffWorkHour, (int)isCurPeriod), listPara));
        }

        /// <summary>
        /// 插入期初的材料成本入库
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertMaterialUsedToTable(List<SqlObject> sqlobjs, string strMaterialUsed, string strProductRangeTable)
        {
            //拆分表名应该只有一份
            string table_S_CB_PROORDERINFO = ProductResDiffRptPara.S_CB_PROORDERINFO;
            // Current and comparison tables are both used in one statement here, so unlike the
            // completion insert this method is not called once per side.
            string table_S_CB_CostMatterial = ProductResDiffRptPara.S_CB_CostMatterial;
            string table_S_CB_CostMatterialDetail = ProductResDiffRptPara.S_CB_CostMatterialDetail;
            string table_Diff_CB_PROORDERINFO = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            string table_Diff_CB_CostMatterial = ProductResDiffRptPara.Diff_CB_CostMatterial;
            string table_Diff_CB_CostMatterialDetail = ProductResDiffRptPara.Diff_CB_CostMatterialDetail;
            //已拆分表名
            if (EnableSplitTable)
            {
                table_S_CB_PROORDERINFO = FilterCondition.SplitInfoTable;
                table_S_CB_CostMatterial = FilterCondition.SplitCostMaterialTable;
                table_S_CB_CostMatterialDetail = FilterCondition.SplitCostMaterialDetailTable;
                table_Diff_CB_PROORDERINFO = FilterCondition.SplitDiffInfoTable;
                table_Diff_CB_CostMatterial = FilterCondition.SplitDiffCostMaterialTable;
                table_Diff_CB_CostMatterialDetail = FilterCondition.SplitDiffCostMaterialDetailTable;
            }
            string filterShowWayCol = string.Empty;
            string filterShowWayCol2 = string.Empty;
            string filterShowWayCol3 = string.Empty;
            string selectEvenmentType = string.Empty;
            // In bill-item view, the cost item joins the insert columns, the inner selects, the
            // inner grouping and the outer grouping. Otherwise these four fragments stay empty and
            // rows are not split by cost item.
            if ((FilterCondition.ShowWay).Equals(CBCA_RptCostShowType_Restore.FBillItemView))
            {
                filterShowWayCol = ",FCOSTITEMID";
                filterShowWayCol2 = " ,materDetail.FCOSTITEMID";
                // A material row with no matching detail row gets cost item 0 instead of NULL.
                filterShowWayCol3 = " ,isnull(materDetail.FCOSTITEMID,0) as FCOSTITEMID";
                selectEvenmentType = " ,TMP.FCOSTITEMID";
            }
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FMATERIALID,FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY,FEXPTYPE {1}) \n", strMaterialUsed, filterShowWayCol);
            strSql.AppendFormat(" select TMP.FPRODUCTID,TMP.FMATERIALID, \n");
            strSql.AppendFormat(" SUM(TMP.FCURRCOMPLETEQTY) AS FCURRCOMPLETEQTY, \n");
            strSql.AppendFormat(" SUM(TMP.FDIFFCOMPLETEQTY) AS FDIFFCOMPLETEQTY,TMP.FEXPTYPE {0}", selectEvenmentType);
            strSql.AppendFormat(" FROM ( \n");
            // Restored quantity equals the in-quantity times the detail amount's share of the
            // row's total in-amount. For example, a quantity of 100 with a total amount of 500 and
            // a detail amount of 200 gives 100*200/500 = 40. A zero total amount uses a factor of
            // 1, and a row with no detail match yields NULL, which SUM skips.
            strSql.AppendFormat(" select productDime.FPRODUCTID,masResult.FMATERIALID, \n");
            //还原为计划价入库数量
            strSql.AppendFormat(" sum((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end)) AS FCURRCOMPLETEQTY, ");
            strSql.AppendFormat(" 0 AS FDIFFCOMPLETEQTY \n");
            strSql.AppendFormat(" ,masResult.FEXPTYPE {0}", filterShowWayCol3);
            strSql.AppendFormat(" FROM {0} product  ", table_S_CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  ", table_S_CB_CostMatterial);
            strSql.AppendFormat(" LEFT JOIN {0} materDetail on masResult.FENTRYID =materDetail.FEntryId", table_S_CB_CostMatterialDetail);
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetCurrFilterString());
            strSql.AppendFormat(" group by productDime.FPRODUCTID,masResult.FMATERIALID,masResult.FEXPTYPE {0}", filterShowWayCol2);
            // The comparison branch repeats the same restore formula on the Diff tables but writes
            // into FDIFFCOMPLETEQTY, with the current column set to 0.
            strSql.AppendFormat(" UNION ALL \n");
            strSql.AppendFormat(" select productDime.FPRODUCTID,masResult.FMATERIALID, \n");
            strSql.AppendFormat(" 0 AS FCURRCOMPLETEQTY, \n");
            strSql.AppendFormat(" sum((masResult.FQualifiedInQty+masResult.FDysInQty+masResult.FWasteInQty)*(case when masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount=0 then 1 else (materDetail.FQualifiedInAmount+materDetail.FDysInAmount+materDetail.FWasteInAmount)/(masResult.FQualifiedInAmount+masResult.FDysInAmount+masResult.FWasteInAmount) end)) AS FDIFFCOMPLETEQTY, ");
            strSql.AppendFormat(" masResult.FEXPTYPE {0}", filterShowWayCol3);
            strSql.AppendFormat(" FROM {0} product  ", table_Diff_CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  ", table_Diff_CB_CostMatterial);
            strSql.AppendFormat(" LEFT JOIN {0} materDetail on masResult.FENTRYID =materDetail.FEntryId", table_Diff_CB_CostMatterialDetail);
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetDiffFilterString());
            strSql.AppendFormat(" group by productDime.FPRODUCTID,masResult.FMATERIALID,masResult.FEXPTYPE {0}", filterShowWayCol2);
            strSql.AppendFormat(" ) TMP ");
            // Merges the current and comparison rows into one row per product, material and
            // expense type (plus cost item in bill-item view), and drops rows where both sums are
            // zero.
            strSql.AppendFormat(" group by TMP.FPRODUCTID,TMP.FMATERIALID,TMP.FEXPTYPE {0}", selectEvenmentType);
            strSql.AppendFormat(" having SUM(TMP.FCURRCOMPLETEQTY)<>0 or SUM(TMP.FDIFFCOMPLETEQTY)<>0 ");
            // Parameters come from GetSqlParams, not from the hand-built list used by the
            // completion insert.
            List<SqlParam> listPara = GetSqlParams();
            sqlobjs.Add(new SqlObject(strSql.ToString(), listPara));
        }

        /// <summary>
        /// 插入期初月末计划价最小记录
        /// </summary>
        /// <param name="sqlobjs"></param>
        private void InsertSumProductToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable)
        {
            //拆分表名应该只有一份
            string table_S_CB_PROORDERINFO = ProductResDiffRptPara.S_CB_PROORDERINFO;
            string table_S_CB_CostCalExpense = ProductResDiffRptPara.S_CB_CostCalExpense;
            string table_Diff_CB_PROORDERINFO = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            string table_Diff_CB_CostCalExpense = ProductResDiffRptPara.Diff_CB_CostCalExpense;
            //已拆分表名
            if (EnableSplitTable)
            {
                table_S_CB_PROORDERINFO = FilterCondition.SplitInfoTable;
                table_S_CB_CostCalExpense = FilterCondition.SplitCostCalExpenseTable;
                table_Diff_CB_PROORDERINFO = FilterCondition.SplitDiffInfoTable;
                table_Diff_CB_CostCalExpense = FilterCondition.SplitDiffCostCalExpenseTable;
            }
            StringBuilder strSql = new StringBuilder();
            // The insert header comes from GetInsertSql, and the select below must list its
            // columns in the same order. Because it passes through AppendFormat with no arguments,
            // that text must hold no braces.
            strSql.AppendFormat(GetInsertSql(strTempTable));
            strSql.AppendFormat(" SELECT FPRODUCTID,baseunit.FBaseUnitId,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, \n");
            strSql.AppendFormat(" 0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, \n");
            strSql.AppendFormat(" 0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
            strSql.AppendFormat(" 0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(FCURRCOSTAMOUNT)-SUM(FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, \n");
            // Quantity and price digits both take the currency's price digits, amount digits are
            // fixed at 10, and every row is marked LineInsert with expense type '0'.
            strSql.AppendFormat(" CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,'0' AS FEXPTYPE,{0} AS FLINEDATATYPE \n", (int)FA_ReportLineDataType.LineInsert);
            // FIDENTITYID numbers the result rows by product id.
            strSql.AppendFormat(" ,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE \n");
            strSql.AppendFormat(" FROM ( \n");
            strSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID, \n");
            strSql.AppendFormat(" SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, \n");
            strSql.AppendFormat(" 0 AS FDIFFCOSTAMOUNT \n");
            strSql.AppendFormat(" FROM {0} product  \n", table_S_CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  \n", table_S_CB_CostCalExpense);
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetCurrFilterString());
            strSql.AppendFormat(" GROUP BY productDime.FPRODUCTID \n");
            strSql.AppendFormat(" UNION ALL \n");
            strSql.AppendFormat(" select productDime.FPRODUCTID AS FPRODUCTID, \n");
            strSql.AppendFormat(" 0 AS FCURRCOSTAMOUNT, \n");
            strSql.AppendFormat(" SUM(masResult.FQUALIFIEDINAMOUNT)+SUM(masResult.FDYSINAMOUNT)+SUM(masResult.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT \n");
            strSql.AppendFormat(" FROM {0} product  ", table_Diff_CB_PROORDERINFO);
            strSql.AppendFormat(" INNER JOIN {0} masResult ON product.FID = masResult.FID  ", table_Diff_CB_CostCalExpense);
            strSql.AppendFormat(" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  \n");
            strSql.AppendFormat(" INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  \n");
            if (IsProductFilter)
                strSql.AppendFormat(" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  \n", strProductRangeTable);
            strSql.AppendFormat(" {0} ", GetDiffFilterString());
            strSql.AppendFormat(" GROUP BY productDime.FPRODUCTID) TMP \n");
            // Only products that have a row in T_BD_MATERIALBASE produce output; the base unit
            // also becomes a grouping key.
            strSql.AppendFormat(" INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID \n");
            // The currency id is written into the SQL as a literal; if no currency row matches it,
            // the inner join drops every row.
            strSql.AppendFormat(" INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} \n", FilterCondition.CurrencyId);
            // Removes branch rows where both amounts are zero before grouping. A product's current
            // row survives even when its comparison row is dropped.
            strSql.AppendFormat(" where TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0 \n");
            // Grouping merges each product's current and comparison rows, and FTOTALDIFFAMOUNT is
            // the current total minus the comparison total. For example, 1200 and 1000 give 200.
            strSql.AppendFormat(" GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId \n");
            strSql.AppendFormat(" ,CURR.FPRICEDIGITS ");

            sqlobjs.Add(new SqlObject(strSql.ToString(), this.GetSqlParams()));
        }
    }
}
