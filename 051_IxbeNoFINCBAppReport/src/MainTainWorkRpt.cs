/*
 * Builds the workload maintenance report over the CB bill report base. It turns the custom filter
 * into a CommonBillRptCondition and limits authorization to the chosen accounting organization.
 * From that condition it writes a filter fragment over accounting system, organization, policy,
 * year and period, plus optional inclusive ranges of work activity and source cost center.
 * GetCustomerFilter replaces the FilterCondition field, which GetReportTitles then reads for the
 * year-period title; before that, the field holds a default instance. No column gets decimal
 * control, and FQTY is totalled.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Contracts;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    [Description("作业量维护报表插件")]
    public class MainTainWorkRpt: AbstractCBBillReportService
    {
        protected override void InitCBParams()
        {
            base.InitCBParams();
            // Runs the base setup first, then swaps in an empty list so no decimal control set by
            // the base stays in effect for this report.
            this.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
        }
        /// <summary>
        ///  增加合计
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // A single SUM total on FQTY.
            return new List<SummaryField>()
            {
                new SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles retTitles = base.GetReportTitles(filter);
            // 合法性校验
            if (!this.FilterCondition.IsValid())
            {
                return retTitles;
            }
            // 显示年期
            retTitles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN),
                this.FilterCondition.SelectYear, this.FilterCondition.SelectPeriod));
            return retTitles;
        }
        /// <summary>
        /// 报表的过滤条件
        /// </summary>
        private CommonBillRptCondition FilterCondition = new CommonBillRptCondition();
        /// <summary>
        /// 增加授权范围
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            // The cast always succeeds because ConvertCustomFilterToCondition only returns
            // CommonBillRptCondition.
            FilterCondition = this.ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            if (!this.FilterCondition.IsValid())
            {
                // An invalid condition gives the base filter only and leaves AuthorOrgIds
                // unchanged.
                return base.GetCustomerFilter(filter);
            }
            // 增加授权过滤。以免取到其他账簿的数据
            // 构建权限隔离字段组合
            this.AuthorOrgIds = new List<long>() { this.FilterCondition.AcntOrgId };
            StringBuilder sb = new StringBuilder();
            // 增加核算范围，年期，过滤到主账簿
            sb.AppendFormat("{0}={1} AND ", "FACCTGSYSTEMID", this.FilterCondition.AcntSystemId);
            sb.AppendFormat("{0}={1} AND ", "FACCTGORGID", this.FilterCondition.AcntOrgId);
            sb.AppendFormat("{0}={1} AND ", "FACCTPOLICYID", this.FilterCondition.AcntPolicyId);
            sb.AppendFormat("{0}={1} AND ", "FYEAR", this.FilterCondition.SelectYear);
            sb.AppendFormat("{0}={1} ", "FPERIOD", this.FilterCondition.SelectPeriod);
            // 作业
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartWorkActives.Number))
            {
                // Inclusive bound on the work activity number, compared as text, with single
                // quotes doubled so the literal stays closed.
                sb.AppendFormat("AND FWORKACTIVEID.FNumber >= '{0}' ", this.FilterCondition.StartWorkActives.Number.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndWorkActives.Number))
            {
                sb.AppendFormat("AND FWORKACTIVEID.FNumber <= '{0}' ", this.FilterCondition.EndWorkActives.Number.Replace("'", "''"));
            }
            // 成本中心过滤
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number))
            {
                // Cost center bounds apply to FSRCCOSTCENTERID under the same rules; a blank
                // number leaves that side open.
                sb.AppendFormat("AND FSRCCOSTCENTERID.FNumber >= '{0}' ", this.FilterCondition.StartCostCenter.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
            {
                sb.AppendFormat("AND FSRCCOSTCENTERID.FNumber <= '{0}' ", this.FilterCondition.EndCostCenter.Number.Replace("'", "''"));
            }
            return sb.ToString();
        }
        /// <summary>
        /// 自定义作业量维护表的过滤条件转换为分类账表通用的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition retCondition = new CommonBillRptCondition();
            // Missing input returns a default condition instead of null, so callers can call
            // IsValid without a null check.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return retCondition;
            }
            DynamicObject customParams = filter.FilterParameter.CustomFilter;
            retCondition.AcntSystemId = customParams.GetValue<long>("ACCTGSYSTEMID_Id");
            retCondition.AcntOrgId = customParams.GetValue<long>("ACCTGORGID_Id");
            retCondition.AcntPolicyId = customParams.GetValue<long>("ACCTPOLICYID_Id");
            retCondition.SelectYear = customParams.GetValue<int>("Year");
            retCondition.SelectPeriod = customParams.GetValue<int>("Period");
            // Range pickers arrive as objects and are wrapped in NumberNameId; only their Number
            // is used when the clauses are built.
            retCondition.StartWorkActives = new NumberNameId(customParams.GetValue<DynamicObject>("STARTWORKACTID"));
            retCondition.EndWorkActives = new NumberNameId(customParams.GetValue<DynamicObject>("ENDWORKACTID"));
            retCondition.StartCostCenter = new NumberNameId(customParams.GetValue<DynamicObject>("STARTCOSTCID"));
            retCondition.EndCostCenter = new NumberNameId(customParams.GetValue<DynamicObject>("ENDCOSTCID"));
            return retCondition;
        }
    }
}
