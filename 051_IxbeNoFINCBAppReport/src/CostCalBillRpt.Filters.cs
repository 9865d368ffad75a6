/*
 * Builds the WHERE-clause fragments of the cost calculation report's query from the current
 * FilterCondition, appending SQL text to a shared StringBuilder and adding any bound values to a
 * shared SqlParam list. Each method adds its " and ..." clause only when its filter field is set,
 * so unset filters leave the query unchanged. The fragments refer to table aliases such as
 * masResult, product, productDime, product_M and costitem, which the enclosing query has to
 * define. The exists-style filters open a correlated subquery, let a range filter append its
 * clauses inside it, then close it. joinFilterSql applies six filters in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本计算单报表
    /// </summary>
    public partial class CostCalBillRpt : AbstractCBReportService
    {
        #region 过滤条件

        /// <summary>
        /// 费用项目(直接材料)
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ExpenseItemExistsMaterualFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // The subquery is added when either end of the expense item range is given, so a
            // single bound still produces it.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartExpenseItemNo)
               || !string.IsNullOrWhiteSpace(FilterCondition.EndExpenseItemNo))
            {
                // Correlates on masResult.FEntryId, so a row passes when any of its material
                // detail lines has an expense item in the requested range.
                sb.AppendFormat(" and exists(select 1 from {0} mstarialCost  ", this.CostCalRptPara.CB_CostMatterialDetail);
                sb.AppendFormat(" inner join {0} exp on mstarialCost.FExpensesItemId=exp.FEXPID \n", "T_BD_EXPENSE");
                sb.AppendLine(" where mstarialCost.FEntryId = masResult.FEntryId ");
                // ExpenseItemFilter appends its clauses before the closing parenthesis on the next
                // line, so they apply inside the subquery, where the exp alias joined above is
                // visible.
                ExpenseItemFilter(sb, paras);
                sb.AppendLine(")");
            }
        }

        /// <summary>
        /// 费用项目
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ExpenseItemExistsFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartExpenseItemNo)
               || !string.IsNullOrWhiteSpace(FilterCondition.EndExpenseItemNo))
            {
                // Walks from the product's material entries to their detail lines and then to the
                // expense item, correlating on product.FID rather than an entry id, so the check
                // covers the whole product document.
                sb.AppendFormat(" and exists(select 1 from {0} mstarialCost  ", this.CostCalRptPara.CB_CostMatterial);
                sb.AppendFormat(" inner join {0} mstarialCostexp on mstarialCost.FEntryId=mstarialCostexp.FEntryId \n", this.CostCalRptPara.CB_CostMatterialDetail);
                sb.AppendFormat(" inner join {0} exp on mstarialCostexp.FExpensesItemId=exp.FEXPID \n", "T_BD_EXPENSE");
                sb.AppendLine(" where mstarialCost.FID = product.FID ");
                ExpenseItemFilter(sb, paras);
                sb.AppendLine(")");
            }
        }
        /// <summary>
        /// 成本项目
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostItemFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // The two bounds are independent, so giving only a start number leaves the range
            // open-ended; both bounds are inclusive.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostItemNo))
            {
                sb.AppendLine(" and costitem.FNumber>=@FStartCostItemNo ");
                paras.Add(new SqlParam("@FStartCostItemNo", DbType.String, this.FilterCondition.StartCostItemNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostItemNo))
            {

                sb.AppendLine(" and costitem.FNumber<=@FEndCostItemNo ");
                paras.Add(new SqlParam("@FEndCostItemNo", DbType.String, this.FilterCondition.EndCostItemNo));
            }
        }

        /// <summary>
        /// 成本项目
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void CostItemExistsFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Correlated on masResult.FEntryId through the cost calculation expense detail table,
            // so a row passes when any of its cost lines has a cost item in range.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostItemNo)
               || !string.IsNullOrWhiteSpace(FilterCondition.EndCostItemNo))
            {
                sb.AppendFormat(" and exists(select 1 from {0} productCost  ", this.CostCalRptPara.CB_CostCalExpenseDetail);
                sb.AppendFormat(" inner join {0} costitem on productCost.FCostItemId=costitem.FCostItemId \n", "T_HS_COSTITEM");
                sb.AppendLine(" where productCost.FEntryId = masResult.FEntryId ");
                // CostItemFilter's clauses use the costitem alias joined just above, so it has to
                // be called inside this subquery.
                CostItemFilter(sb, paras);
                sb.AppendLine(")");
            }
        }
        /// <summary>
        /// 产成品编码
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ProductFilter(StringBuilder sb, List<SqlParam> paras)
        {
            // Requires a product_M alias in the outer query; each bound adds its own parameter,
            // and a blank bound adds nothing.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber>=@FStartProductNumber");
                paras.Add(new SqlParam("@FStartProductNumber", DbType.String, FilterCondition.StartProductNumber));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProductNumber))
            {
                sb.AppendLine(" and product_M.FNumber<=@FEndProductNumber ");
                paras.Add(new SqlParam("@FEndProductNumber", DbType.String, FilterCondition.EndProductNumber));
            }
        }

        /// <summary>
        /// 工单编号
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void BillNoFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                // Bounds compare against productDime.FPRODUCTNO, the work order number on the
                // product dimension.
                sb.AppendLine(" and productDime.FPRODUCTNO>=@FStartBillNo ");
                paras.Add(new SqlParam("@FStartBillNo", DbType.String, this.FilterCondition.StartBillNo));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sb.AppendLine(" and productDime.FPRODUCTNO<=@FEndBillNo ");
                paras.Add(new SqlParam("@FEndBillNo", DbType.String, this.FilterCondition.EndBillNo));
            }
        }

        /// <summary>
        /// 生产类型 工单类型  订单类型 
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void ProductionTypeFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.ProductionType))
            {
                // Splits the comma list and strips spaces and single quotes. For example, "'A', B
                // ,,''" becomes "'A'", " B ", "", "''", then "A", "B", "", "", and finally A and B
                // after empty entries are dropped.
                string[] productionTypes = FilterCondition.ProductionType.Split(',')
                    .Select(t => t.Trim().Trim('\''))
                    .Where(t => t.Length > 0)
                    .ToArray();
                List<string> paramNames = new List<string>();
                for (int i = 0; i < productionTypes.Length; i++)
                {
                    // Yields @FProductionType0, @FProductionType1 and so on, one parameter per
                    // remaining value.
                    string paramName = "@FProductionType" + i;
                    paramNames.Add(paramName);
                    paras.Add(new SqlParam(paramName, DbType.String, productionTypes[i]));
                }
                // If no value survives the cleanup, for example for input ",", the clause becomes
                // in (''), which matches only rows whose type is an empty string.
                sb.AppendFormat(" and productDime.FPROORDERTYPE in ({0}) ", paramNames.Count > 0 ? string.Join(",", paramNames) : "''");
            }
        }

        /// <summary>
        /// 委外类型 
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void OutsrcProductionTypeFilter(StringBuilder sb, List<SqlParam> paras)
        {
            if (!string.IsNullOrWhiteSpace(FilterCondition.OutSrcProductionType))
            {
                // Only the two codes OUTSRCIN and OUTSRCOUT add a clause; any other non-blank
                // value adds no condition.
                if (FilterCondition.OutSrcProductionType == "OUTSRCIN")
                {
                    // OUTSRCIN keeps rows from the production order form PRD_MO, and OUTSRCOUT
                    // keeps all other forms.
                    sb.AppendFormat(" and productDime.FFORMID ='PRD_MO' ");
                }
                else if (FilterCondition.OutSrcProductionType == "OUTSRCOUT")
                {
                    sb.AppendFormat(" and productDime.FFORMID !='PRD_MO' ");
                }
            }
        }

        /// <summary>
        /// 连接过滤条件
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="paras"></param>
        protected virtual void joinFilterSql(StringBuilder sb, List<SqlParam> paras)
        {
            // Every fragment is joined with "and", so the order changes only the clause text and
            // the parameter list order, not which rows match.
            this.CostCenterFilter(sb, paras);
            this.ProductFilter(sb, paras);
            this.BillNoFilter(sb, paras);
            this.ProductionTypeFilter(sb, paras);
            this.OrderBillNoFilter(sb, paras);
            this.OutsrcProductionTypeFilter(sb, paras);
        }

        #endregion

    }
}
