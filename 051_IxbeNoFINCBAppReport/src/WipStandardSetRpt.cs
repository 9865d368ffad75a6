/*
 * Builds the report's SQL row filter from the user's custom filter panel. GetCustomerFilter first
 * turns the panel values into a CommonBillRptCondition through ConvertCustomFilterToCondition and
 * keeps it in FilterCondition. It then limits authorised organisations to the chosen accounting
 * organisation. It appends equality tests on accounting system, organisation and policy, plus an
 * optional cost-centre number range.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 在产品分配标准设置 报表实现
    /// </summary>
    [Description("在产品分配标准设置 报表实现")]
    public class WipStandardSetRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// 自定义过滤条件
        /// </summary>
        private CommonBillRptCondition FilterCondition { get; set; }

        /// <summary>
        /// 报表自定义过滤条件
        /// </summary>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            // The clauses are joined by plain text concatenation, so each fragment keeps its own
            // leading and trailing spaces to stay separated.
            var filterString = new StringBuilder();
            // Parsing happens here on every call, and the result is stored so the rest of the
            // class sees the same values used for this filter.
            this.FilterCondition = ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            this.AuthorOrgIds = new List<long> { this.FilterCondition.AcntOrgId };
            // Ids are long values, so they are formatted straight into the SQL without quotes.
            filterString.AppendFormat(" {0}={1} ", "FACCTGSYSTEMID", this.FilterCondition.AcntSystemId);
            filterString.AppendFormat(" AND {0}={1} ", "FACCTGORGID", this.FilterCondition.AcntOrgId);
            filterString.AppendFormat(" AND {0}={1} ", "FACCTPOLICYID", this.FilterCondition.AcntPolicyId);
            var costCenterKey = string.Format("{0}.FNumber", "FCOSTCENTERID");
            // Each end of the cost-centre range is optional, so a blank number leaves that side
            // open.
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number))
            {
                // Quotes inside the number are doubled so it stays one SQL string literal, e.g.
                // A'1 becomes 'A''1'.
                filterString.AppendFormat("AND {0} >=  '{1}' ", costCenterKey, this.FilterCondition.StartCostCenter.Number.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
            {
                filterString.AppendFormat("AND {0} <=  '{1}' ", costCenterKey, this.FilterCondition.EndCostCenter.Number.Replace("'", "''"));
            }

            return filterString.ToString();
        }

        /// <summary>
        /// 将自定义过滤条件 转换成 报表标准过滤条件
        /// </summary>
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            var condition = new CommonBillRptCondition();
            // If any of the three levels is missing, a default condition is returned instead of
            // throwing.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }

            var customFilter = filter.FilterParameter.CustomFilter;
            condition.AcntSystemId = customFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            condition.AcntOrgId = customFilter.GetValue<long>("ACCTGORGID_Id");
            condition.AcntPolicyId = customFilter.GetValue<long>("ACCTPOLICYID_Id");
            condition.CurrencyId = customFilter.GetValue<long>("CurrencyID_Id");
            condition.StartCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTCOSTCID"));
            condition.EndCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDCOSTCID"));

            return condition;
        }
    }
}
