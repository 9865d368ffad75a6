/*
 * Turns the report's custom filter into a typed condition and a WHERE-style fragment for one
 * accounting system, organization, policy, year and period. GetCustomerFilter converts the filter,
 * keeps the result in FilterCondition, limits AuthorOrgIds and builds the fragment.
 * GetReportTitles reads that stored condition, so the period title appears only after
 * GetCustomerFilter has stored a valid condition.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 约当系数维护 报表实现
    /// </summary>
    [Description("约当系数维护 报表实现")]
    public class EquivalCoefficientRtp : AbstractCBBillReportService
    {
        #region Properties

        /// <summary>
        /// 过滤条件实体
        /// </summary>
        private CommonBillRptCondition FilterCondition
        {
            get;
            set;
        }
        #endregion

        #region 方法重载
        /// <summary>
        /// 账簿标题
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles titles = base.GetReportTitles(filter);
            // Without a stored, valid condition, only the base titles are returned and no period
            // title is added.
            if (FilterCondition == null || !FilterCondition.IsValid())
            {
                return titles;
            }
            // 添加一个period的title
            titles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN), FilterCondition.SelectYear, FilterCondition.SelectPeriod));
            return titles;
        }
        /// <summary>
        /// 获取自定义过滤条件
        /// </summary>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            // The condition is kept for later use by GetReportTitles.
            FilterCondition = this.ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            // Permission checks are limited to the single chosen accounting organization.
            AuthorOrgIds = new List<long>() { FilterCondition.AcntOrgId };
            // The ids are numeric, so they are written without quotes. For example, org 100 and
            // period 5 yield a fragment containing "AND FACCTGORGID=100" and ending "AND
            // FPERIOD=5".
            sb.AppendFormat(" {0}={1} ", "FACCTGSYSTEMID", FilterCondition.AcntSystemId);
            sb.AppendFormat(" AND {0}={1} ", "FACCTGORGID", FilterCondition.AcntOrgId);
            sb.AppendFormat(" AND {0}={1} ", "FACCTPOLICYID", FilterCondition.AcntPolicyId);
            // Each clause starts with a space, so the last two need no trailing space.
            sb.AppendFormat(" AND {0}={1}", "FYEAR", FilterCondition.SelectYear);
            sb.AppendFormat(" AND {0}={1}", "FPERIOD", FilterCondition.SelectPeriod);
            return sb.ToString();
        }

        /// <summary>
        /// 转换自定义条件到标准过滤条件
        /// </summary>
        /// <param name="filter">自定义的过滤OBJ</param>
        /// <returns>标准的过滤</returns>
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition condition = new CommonBillRptCondition();
            // If any level of the filter is missing, an unfilled condition is returned instead of
            // failing.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }
            DynamicObject customObj = filter.FilterParameter.CustomFilter;
            // The reference fields are read through their "_Id" keys, while year and period are
            // read as plain integers.
            condition.AcntSystemId = customObj.GetValue<long>("ACCTGSYSTEMID_Id");
            condition.AcntOrgId = customObj.GetValue<long>("ACCTGORGID_Id");
            condition.AcntPolicyId = customObj.GetValue<long>("ACCTPOLICYID_Id");
            condition.SelectYear = customObj.GetValue<int>("Year");
            condition.SelectPeriod = customObj.GetValue<int>("Period");
            return condition;
        }
        #endregion
    }
}
