/*
 * Builds the expense collection report on top of the CB bill report base. It links a detail
 * report, rounds FAMOUNT by currency precision, turns the user's custom filter into an
 * ExpenseFilterInfo, and from that writes a filter fragment. The fragment covers accounting
 * system, organization, policy, year and period, plus optional ranges of cost center, expense item
 * and bill number. GetCustomerFilter stores the converted condition in FilterCondition and sets
 * AuthorOrgIds to the chosen accounting organization. GetReportTitles reads that stored condition,
 * so extra titles appear only after the filter has been built. FAmount is totalled with SUM.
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
    /// <summary>
    /// 费用归集报表
    /// </summary>
    [Description("费用归集报表实现")]
    public class ExpenseCollectionRpt: AbstractCBBillReportService
    {
        /// <summary>
        /// Shared state: GetCustomerFilter assigns it and GetReportTitles reads it.
        /// </summary>
        private ExpenseFilterInfo FilterCondition { get; set; }

        #region 重载虚函数
        protected override void InitCBParams()
        {
            // Set before the base initialization runs.
            this.ReportProperty.DetailReportId = "CB_EXPCOLLDETAILRPT";
            base.InitCBParams();
            // Assigned after base.InitCBParams, so this value is the one used below even if the
            // base sets its own.
            this.DecimalField = "FCURRENCYID_FAMOUNTDIGITS";
            #region 控制小数点
            List<DecimalControlField> lstDecimalControl = new List<DecimalControlField>();
            // The one rule here: FAMOUNT takes its digit count from the column named by
            // DecimalField instead of a fixed count.
            DecimalControlField decimalField = new DecimalControlField();
            // 这几个字段要控制小数点位数
            decimalField.ByDecimalControlFieldName = "FAMOUNT";
            // 需要依据什么字段进行小数点控制
            // 表单有本位币，核算币本位币，所以是这个
            decimalField.DecimalControlFieldName = this.DecimalField;
            lstDecimalControl.Add(decimalField);
            // Replaces the report's control list outright rather than adding to any list the base
            // call set.
            this.ReportProperty.DecimalControlFieldList = lstDecimalControl; // 添加要控制的小数点字段
            #endregion
        }


        /// <summary>
        /// FilterCondition is set by GetCustomerFilter; before that only the base titles are given.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles retTitles = base.GetReportTitles(filter);
            // 合法性校验
            if (this.FilterCondition == null || !this.FilterCondition.IsValid())
            {
                return retTitles;
            }
            // Currency, year and period are read straight from the raw custom filter, not from
            // FilterCondition.
            DynamicObject customParams = filter.FilterParameter.CustomFilter;
            // 显示币别
            DynamicObject dyCurrency = customParams.GetValue<DynamicObject>("CurrencyID");
            // Without a selected currency, no currency title is added.
            if (dyCurrency != null)
            {
                retTitles.AddTitle("FCURRENCYNAME", dyCurrency["Name"].ToString());
            }
            // 显示年期
            retTitles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN), customParams.GetValue<int>("Year"), customParams.GetValue<int>("Period")));
            return retTitles;
        }
        protected override string GetExtendSelectedFields(string defaultSelectedFields)
        {
            string sOldDefaultSelectedFields = base.GetExtendSelectedFields(defaultSelectedFields);
            // The comma is added only when the base list is non-empty, e.g. "FBillNo" becomes
            // "FBillNo,FEntity_FEntryID" while "" becomes "FEntity_FEntryID".
            return string.Format("{0}{1}{2}", sOldDefaultSelectedFields, (string.IsNullOrWhiteSpace(sOldDefaultSelectedFields) ? "" : ","), "FEntity_FEntryID");
        }

        protected override string GetCustomerFilter(IRptParams filter)
        {
            StringBuilder sb = new StringBuilder();
            // ConvertCustomFilterToCondition always returns an ExpenseFilterInfo, so the cast
            // never yields null; keeping it on the instance lets GetReportTitles reuse it.
            this.FilterCondition = this.ConvertCustomFilterToCondition(filter) as ExpenseFilterInfo;
            if (!this.FilterCondition.IsValid())
            {
                // An invalid condition falls back to the base filter with none of the clauses
                // below and leaves AuthorOrgIds untouched.
                return base.GetCustomerFilter(filter);
            }
            // 增加授权过滤。以免取到其他账簿的数据
            // 构建权限隔离字段组合
            this.AuthorOrgIds = new List<long>() { this.FilterCondition.AcntOrgId };
            // The first clause has no AND and each later fixed clause starts with one; every
            // clause ends with a space so range clauses beginning "AND " join cleanly, e.g. ids 1,
            // 100, 2 and period 3 give " FACCTGSYSTEMID=1  AND FACCTGORGID=100  AND
            // FACCTPOLICYID=2 ...".
            sb.AppendFormat(" {0}={1} ", "FACCTGSYSTEMID", this.FilterCondition.AcntSystemId);
            sb.AppendFormat(" AND {0}={1} ", "FACCTGORGID", this.FilterCondition.AcntOrgId);
            sb.AppendFormat(" AND {0}={1} ", "FACCTPOLICYID", this.FilterCondition.AcntPolicyId);
            sb.AppendFormat(" AND {0}={1} ", "FYEAR", this.FilterCondition.SelectYear);
            sb.AppendFormat(" AND {0}={1} ", "FPERIOD", this.FilterCondition.SelectPeriod);
            // Range bounds compare the referenced base data's FNumber, not its internal id.
            var costCenternumberField = string.Format("{0}.FNumber", "FCOSTCENTERID");
            var expenseNumberField = string.Format("{0}.FNumber", "FEXPENSEITEMID");

            // 成本中心
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartCostCenter.Number))
            {
                // Each bound is added only when given and is inclusive. The bound compares as
                // text, so CC10 sorts before CC9. Single quotes are doubled, so O'K becomes O''K
                // and the literal stays closed.
                sb.AppendFormat("AND {0} >= '{1}' ", costCenternumberField, this.FilterCondition.StartCostCenter.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndCostCenter.Number))
            {
                sb.AppendFormat("AND {0} <= '{1}' ", costCenternumberField, this.FilterCondition.EndCostCenter.Number.Replace("'", "''"));
            }
            // 费用项目
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.StartExpenseItem.Number))
            {
                sb.AppendFormat("AND {0} >= '{1}' ", expenseNumberField, this.FilterCondition.StartExpenseItem.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this.FilterCondition.EndExpenseItem.Number))
            {
                sb.AppendFormat("AND {0} <= '{1}' ", expenseNumberField, this.FilterCondition.EndExpenseItem.Number.Replace("'", "''"));
            }
            // 单据编号
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartBillNo))
            {
                // Bill numbers use the same inclusive text range; a blank StartBillNo or EndBillNo
                // leaves that side open.
                sb.AppendFormat("AND {0} >= '{1}' ", "FBillNo", FilterCondition.StartBillNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndBillNo))
            {
                sb.AppendFormat("AND {0} <= '{1}' ", "FBillNo", FilterCondition.EndBillNo.Replace("'", "''"));
            }
            return sb.ToString();
        }


        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            ExpenseFilterInfo retCondition = new ExpenseFilterInfo();
            // A missing filter, parameter or custom filter yields a default ExpenseFilterInfo
            // instead of null, so GetCustomerFilter can call IsValid directly.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return retCondition;
            }
            DynamicObject customParams = filter.FilterParameter.CustomFilter;
            // The _Id keys read the id of each selected reference; the range keys read whole
            // objects wrapped in NumberNameId, whose Number feeds the range clauses.
            retCondition.AcntSystemId = customParams.GetValue<long>("ACCTGSYSTEMID_Id");
            retCondition.AcntOrgId = customParams.GetValue<long>("ACCTGORGID_Id");
            retCondition.AcntPolicyId = customParams.GetValue<long>("ACCTPOLICYID_Id");
            retCondition.CurrencyId = customParams.GetValue<long>("CurrencyID_Id");
            retCondition.StartCostCenter = new NumberNameId(customParams.GetValue<DynamicObject>("STARTCOSTCID"));
            retCondition.EndCostCenter = new NumberNameId(customParams.GetValue<DynamicObject>("ENDCOSTCID"));
            retCondition.StartExpenseItem = new NumberNameId(customParams.GetValue<DynamicObject>("STARTEXPENSEID"));
            retCondition.EndExpenseItem = new NumberNameId(customParams.GetValue<DynamicObject>("ENDEXPENSEID"));
            retCondition.SelectYear = customParams.GetValue<int>("Year");
            retCondition.SelectPeriod = customParams.GetValue<int>("Period");
            retCondition.StartBillNo = customParams.GetValue<string>("STARTBILLNO");
            retCondition.EndBillNo = customParams.GetValue<string>("ENDBILLNO");
            return retCondition;
        }

        /// <summary>
        ///  增加合计
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // A single SUM total on FAmount.
            return new List<SummaryField>()
            {
                new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };
        }
        #endregion
    }
}
