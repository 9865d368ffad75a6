/*
 * Builds the SQL that fills a report temp table with material-cost lines comparing a current
 * period against a comparison period, and queues each statement as a SqlObject in the caller's
 * list without running it. Each insert picks either the default or the split table names, then
 * unions a current-period aggregate (amount in FCURRCOSTAMOUNT, zero in FDIFFCOSTAMOUNT) with a
 * comparison-period aggregate (the reverse). An outer query regroups the union so each key carries
 * both amounts and their difference. FilterCondition.ShowWay and IsShowMaterial decide which
 * inserts add anything: cost-item totals, per-product material totals, or per-material lines. The
 * last method queues an update that flags material lines whose material is itself a product in the
 * temp table, and then hands the same list to UpdateNeedRestoreFromCalData.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.List;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using Kingdee.BOS.Core.Log;
using System.Transactions;
using IxbeNo.FIN.CB.App;
using IxbeNo.FIN.App.Core;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 产品成本还原对比分析报表
    /// </summary>
    public partial class ProductRestoreCostDiffRpt : AbstractCBReportService
    {
        #region Insert


        /// <summary>
        /// --成本项目汇总  单据体
        /// 取能匹配成本项目的对应的数据
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        /// <param name="strProductRangeTable"></param>
        private void InsertCostItemToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable)
        {
            // 不是成本项目
            if (FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.CostItem)
            {
                // Outside the cost-item view this method adds nothing, so sqlobjs comes back
                // unchanged.
                return;
            }
            // Default source tables for the current side (S_) and the comparison side (Diff_).
            string strCostInfoTable = ProductResDiffRptPara.S_CB_PROORDERINFO;
            string strSCostMatterialTable = ProductResDiffRptPara.S_CB_CostMatterial;
            string strSCostMatterialDetailTable = ProductResDiffRptPara.S_CB_CostMatterialDetail;
            string strDiffCostInfoTable = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            string strDiffCostMatterialTable = ProductResDiffRptPara.Diff_CB_CostMatterial;
            string strDiffCostMatterialDetailTable = ProductResDiffRptPara.Diff_CB_CostMatterialDetail;

            // All six names are replaced together, so both sides of the union always read the same
            // kind of table.
            if (this.EnableSplitTable)
            {
                strCostInfoTable = this.FilterCondition.SplitInfoTable;
                strSCostMatterialTable = this.FilterCondition.SplitCostMaterialTable;
                strSCostMatterialDetailTable = this.FilterCondition.SplitCostMaterialDetailTable;
                strDiffCostInfoTable = this.FilterCondition.SplitDiffInfoTable;
                strDiffCostMatterialTable = this.FilterCondition.SplitDiffCostMaterialTable;
                strDiffCostMatterialDetailTable = this.FilterCondition.SplitDiffCostMaterialDetailTable;
            }

            var sbSql = new StringBuilder();
            // The GetInsertSql text is used as the format string itself, so any brace in it would
            // be read as a placeholder.
            sbSql.AppendFormat(GetInsertSql(strTempTable));
            // Hour, price, quantity-diff and price-diff columns are constant zeros at this level.
            // FEXPTYPE is the material expense value written as a quoted literal. FQTYDIGITS
            // reuses the currency's price digits, and amount digits are fixed at 10. ROW_NUMBER
            // numbers only the rows of this one statement, starting at 1 in product order.
            sbSql.AppendFormat(@" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, 
0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, 
0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, 
CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,'{0}' AS FEXPTYPE,{1} AS FLINEDATATYPE 
,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID)) AS FIDENTITYID,{2} as FSELECTTYPE ", (int)CBCA_CostExpenseType_Restore.MaterialExp, (int)CBCA_RptProLineDataType_Restore.CostTypeData, (int)CBCA_RptSelectType_Restore.Level1);
            // TMP is a UNION ALL of two aggregates, and each row in it has exactly one side
            // non-zero.
            sbSql.AppendFormat(@" 
FROM ( ");
            //--取本期的
            sbSql.AppendFormat(@" 
select productDime.FPRODUCTID AS FPRODUCTID, 
EXPED.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, 
SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strCostInfoTable);
            // The inner join to T_HS_OUTACCTG drops cost rows whose FACCTGID has no accounting
            // record. It also puts the acctg alias in scope for the filter text appended below.
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} EXPE ON product.FID = EXPE.FID  ", strSCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID  ", strSCostMatterialDetailTable);
            // Inner join, so detail rows whose cost item is missing from T_HS_COSTITEM are left
            // out of these totals. InsertMaterialToTable uses a LEFT JOIN here instead.
            sbSql.AppendFormat(@" INNER JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=EXPED.FCOSTITEMID", "T_HS_COSTITEM");
            // The range join keeps only listed products. A product listed twice in the range table
            // would join each of its detail rows twice and double its amounts.
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }

            // An AND follows directly, so the filter text must already open a WHERE clause.
            sbSql.AppendFormat(@" {0} ", GetCurrFilterString());
            sbSql.AppendFormat(@" and EXPE.FEXPTYPE='{0}' ", (int)CBCA_CostExpenseType_Restore.MaterialExp);
            // UNION ALL keeps a comparison row even when it equals a current row; the outer SUM
            // depends on that.
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,EXPED.FCOSTITEMID,COSTITEM.FNUMBER 
UNION ALL 
select productDime.FPRODUCTID AS FPRODUCTID, 
EXPED.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER,
0 AS FCURRCOSTAMOUNT, 
SUM(EXPED.FQUALIFIEDINAMOUNT)+SUM(EXPED.FDYSINAMOUNT)+SUM(EXPED.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strDiffCostInfoTable);
            // Same joins as the current branch, but on the comparison tables and
            // GetDiffFilterString. The amount goes into FDIFFCOSTAMOUNT.
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} EXPE ON product.FID = EXPE.FID  ", strDiffCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} EXPED ON EXPE.FENTRYID = EXPED.FENTRYID  ", strDiffCostMatterialDetailTable);
            sbSql.AppendFormat(@" INNER JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=EXPED.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }
            sbSql.AppendFormat(@" {0} ", this.GetDiffFilterString());
            sbSql.AppendFormat(@" and EXPE.FEXPTYPE='{0}' ", (int)CBCA_CostExpenseType_Restore.MaterialExp);
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,EXPED.FCOSTITEMID,COSTITEM.FNUMBER ) TMP ");
            // Products with no T_BD_MATERIALBASE row are dropped, because the base unit comes from
            // there.
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID  ");
            // Joins one currency row that supplies the digits for every output row. An unknown
            // CurrencyId inserts nothing.
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} ", FilterCondition.CurrencyId);
            // Drops TMP rows whose only amount is zero. Example: current 100 and comparison 80 for
            // one product and cost item become one row with 100, 80 and FTOTALDIFFAMOUNT 20.
            sbSql.AppendFormat(@" 
where TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0 ");
            // CURR.FPRICEDIGITS must be grouped because it is selected without an aggregate.
            sbSql.AppendFormat(@" 
GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER ");
            sbSql.AppendFormat(@" 
,CURR.FPRICEDIGITS ");

            // The shared GetSqlParams values travel with the statement for whenever the list is
            // executed.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 显示生产领料
        /// 汇总 款启才显示
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        /// <param name="strProductRangeTable"></param>
        private void InsertSumForMaterialToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable)
        {
            // Runs only in the material cost-type view with material display switched on.
            if (FilterCondition.ShowWay != CBCA_RptCostShowType_Restore.MatCostType || !this.FilterCondition.IsShowMaterial)
            {
                return;
            }

            // Same table selection as InsertCostItemToTable.
            string strCostInfoTable = ProductResDiffRptPara.S_CB_PROORDERINFO;
            string strSCostMatterialTable = ProductResDiffRptPara.S_CB_CostMatterial;
            string strSCostMatterialDetailTable = ProductResDiffRptPara.S_CB_CostMatterialDetail;
            string strDiffCostInfoTable = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            string strDiffCostMatterialTable = ProductResDiffRptPara.Diff_CB_CostMatterial;
            string strDiffCostMatterialDetailTable = ProductResDiffRptPara.Diff_CB_CostMatterialDetail;

            if (this.EnableSplitTable)
            {
                strCostInfoTable = this.FilterCondition.SplitInfoTable;
                strSCostMatterialTable = this.FilterCondition.SplitCostMaterialTable;
                strSCostMatterialDetailTable = this.FilterCondition.SplitCostMaterialDetailTable;
                strDiffCostInfoTable = this.FilterCondition.SplitDiffInfoTable;
                strDiffCostMatterialTable = this.FilterCondition.SplitDiffCostMaterialTable;
                strDiffCostMatterialDetailTable = this.FilterCondition.SplitDiffCostMaterialDetailTable;
            }

            var sbSql = new StringBuilder();
            sbSql.AppendFormat(GetInsertSql(strTempTable));
            // Cost item is blank (0 and a single space) because this row totals all cost items.
            // FEXPTYPE comes from the data, and the select type is Level2.
            sbSql.AppendFormat(@" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId,0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER,0 AS FMATERIALID,0 AS FEXPENSEITEMID, 
0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, 
0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, 
CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE,{0} AS FLINEDATATYPE 
,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID)) AS FIDENTITYID,{1} as FSELECTTYPE ", (int)CBCA_RptProLineDataType_Restore.CostTypeData, (int)CBCA_RptSelectType_Restore.Level2);
            sbSql.AppendFormat(@" 
FROM ( ");
            // Grouped by product and expense type only, with no cost item join, so every detail
            // row counts whatever its cost item.
            sbSql.AppendFormat(@" 
SELECT productDime.FPRODUCTID AS FPRODUCTID, ");
            sbSql.AppendFormat(@" 
COSTM.FEXPTYPE, ");
            sbSql.AppendFormat(@" 
SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strCostInfoTable);
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSCostMatterialDetailTable);
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }

            sbSql.AppendFormat(@" {0} ", GetCurrFilterString());
            // Filtered to material expense only, so each side yields at most one row per product.
            sbSql.AppendFormat(@" and COSTM.FEXPTYPE='{0}' ", (int)CBCA_CostExpenseType_Restore.MaterialExp);
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,COSTM.FEXPTYPE 
UNION ALL 
SELECT productDime.FPRODUCTID AS FPRODUCTID, ");
            sbSql.AppendFormat(@" 
COSTM.FEXPTYPE, ");
            // Comparison side of the same per-product total.
            sbSql.AppendFormat(@" 
0 AS FCURRCOSTAMOUNT, 
SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strDiffCostInfoTable);
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strDiffCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strDiffCostMatterialDetailTable);
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }
            sbSql.AppendFormat(@" {0} ", this.GetDiffFilterString());
            sbSql.AppendFormat(@" and COSTM.FEXPTYPE='{0}' ", (int)CBCA_CostExpenseType_Restore.MaterialExp);
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,COSTM.FEXPTYPE ");
            sbSql.AppendFormat(@" 
) TMP ");
            // Same base-unit and currency joins as in InsertCostItemToTable, with the same
            // row-dropping effects.
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID ");
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} ", FilterCondition.CurrencyId);
            // Zero-only TMP rows are removed before the outer SUM pairs the two sides.
            sbSql.AppendFormat(@" 
where TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0 ");
            sbSql.AppendFormat(@" 
GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FEXPTYPE ");
            sbSql.AppendFormat(@" 
,CURR.FPRICEDIGITS ");

            // Queued after any earlier statements in sqlobjs.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }
        /// <summary>
        /// 显示生产领料子表
        /// 材料 款启才显示
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        /// <param name="strProductRangeTable"></param>
        private void InsertMaterialToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable)
        {
            // There is no early return, so material lines are produced under every ShowWay. Only
            // the cost-item split depends on it.
            bool isSplitByCostItem = FilterCondition.ShowWay == CBCA_RptCostShowType_Restore.CostItem;
            string strCostInfoTable = ProductResDiffRptPara.S_CB_PROORDERINFO;
            string strSCostMatterialTable = ProductResDiffRptPara.S_CB_CostMatterial;
            string strSCostMatterialDetailTable = ProductResDiffRptPara.S_CB_CostMatterialDetail;
            string strDiffCostInfoTable = ProductResDiffRptPara.Diff_CB_PROORDERINFO;
            string strDiffCostMatterialTable = ProductResDiffRptPara.Diff_CB_CostMatterial;
            string strDiffCostMatterialDetailTable = ProductResDiffRptPara.Diff_CB_CostMatterialDetail;

            if (this.EnableSplitTable)
            {
                strCostInfoTable = this.FilterCondition.SplitInfoTable;
                strSCostMatterialTable = this.FilterCondition.SplitCostMaterialTable;
                strSCostMatterialDetailTable = this.FilterCondition.SplitCostMaterialDetailTable;
                strDiffCostInfoTable = this.FilterCondition.SplitDiffInfoTable;
                strDiffCostMatterialTable = this.FilterCondition.SplitDiffCostMaterialTable;
                strDiffCostMatterialDetailTable = this.FilterCondition.SplitDiffCostMaterialDetailTable;
            }

            var sbSql = new StringBuilder();
            sbSql.AppendFormat(GetInsertSql(strTempTable));
            // Marked SubMatData with select type 0. FMATERIALID carries the consumed material,
            // while FPRODUCTID stays the product that consumed it.
            sbSql.AppendFormat(@" SELECT TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER,TMP.FMATERIALID,0 AS FEXPENSEITEMID, 
0 AS FCURRUSEDHOUR,0 AS FCURRPRICE,SUM(TMP.FCURRCOSTAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFUSEDHOUR,0 AS FDIFFPRICE,SUM(TMP.FDIFFCOSTAMOUNT) AS FDIFFCOSTAMOUNT, 
0 AS FQUANTITYDIFF,0 AS FPRICEDIFF,(SUM(TMP.FCURRCOSTAMOUNT)-SUM(TMP.FDIFFCOSTAMOUNT)) AS FTOTALDIFFAMOUNT, 
CURR.FPRICEDIGITS AS FQTYDIGITS,CURR.FPRICEDIGITS,10 AS FAMOUNTDIGITS,TMP.FEXPTYPE,{0} AS FLINEDATATYPE 
,(ROW_NUMBER() OVER(ORDER BY FPRODUCTID)) AS FIDENTITYID,0 as FSELECTTYPE ", (int)CBCA_RptProLineDataType_Restore.SubMatData);
            sbSql.AppendFormat(@" 
FROM ( ");
            sbSql.AppendFormat(@" 
SELECT productDime.FPRODUCTID AS FPRODUCTID, ");
            sbSql.AppendFormat(@" 
COSTM.FMATERIALID, ");
            sbSql.AppendFormat(@" 
COSTM.FEXPTYPE, ");

            // When split, each material line is broken down by cost item. Otherwise constants are
            // used, so there is one row per product, material and expense type.
            if (isSplitByCostItem)
            {
                sbSql.AppendFormat(@" 
COSTMD.FCOSTITEMID, COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, ");
            }
            else
            {
                sbSql.AppendFormat(@" 
0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, ");
            }

            sbSql.AppendFormat(@" 
SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FCURRCOSTAMOUNT, 
0 AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strCostInfoTable);
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strSCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strSCostMatterialDetailTable);
            // LEFT JOIN keeps detail rows whose cost item has no T_HS_COSTITEM row. Their
            // FCOSTITEMID_FNUMBER is then NULL.
            sbSql.AppendFormat(@" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }

            sbSql.AppendFormat(@" {0} ", this.GetCurrFilterString());
            // Material lines cover the material expense, expense and joint-material types.
            sbSql.AppendFormat(@" AND COSTM.FEXPTYPE in('{0}','{1}','{2}') ", (int)CBCA_CostExpenseType_Restore.ExpenseExp, (int)CBCA_CostExpenseType_Restore.JointMaterialExp, (int)CBCA_CostExpenseType_Restore.MaterialExp);
            // The optional suffix starts with its own comma, so it attaches directly to the
            // grouping list.
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE {0} ", isSplitByCostItem ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);
            sbSql.AppendFormat(@" 
UNION ALL 
SELECT productDime.FPRODUCTID AS FPRODUCTID, ");
            sbSql.AppendFormat(@" 
COSTM.FMATERIALID, ");
            sbSql.AppendFormat(@" 
COSTM.FEXPTYPE, ");

            if (isSplitByCostItem)
            {
                sbSql.AppendFormat(@" 
COSTMD.FCOSTITEMID,COSTITEM.FNUMBER AS FCOSTITEMID_FNUMBER, ");
            }
            else
            {
                sbSql.AppendFormat(@" 
0 AS FCOSTITEMID,' ' AS FCOSTITEMID_FNUMBER, ");
            }

            // Comparison side; its cost item columns must match the current side's for UNION ALL
            // to line up.
            sbSql.AppendFormat(@" 
0 AS FCURRCOSTAMOUNT, 
SUM(COSTMD.FQUALIFIEDINAMOUNT)+SUM(COSTMD.FDYSINAMOUNT)+SUM(COSTMD.FWASTEINAMOUNT) AS FDIFFCOSTAMOUNT 
FROM {0} product  ", strDiffCostInfoTable);
            sbSql.AppendFormat(@" INNER JOIN T_CB_PROORDERDIME productDime ON product.FProductDimeId = productDime.FProductDimeId  
INNER JOIN T_HS_OUTACCTG acctg ON product.FACCTGID = acctg.FId  
INNER JOIN {0} COSTM ON product.FID = COSTM.FID  ", strDiffCostMatterialTable);
            sbSql.AppendFormat(@" INNER JOIN {0} COSTMD ON COSTM.FENTRYID = COSTMD.FENTRYID  ", strDiffCostMatterialDetailTable);
            sbSql.AppendFormat(@" LEFT JOIN {0} COSTITEM ON COSTITEM.FCOSTITEMID=COSTMD.FCOSTITEMID", "T_HS_COSTITEM");
            if (IsProductFilter)
            {
                sbSql.AppendFormat(@" INNER JOIN {0} range ON productDime.FPRODUCTID = range.FPRODUCTID  
", strProductRangeTable);
            }
            // The filter text is followed by AND, so it must supply the WHERE.
            sbSql.AppendFormat(@" {0} ", this.GetDiffFilterString());

            sbSql.AppendFormat(@" AND COSTM.FEXPTYPE in('{0}','{1}','{2}') ", (int)CBCA_CostExpenseType_Restore.ExpenseExp, (int)CBCA_CostExpenseType_Restore.JointMaterialExp, (int)CBCA_CostExpenseType_Restore.MaterialExp);
            sbSql.AppendFormat(@" GROUP BY productDime.FPRODUCTID,COSTM.FMATERIALID,COSTM.FEXPTYPE{0} ", isSplitByCostItem ? ",COSTMD.FCOSTITEMID,COSTITEM.FNUMBER" : string.Empty);
            sbSql.AppendFormat(@" 
) TMP ");
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_MATERIALBASE baseunit ON baseunit.FMaterialId = TMP.FPRODUCTID ");
            sbSql.AppendFormat(@" 
INNER JOIN T_BD_CURRENCY CURR ON CURR.FCURRENCYID={0} ", FilterCondition.CurrencyId);
            // Example: product P consumes material M for 50 now and 0 in the comparison period.
            // Only the current row survives here, giving a line with 50, 0 and a difference of 50.
            sbSql.AppendFormat(@" 
where TMP.FCURRCOSTAMOUNT<>0 or TMP.FDIFFCOSTAMOUNT<>0 ");
            // The cost item columns are grouped in both modes; when they are constants, they do
            // not split rows.
            sbSql.AppendFormat(@" 
GROUP BY TMP.FPRODUCTID,baseunit.FBaseUnitId,TMP.FMATERIALID,TMP.FEXPTYPE,TMP.FCOSTITEMID,TMP.FCOSTITEMID_FNUMBER 
");
            sbSql.AppendFormat(@" ,CURR.FPRICEDIGITS");

            // Queued with the same parameters as the other inserts.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), GetSqlParams()));
        }

        /// <summary>
        /// 显示生产领料子表材料下的成本项目
        /// </summary>
        /// <param name="sqlobjs"></param>
        /// <param name="strTempTable"></param>
        /// <param name="strProductRangeTable"></param>
        private void InsertMaterialDetailToTable(List<SqlObject> sqlobjs, string strTempTable, string strProductRangeTable)
        {
            var sbSql = new StringBuilder();
            // Sets FNeedRestore to the value of a correlated subquery.
            sbSql.AppendFormat(@" update {0} as t0 set (FNeedRestore) =( ", strTempTable);
            // Marks where the subquery text starts, so the same text can be reused as the EXISTS
            // condition.
            int subStart = sbSql.Length;
            // TOP 1 1 makes the subquery return a single value of 1 even when several t1 rows
            // match.
            sbSql.AppendFormat(@" select top 1 1 ");
            sbSql.AppendFormat(@" from {0} t1 ", strTempTable);
            // FNeedRestore is set only on consumed-material rows whose material also appears as a
            // product in the same temp table, excluding self-consumption. Rows with no such match
            // are left unchanged.
            sbSql.AppendFormat(@" where t0.FMATERIALID = t1.FPRODUCTID AND t0.FLINEDATATYPE={0} and t0.FMATERIALID<>t0.FPRODUCTID ", (int)CBCA_RptProLineDataType_Restore.SubMatData);
            // Without joint-consumed restore, only material expense lines can be flagged. With it,
            // every SubMatData line type qualifies.
            if (!this.FilterCondition.IsRestoreJointConsumedMat)
            {
                sbSql.AppendFormat(@" AND t0.FEXPTYPE={0} ", (int)ProductCostExpType_Restore.MaterialExp);
            }
            // The substring is taken before this append, so the copy holds only the subquery. The
            // EXISTS guard limits the update to rows where the subquery finds a match.
            sbSql.AppendFormat(@" ) where exists( {0} ) ", sbSql.ToString(subStart, sbSql.Length - subStart));
            // All values are written into the text, so no parameters are passed.
            sqlobjs.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));

            // Its statements follow this update in sqlobjs. The update itself reads product and
            // SubMatData rows, so it must come after the inserts that write them.
            UpdateNeedRestoreFromCalData(sqlobjs, strTempTable);
        }
        #endregion Insert
    }
}
