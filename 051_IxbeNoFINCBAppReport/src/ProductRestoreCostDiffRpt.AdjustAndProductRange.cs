/*
 * Builds the rows of a product cost restore comparison in a temporary table by reconciling sums,
 * pruning or merging detail lines, and collecting the set of products that the report covers.
 * AdjustCostExpenseBySubMat and AdjustCostByExpense each compare a set of breakdown lines with the
 * Basic lines they should add up to, and push any difference onto one Basic row.
 * DeleteNotIsShowDetailMaterial removes expense-type-1 detail lines, and in some display modes
 * first rolls them up into one line per product and expense item. GetProductRangeByRecursive fills
 * a product range table, but only when both product number bounds are given, by delegating to
 * GetProductRangeByMemory. Every statement is built as text and run through DBUtils or FINDBUtils
 * against the same temp table name the caller passes in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Enums;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.CB.Common.Core;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.App.Core;
namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品成本还原对比分析
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        /// <summary>
        /// 根据子项物料调整成本费用
        /// </summary>
        /// <param name="strTempTable"></param>
        private void AdjustCostExpenseBySubMat(string strTempTable)
        {
            // Collects one UPDATE per mismatched group, and runs them all in one batch at the end
            // of the method.
            var dtrAcctInitBo = new List<SqlObject>();
            var sbsql = new StringBuilder();
            sbsql.Clear();
            //产品报工批次相同物料的子项之和等于父项物料
            sbsql.AppendFormat(" Select T.FPRODUCTID,T.FCOSTITEMID,T.FMATERIALID,(T.FCURRCOSTAMOUNT-S.FCURRCOSTAMOUNT) As ToCurrAdj, \n ");
            sbsql.AppendFormat(" (T.FDIFFCOSTAMOUNT-S.FDIFFCOSTAMOUNT) As ToDiffAdj \n ");
            // T totals the MatItem lines per product, cost item and material. S totals the Basic
            // lines that carry a material (FMATERIALID<>0) under the same key.
            sbsql.AppendFormat(" FROM ( \n", strTempTable);
            sbsql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,SS.FMATERIALID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
            sbsql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
            sbsql.AppendFormat(" FROM {0} SS \n ", strTempTable);
            sbsql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} \n ", (int)DataTypeOption.MatItem);
            sbsql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID,SS.FMATERIALID \n ");
            sbsql.AppendFormat(" ) T \n ");
            sbsql.AppendFormat(" INNER JOIN ( \n");
            sbsql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,SS.FMATERIALID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
            sbsql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
            sbsql.AppendFormat(" FROM {0} SS \n ", strTempTable);
            sbsql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} AND SS.FMATERIALID<>0 \n ", (int)DataTypeOption.Basic);
            sbsql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID,SS.FMATERIALID \n ");
            sbsql.AppendFormat(" ) S ON S.FPRODUCTID=T.FPRODUCTID AND S.FCOSTITEMID=T.FCOSTITEMID AND S.FMATERIALID=T.FMATERIALID \n ");
            // Because of the inner join and this filter, only keys present on both sides whose
            // totals differ produce a row. For example, with a MatItem total of 100 and a Basic
            // total of 97, ToCurrAdj is 3.
            sbsql.AppendFormat(" WHERE (T.FCURRCOSTAMOUNT<>S.FCURRCOSTAMOUNT OR T.FDIFFCOSTAMOUNT<>S.FDIFFCOSTAMOUNT) \n ");

            // The whole result is read into a list before any update is built. The ids go through
            // ToString and int.Parse, and the adjustments are cast straight to decimal.
            var defSM0List = DBUtils.ExecuteEnumerable(this.Context, sbsql.ToString(), CommandType.Text, new SqlParam[] { }).Select(m => new
            {
                Prod = int.Parse(m["FPRODUCTID"].ToString()),
                CostItem = int.Parse(m["FCOSTITEMID"].ToString()),
                Mat = int.Parse(m["FMATERIALID"].ToString()),
                ToCurrAdj = (decimal)m["ToCurrAdj"],
                ToDiffAdj = (decimal)m["ToDiffAdj"]
            }).ToList();
            sbsql.Clear();
            // Each mismatched key adds exactly one UPDATE, so the whole difference for that key
            // lands on a single Basic row.
            foreach (var subMatAdjust in defSM0List)
            {
                sbsql.Clear();
                sbsql.AppendFormat(" UPDATE {0} SET FCURRCOSTAMOUNT=(FCURRCOSTAMOUNT + @ToCurrAdj) \n ", strTempTable);
                // The price expression adds the adjustment to the amount again, because the SET
                // clause computes it from the row's amount as it stood before this UPDATE. For
                // example, with an amount of 60 and 10 used hours, an adjustment of 3 gives 63 and
                // a price of 6.3, rounded to FPRICEDIGITS. Zero hours yields 0 instead of
                // dividing.
                sbsql.AppendFormat(" ,FCURRPRICE=CASE WHEN FCURRUSEDHOUR = 0 THEN 0 ELSE ROUND((FCURRCOSTAMOUNT + @ToCurrAdj1)/FCURRUSEDHOUR, FPRICEDIGITS) END \n ");
                sbsql.AppendFormat(" ,FDIFFCOSTAMOUNT=(FDIFFCOSTAMOUNT + @ToDiffAdj) \n ");
                sbsql.AppendFormat(" ,FDIFFPRICE=CASE WHEN FDIFFUSEDHOUR = 0 THEN 0 ELSE ROUND((FDIFFCOSTAMOUNT + @ToDiffAdj1)/FDIFFUSEDHOUR, FPRICEDIGITS) END \n ");
                sbsql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FCOSTITEMID = @FCOSTITEMID AND FMATERIALID=@FMATERIALID AND FLINEDATATYPE = {0} AND FIDENTITYID =( \n ", (int)DataTypeOption.Basic);
                // The target is the Basic row with the largest current cost amount for this key.
                // If several rows tie, the row chosen is whichever the database returns first.
                sbsql.AppendFormat(" Select top 1 FIDENTITYID \n ");
                sbsql.AppendFormat(" From {0} ", strTempTable);
                sbsql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID1 AND FCOSTITEMID = @FCOSTITEMID1 AND FMATERIALID=@FMATERIALID1 AND FLINEDATATYPE = {0} \n ", (int)DataTypeOption.Basic);
                sbsql.AppendFormat(" ORDER BY FCURRCOSTAMOUNT DESC ");
                sbsql.AppendFormat(")");
                // Each value appears twice in the text, so it is bound under two names (the second
                // with the suffix 1). This gives every placeholder its own SqlParam.
                dtrAcctInitBo.Add((new SqlObject(sbsql.ToString(), new List<SqlParam> {
                                new SqlParam("@ToCurrAdj",KDDbType.Decimal,subMatAdjust.ToCurrAdj),
                                new SqlParam("@ToCurrAdj1",KDDbType.Decimal,subMatAdjust.ToCurrAdj),
                                new SqlParam("@ToDiffAdj",KDDbType.Decimal,subMatAdjust.ToDiffAdj),
                                new SqlParam("@ToDiffAdj1",KDDbType.Decimal,subMatAdjust.ToDiffAdj),
                                new SqlParam("@FPRODUCTID", KDDbType.Int64, subMatAdjust.Prod),
                    									new SqlParam("@FCOSTITEMID", KDDbType.Int64, subMatAdjust.CostItem),
                                           new SqlParam("@FMATERIALID",KDDbType.Int64,subMatAdjust.Mat),
                   									new SqlParam("@FPRODUCTID1", KDDbType.Int64, subMatAdjust.Prod),
                    									new SqlParam("@FCOSTITEMID1", KDDbType.Int64, subMatAdjust.CostItem),
                                           new SqlParam("@FMATERIALID1",KDDbType.Int64,subMatAdjust.Mat)
                })));
            }
            // When nothing differs, the list is empty and the batch has no statements.
            FINDBUtils.ExecuteBatchWithTime(this.Context, dtrAcctInitBo);
            dtrAcctInitBo.Clear();
        }

        /// <summary>
        /// 根据成分费用调整核算项目成本
        /// </summary>
        private void AdjustCostByExpense(string strTempTable)
        {
            // The expense reconciliation applies only to the ByHsItem display way. Every other way
            // leaves the temp table as it is.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.ByHsItem)
            {
                return;
            }
            var dtrAcctInitBo = new List<SqlObject>();
            var sbsql = new StringBuilder();
            sbsql.Clear();
            // The reconciliation here is keyed by product and cost item only, because the target
            // lines carry no material.
            sbsql.AppendFormat(" Select T.FPRODUCTID,T.FCOSTITEMID,(T.FCURRCOSTAMOUNT-S.FCURRCOSTAMOUNT)As ToCurrAdj, \n ");
            sbsql.AppendFormat(" (T.FDIFFCOSTAMOUNT-S.FDIFFCOSTAMOUNT) As ToDiffAdj \n ");
            sbsql.AppendFormat(" FROM ( \n", strTempTable);
            sbsql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
            sbsql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
            sbsql.AppendFormat(" FROM {0} SS \n ", strTempTable);
            // T sums the ExpTypeItem lines. S (below) sums the Basic lines with FMATERIALID 0 and
            // FEXPTYPE 2.
            sbsql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0}  \n ", (int)DataTypeOption.ExpTypeItem);
            sbsql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID) T \n ");
            sbsql.AppendFormat(" INNER JOIN ( \n");
            sbsql.AppendFormat(" Select SS.FPRODUCTID,SS.FCOSTITEMID,Sum(SS.FCURRCOSTAMOUNT)As FCURRCOSTAMOUNT, \n ");
            sbsql.AppendFormat(" Sum(SS.FDIFFCOSTAMOUNT)As FDIFFCOSTAMOUNT \n");
            sbsql.AppendFormat(" FROM {0} SS \n ", strTempTable);
            sbsql.AppendFormat(" WHERE SS.FLINEDATATYPE = {0} AND SS.FMATERIALID=0 AND SS.FEXPTYPE=2 \n ", (int)DataTypeOption.Basic);
            sbsql.AppendFormat(" Group by SS.FPRODUCTID,SS.FCOSTITEMID \n ");
            sbsql.AppendFormat(" ) S ON S.FPRODUCTID=T.FPRODUCTID AND S.FCOSTITEMID=T.FCOSTITEMID  \n ");
            sbsql.AppendFormat(" WHERE (T.FCURRCOSTAMOUNT<>S.FCURRCOSTAMOUNT OR T.FDIFFCOSTAMOUNT<>S.FDIFFCOSTAMOUNT) \n ");
            // The results are read into a list first, the same as in AdjustCostExpenseBySubMat,
            // before one UPDATE is built per differing key.
            var defSM0List = DBUtils.ExecuteEnumerable(this.Context, sbsql.ToString(), CommandType.Text, new SqlParam[] { }).Select(m => new
            {
                Prod = int.Parse(m["FPRODUCTID"].ToString()),
                CostItem = int.Parse(m["FCOSTITEMID"].ToString()),
                ToCurrAdj = (decimal)m["ToCurrAdj"],
                ToDiffAdj = (decimal)m["ToDiffAdj"]
            }).ToList();
            sbsql.Clear();
            foreach (var expenseAdjust in defSM0List)
            {
                sbsql.Clear();
                sbsql.AppendFormat(" UPDATE {0} SET FCURRCOSTAMOUNT=(FCURRCOSTAMOUNT + @ToCurrAdj) \n ", strTempTable);
                sbsql.AppendFormat(" ,FCURRPRICE=CASE WHEN FCURRUSEDHOUR = 0 THEN 0 ELSE ROUND((FCURRCOSTAMOUNT + @ToCurrAdj1)/FCURRUSEDHOUR, FPRICEDIGITS) END \n ");
                sbsql.AppendFormat(" ,FDIFFCOSTAMOUNT=(FDIFFCOSTAMOUNT + @ToDiffAdj) \n ", strTempTable);
                sbsql.AppendFormat(" ,FDIFFPRICE=CASE WHEN FDIFFUSEDHOUR = 0 THEN 0 ELSE ROUND((FDIFFCOSTAMOUNT + @ToDiffAdj1)/FDIFFUSEDHOUR, FPRICEDIGITS) END \n ");
                // The WHERE clause repeats the material-0 and type-2 conditions, so the row picked
                // by the subquery is changed only if it is one of the Basic lines that S summed.
                sbsql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID AND FCOSTITEMID = @FCOSTITEMID AND FMATERIALID=0 AND FEXPTYPE=2 AND FLINEDATATYPE = {0} AND FIDENTITYID =( \n ", (int)DataTypeOption.Basic);
                sbsql.AppendFormat(" Select top 1 FIDENTITYID \n ");
                sbsql.AppendFormat(" From {0} ", strTempTable);
                sbsql.AppendFormat(" WHERE FPRODUCTID = @FPRODUCTID1 \n ");
                sbsql.AppendFormat(" AND FCOSTITEMID = @FCOSTITEMID1  \n ");
                sbsql.AppendFormat(" AND FMATERIALID=0 \n ");
                sbsql.AppendFormat(" AND FEXPTYPE=2 \n ");
                sbsql.AppendFormat(" AND FLINEDATATYPE = {0} \n ", (int)DataTypeOption.Basic);
                // Of those lines, the one with the largest current cost amount absorbs the whole
                // difference.
                sbsql.AppendFormat(" ORDER BY FCURRCOSTAMOUNT DESC ");
                sbsql.AppendFormat(")");
                dtrAcctInitBo.Add((new SqlObject(sbsql.ToString(), new List<SqlParam> {
                                new SqlParam("@ToCurrAdj",KDDbType.Decimal,expenseAdjust.ToCurrAdj),
                                new SqlParam("@ToCurrAdj1",KDDbType.Decimal,expenseAdjust.ToCurrAdj),
                                new SqlParam("@ToDiffAdj",KDDbType.Decimal,expenseAdjust.ToDiffAdj),
                                new SqlParam("@ToDiffAdj1",KDDbType.Decimal,expenseAdjust.ToDiffAdj),
                                new SqlParam("@FPRODUCTID", KDDbType.Int64, expenseAdjust.Prod),
                    									new SqlParam("@FCOSTITEMID", KDDbType.Int64, expenseAdjust.CostItem),
				                    new SqlParam("@FPRODUCTID1", KDDbType.Int64, expenseAdjust.Prod),
                    									new SqlParam("@FCOSTITEMID1", KDDbType.Int64, expenseAdjust.CostItem)
                })));
            }
            // Runs every queued update in one batch. Nothing runs when the display way is not
            // ByHsItem.
            FINDBUtils.ExecuteBatchWithTime(this.Context, dtrAcctInitBo);
        }

        /// <summary>
        /// 删除或汇总不显示的费用明细物料的数据
        /// </summary>
        /// <param name="strTempTable"></param>
        private void DeleteNotIsShowDetailMaterial(string strTempTable)
        {
            var dtrAcctInitBo = new List<SqlObject>();
            var sbsql = new StringBuilder();
            sbsql.Clear();
            // When expense detail is shown, or when showing by ProItem, only the MatItem lines of
            // expense type 1 are removed. The Basic lines of type 1 are kept so they can be rolled
            // up below.
            if (FilterCondition.IsShowDetailByExpense || FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.ByProItem)
            {
                sbsql.AppendFormat(" DELETE FROM {0} WHERE FEXPTYPE = 1 AND FLINEDATATYPE in ({1}) ", strTempTable, (int)DataTypeOption.MatItem);
            }
            else
            {
                // Otherwise the type-1 lines of both MatItem and Basic data types are deleted
                // outright, and no roll-up follows.
                sbsql.AppendFormat(" DELETE FROM {0} WHERE FEXPTYPE = 1 AND FLINEDATATYPE in ({1}, {2}) ", strTempTable, (int)DataTypeOption.MatItem, (int)DataTypeOption.Basic);
            }
            // Statements are queued in this order and run together at the end, so the delete
            // always comes before the roll-up insert and the cleanup delete.
            dtrAcctInitBo.Add((new SqlObject(sbsql.ToString(), new List<SqlParam> { })));

            //按产品、费用项目汇总数据
            if (FilterCondition.IsShowDetailByExpense || FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.ByProItem)
            {
                sbsql.Clear();
                sbsql.AppendFormat(" INSERT /*+append*/ INTO {0} (FPRODUCTID,FBASICUNITID,FCOSTITEMID,FCOSTITEMID_FNUMBER,FMATERIALID,FEXPTYPE,FEXPENSEITEMID,FLINEDATATYPE, \n", strTempTable);
                sbsql.AppendFormat(" FCURRUSEDHOUR,FCURRPRICE,FCURRCOSTAMOUNT, \n");
                sbsql.AppendFormat(" FCURRCOMPLETEQTY,FDIFFCOMPLETEQTY, \n");
                sbsql.AppendFormat(" FCURRAMOUNT,FDIFFAMOUNT, \n");
                sbsql.AppendFormat(" FDIFFUSEDHOUR,FDIFFPRICE,FDIFFCOSTAMOUNT, \n");
                sbsql.AppendFormat(" FQUANTITYDIFF,FPRICEDIFF,FTOTALDIFFAMOUNT, \n");
                sbsql.AppendFormat(" FQTYDIGITS,FPRICEDIGITS,FAMOUNTDIGITS,FMergeType,FIDENTITYID) \n");
                // Each merged line gets material 0, so the per-material Basic lines of type 1
                // collapse into one line per product, unit, cost item and expense item.
                sbsql.AppendFormat(" SELECT S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,0 As FMATERIALID,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE, \n");
                sbsql.AppendFormat(" SUM(S.FCURRUSEDHOUR) AS FCURRUSEDHOUR, \n");
                // The price is recomputed from the summed amount over the summed hours, not
                // averaged. For example, 50 + 70 over 4 + 6 hours gives 12, and zero total hours
                // gives 0.
                sbsql.AppendFormat(" CASE WHEN SUM(S.FCURRUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FCURRCOSTAMOUNT)/SUM(S.FCURRUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FCURRPRICE, \n");
                sbsql.AppendFormat(" SUM(S.FCURRCOSTAMOUNT) As FCURRCOSTAMOUNT, \n");
                sbsql.AppendFormat(" SUM(S.FCURRCOMPLETEQTY) As FCURRCOMPLETEQTY, \n");
                sbsql.AppendFormat(" SUM(S.FDIFFCOMPLETEQTY) As FDIFFCOMPLETEQTY, \n");
                sbsql.AppendFormat(" SUM(S.FCURRAMOUNT)  AS FCURRAMOUNT, \n");
                sbsql.AppendFormat(" SUM(S.FDIFFAMOUNT)  AS FDIFFAMOUNT, \n");
                sbsql.AppendFormat(" SUM(S.FDIFFUSEDHOUR) AS FDIFFUSEDHOUR, \n");
                sbsql.AppendFormat(" CASE WHEN SUM(S.FDIFFUSEDHOUR) = 0 THEN 0 ELSE ROUND(SUM(S.FDIFFCOSTAMOUNT)/SUM(S.FDIFFUSEDHOUR), MAX(S.FPRICEDIGITS)) END AS FDIFFPRICE, \n");
                sbsql.AppendFormat(" SUM(S.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, \n");
                // The quantity, price and total difference columns start at 0 on merged lines.
                sbsql.AppendFormat(" 0 AS FQUANTITYDIFF, \n");
                sbsql.AppendFormat(" 0 AS FPRICEDIFF, \n");
                sbsql.AppendFormat(" 0 AS FTOTALDIFFAMOUNT, \n");
                sbsql.AppendFormat(" MAX(S.FQTYDIGITS)As FQTYDIGITS,MAX(S.FPRICEDIGITS)As FPRICEDIGITS,Max(S.FAMOUNTDIGITS)As FAMOUNTDIGITS, \n");
                // FMergeType 4 tags the new rows so that the following delete can tell them apart
                // from the detail rows they replace.
                sbsql.AppendFormat(" 4 As FMergeType, ");
                // The merged rows get fresh identities numbered from 1 in product order.
                sbsql.AppendFormat(" (ROW_NUMBER() OVER(ORDER BY S.FPRODUCTID)) AS FIDENTITYID \n");
                sbsql.AppendFormat(" FROM {0} S \n", strTempTable);
                sbsql.AppendFormat(" where S.FLINEDATATYPE in ({0}) AND FEXPTYPE = 1 \n", (int)DataTypeOption.Basic);
                sbsql.AppendFormat(" Group by S.FPRODUCTID,S.FBASICUNITID,S.FCOSTITEMID,S.FCOSTITEMID_FNUMBER,S.FEXPTYPE,S.FEXPENSEITEMID,S.FLINEDATATYPE \n");
                dtrAcctInitBo.Add((new SqlObject(sbsql.ToString(), new List<SqlParam> { })));

                sbsql.Clear();
                // This delete removes the source detail rows only after the insert has read them.
                // Running it first would leave nothing to merge.
                sbsql.AppendFormat(" DELETE FROM {0} WHERE FMergeType <> 4 AND FEXPTYPE = 1 AND FLINEDATATYPE in ({1}) ", strTempTable,
                    (int)DataTypeOption.Basic);
                dtrAcctInitBo.Add((new SqlObject(sbsql.ToString(), new List<SqlParam> { })));
            }
            // In the else branch, the batch holds only the single delete.
            FINDBUtils.ExecuteBatchWithTime(this.Context, dtrAcctInitBo);
        }

        private void GetProductRangeByRecursive(string strProductRangeTable)
        {
            // A product range is built only when both the start and end product numbers are
            // filled. Otherwise the range table is left as it is.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.EndProductNumber) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                return;
            }
            GetProductRangeByMemory(strProductRangeTable);
        }

        private void GetProductRangeByMemory(string strProductRangeTable)
        {
            // The GetUseTable value selects the sources: 0 uses the live tables, 1 the _H tables,
            // and 2 the views. Any other value leaves both names empty unless split tables
            // override them below.
            int iUseTable = this.GetUseTable();
            string strProductTable = string.Empty;
            string strCostMatTable = string.Empty;
            if (iUseTable == 0)
            {
                strProductTable = "T_CB_PROORDERINFO";
                strCostMatTable = "T_CB_COSTMATTERIAL";
            }
            else if (iUseTable == 1)
            {
                strProductTable = "T_CB_PROORDERINFO_H";
                strCostMatTable = "T_CB_COSTMATTERIAL_H";
            }
            else if (iUseTable == 2)
            {
                strProductTable = "V_CB_PROORDERINFO";
                strCostMatTable = "V_CB_CostMatterial";
            }
            // Periods are encoded as year*100+period, so year 2023 period 5 becomes 202305. This
            // lets two periods compare as plain integers.
            int startPeriod = this.FilterCondition.Year * 100 + this.FilterCondition.Period;
            int diffStartPeriod = this.FilterCondition.DiffYear * 100 + this.FilterCondition.DiffPeriod;
            int endPeriod = this.FilterCondition.EndYear * 100 + this.FilterCondition.EndPeriod;
            int diffEndPeriod = this.FilterCondition.DiffEndYear * 100 + this.FilterCondition.DiffEndPeriod;
            if (EnableSplitTable)
            {
                // The search covers the widest span of the two ranges, from the earlier start to
                // the later end. Year and period are picked by the same comparison, so they stay a
                // matching pair.
                int searchYear = startPeriod < diffStartPeriod ? FilterCondition.Year : FilterCondition.DiffYear;
                int searchPeriod = startPeriod < diffStartPeriod ? FilterCondition.Period : FilterCondition.DiffPeriod;
                int searchEndYear = endPeriod > diffEndPeriod ? FilterCondition.EndYear : FilterCondition.DiffEndYear;
                int searchEndPeriod = endPeriod > diffEndPeriod ? FilterCondition.EndPeriod : FilterCondition.DiffEndPeriod;
                // With split tables on, the resolved table names replace the choice made by
                // GetUseTable.
                strProductTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_PROORDERINFO", this.AcctgSystemId, this.AcctgOrgId,
                         this.AcctPolicyId, searchYear, searchPeriod, searchEndYear, searchEndPeriod, careTable: true);
                strCostMatTable = CostTableUtil.GetOnlyTargetTable(this.Context, "T_CB_COSTMATTERIAL", this.AcctgSystemId, this.AcctgOrgId,
                         this.AcctPolicyId, searchYear, searchPeriod, searchEndYear, searchEndPeriod, careTable: true);
            }
            var productRangeSql = new StringBuilder();
            // Lists each product's cost material together with the product's material number,
            // limited to ended-init orders in the chosen dimension and period span.
            productRangeSql.AppendFormat(" select distinct productDime.FPRODUCTID as FPRODUCTID,COSTM.FMATERIALID,mat.FNUMBER ");
            productRangeSql.AppendFormat(" from   {0} product ", strProductTable);
            productRangeSql.AppendFormat("       inner join T_CB_PROORDERDIME productDime on product.FPRODUCTDIMEID = productDime.FPRODUCTDIMEID ");
            productRangeSql.AppendFormat("       inner join T_HS_OUTACCTG acctg on product.FACCTGID = acctg.FID ");
            productRangeSql.AppendFormat("       inner join {0} COSTM on product.FID = COSTM.FID ", strCostMatTable);
            productRangeSql.AppendFormat("       inner join T_BD_MATERIAL mat on mat.FMATERIALID = productDime.FPRODUCTID ");
            productRangeSql.AppendFormat(" where product.FENDINITKEY = '1' ");
            productRangeSql.AppendFormat("       and acctg.FDIMENSIONID = @FDIMENSIONID ");
            productRangeSql.AppendFormat("       and acctg.FYEAR*100+acctg.FPERIOD >= @FSTARTACCTGID ");
            productRangeSql.AppendFormat("       and acctg.FYEAR*100+acctg.FPERIOD <= @FENDACCTGID ");
            productRangeSql.AppendFormat("       and COSTM.FMATERIALID > 0 ");
            // With removeBackOrder set, rows whose cost material is the product itself are left
            // out.
            if (FilterCondition.removeBackOrder)
            {
                productRangeSql.AppendFormat("       and productDime.FPRODUCTID <> COSTM.FMATERIALID ");
            }
            // When a back-order temp table name is set, product dimension ids listed in its
            // FMATERIALID column are excluded.
            if (!StringUtils.IsEmpty(this.backOrderInfoTempTable))
            {
                productRangeSql.AppendFormat("  and  productDime.FProductDimeId not in (select FMATERIALID from {0}   ) ", this.backOrderInfoTempTable);
            }

            var sqlList = new List<SqlParam>();
            sqlList.Add(new SqlParam("@FDIMENSIONID", KDDbType.Int64, FilterCondition.DimeId));
            // The start bound is the smaller of the two encoded start periods, and the end bound
            // is the larger of the two end periods.
            sqlList.Add(new SqlParam("@FSTARTACCTGID", KDDbType.Int64, startPeriod < diffStartPeriod ? startPeriod : diffStartPeriod));
            sqlList.Add(new SqlParam("@FENDACCTGID", KDDbType.Int64, endPeriod > diffEndPeriod ? endPeriod : diffEndPeriod));
            var listProduct = new Dictionary<long, string>();
            var productGroups = new Dictionary<long, List<long>>();
            using (var rd = DBUtils.ExecuteReader(this.Context, productRangeSql.ToString(), sqlList))
            {
                while (rd.Read())
                {
                    var fNumber = Convert.ToString(rd["FNUMBER"]);
                    var FPRODUCTID = Convert.ToInt64(rd["FPRODUCTID"]);
                    var FMATERIALID = Convert.ToInt64(rd["FMATERIALID"]);
                    // The number filter runs in memory with string.CompareTo, and both bounds are
                    // inclusive.
                    if (fNumber.CompareTo(FilterCondition.StartProductNumber) >= 0 && fNumber.CompareTo(FilterCondition.EndProductNumber) <= 0)
                    {
                        listProduct.AddWithoutExists(FPRODUCTID, fNumber);
                    }
                    // Material groups are recorded for every product read, including those outside
                    // the number range.
                    if (productGroups.ContainsKey(FPRODUCTID))
                    {
                        productGroups[FPRODUCTID].Add(FMATERIALID);
                    }
                    else
                    {
                        productGroups.Add(FPRODUCTID, new List<long> { FMATERIALID });
                    }
                }
            }
            // Starts the range from the in-range product ids. It is passed by ref, so
            // GetMaterialIdByProductId can change it, and its keys after that call are what gets
            // written.
            var dictProdRange = listProduct.ToDictionary(i => i.Key, k => k.Key.ToString());
            GetMaterialIdByProductId(productGroups, listProduct.Keys.ToList(), ref dictProdRange);

            // A one-column DataTable named after the range table carries the product ids for the
            // bulk insert.
            DataTable dtnull = new DataTable(strProductRangeTable);
            dtnull.Columns.Add(new DataColumn("FPRODUCTID", typeof(long)));
            foreach (var rangeProductId in dictProdRange.Keys)
            {
                DataRow drnew = dtnull.NewRow();
                drnew["FPRODUCTID"] = rangeProductId; //批量插入数据
                dtnull.Rows.Add(drnew);
            }
            DBUtils.BulkInserts(this.Context, dtnull);

            //差异量为0时没有数据,将差异期间对应的数据插进去
            productRangeSql.Clear();
            // Adds in-range products whose cost material row holds material 0, which the first
            // query filtered out with FMATERIALID > 0. Here the number range is compared in SQL
            // through parameters.
            productRangeSql.AppendFormat(" insert into {0}", strProductRangeTable);
            productRangeSql.AppendFormat(" select distinct productDime.FPRODUCTID as FPRODUCTID");
            productRangeSql.AppendFormat(" from {0} product ", strProductTable);
            productRangeSql.AppendFormat(" inner join T_CB_PROORDERDIME productDime on product.FPRODUCTDIMEID = productDime.FPRODUCTDIMEID ");
            productRangeSql.AppendFormat(" inner join T_HS_OUTACCTG acctg on product.FACCTGID = acctg.FID ");
            productRangeSql.AppendFormat(" inner join T_BD_MATERIAL mat on mat.FMATERIALID = productDime.FPRODUCTID ");
            // Because the WHERE clause requires COSTM.FMATERIALID = 0, orders that have no
            // matching cost material row drop out despite the left join.
            productRangeSql.AppendFormat(" left join {0} COSTM on product.FID = COSTM.FID ", strCostMatTable);
            // The self left join, together with the null check below, skips products already
            // bulk-inserted, so no id is written twice.
            productRangeSql.AppendFormat(" left join {0} t2 on t2.FPRODUCTID=productDime.FPRODUCTID", strProductRangeTable);
            productRangeSql.AppendFormat(" where product.FENDINITKEY = '1' ");
            productRangeSql.AppendFormat(" and acctg.FDIMENSIONID = @FDIMENSIONID ");
            productRangeSql.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD >= @FSTARTACCTGID ");
            productRangeSql.AppendFormat(" and acctg.FYEAR*100+acctg.FPERIOD <= @FENDACCTGID ");
            productRangeSql.AppendFormat(" and mat.FNUMBER>=@FSTARTNUMBER and mat.FNUMBER<=@FENDNUMBER");
            // The same parameter list is reused, with the two number bounds appended to the
            // dimension and period values.
            sqlList.Add(new SqlParam("@FSTARTNUMBER", KDDbType.String, FilterCondition.StartProductNumber));
            sqlList.Add(new SqlParam("@FENDNUMBER", KDDbType.String, FilterCondition.EndProductNumber));
            productRangeSql.AppendFormat(" and COSTM.FMATERIALID = 0 ");
            productRangeSql.AppendFormat(" and t2.FPRODUCTID is null ");
            if (!StringUtils.IsEmpty(this.backOrderInfoTempTable))
            {
                productRangeSql.AppendFormat("  and  productDime.FProductDimeId not in (select FMATERIALID from {0}   ) ", this.backOrderInfoTempTable);
            }
            // ExecuteReader here only runs the INSERT. The reader is disposed at once without
            // being read.
            using (DBUtils.ExecuteReader(this.Context, productRangeSql.ToString(), sqlList))
            {
            }
        }
    }
}
