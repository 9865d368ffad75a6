/*
 * Report plugin for allocation standard values, filtered by accounting system, org, policy, year
 * and period and by optional number ranges of allocation standard and cost center. The base
 * pipeline calls InitCBParams, then GetCustomerFilter, which converts the filter, keeps it in
 * _filterCondition and builds the WHERE text. GetReportTitles later adds the period from that same
 * condition. FQTY is summed for subtotals, and its display precision follows the base class's
 * precision field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 费用分摊标准值维护表
    /// </summary>
    [Description("自定义费用分配标准值维护报表插件")]
    public class AllocStandardDataRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// Holds the last converted condition; the constructor creates it empty so GetReportTitles
        /// can call IsValid even before a query has run.
        /// </summary>
        CommonBillRptCondition _filterCondition;

        public AllocStandardDataRpt()
        {
            this._filterCondition = new CommonBillRptCondition();
        }

        protected override void InitCBParams()
        {
            // The base call comes first because it sets DecimalField, which the FQTY precision
            // rule below refers to.
            base.InitCBParams();

            List<DecimalControlField> decimalFields = new List<DecimalControlField>();
            {
                decimalFields.Add(new DecimalControlField() { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = this.DecimalField });
            }

            // Replaces any earlier list on ReportProperty with this single rule.
            base.ReportProperty.DecimalControlFieldList = decimalFields;
        }


        /// <summary>
        /// 汇总小计行
        /// </summary>
        /// <param name="filter"></param>
        ///
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // FQTY is the only column summed on subtotal rows.
            return new List<SummaryField>() { 
              new SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM) 
           };
        }

        /// <summary>
        /// 重写标题，添加期间
        /// </summary>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = base.GetReportTitles(filter);

            // An invalid or never-built condition leaves only the base titles.
            if (!_filterCondition.IsValid())
            {
                return reportTitle;
            }
            //期间
            reportTitle.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", SubSystemType.FIN), _filterCondition.SelectYear, _filterCondition.SelectPeriod));

            return reportTitle;
        }


        /// <summary>
        /// 把用户，填写的报表过滤条件，转换对象子
        /// <para>报表需要特别处理时，应该重写</para>
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition condition = new CommonBillRptCondition();

            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }

            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;

            condition.AcntSystemId = dyFilter.GetValue<long>("ACCTGSYSTEMID_Id");
            condition.AcntOrgId = dyFilter.GetValue<long>("ACCTGORGID_Id");
            condition.AcntPolicyId = dyFilter.GetValue<long>("ACCTPOLICYID_Id");

            // Besides the base ids, this override reads the period and the four range endpoints;
            // each endpoint wraps the selected base-data object, whose Number is later checked for
            // blank.
            condition.SelectYear = dyFilter.GetValue<int>("Year");
            condition.SelectPeriod = dyFilter.GetValue<int>("Period");

            //费用分摊标准值维护

            condition.StartAllocCost = new NumberNameId(dyFilter.GetValue<DynamicObject>("STARTALOCCOSTID"));
            condition.EndAllocCost = new NumberNameId(dyFilter.GetValue<DynamicObject>("ENDALOCCOSTID"));
            condition.StartCostCenter = new NumberNameId(dyFilter.GetValue<DynamicObject>("STARTCOSTCID"));
            condition.EndCostCenter = new NumberNameId(dyFilter.GetValue<DynamicObject>("ENDCOSTCID"));

            return condition;
        }

        /// <summary>
        /// 重写
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            //1、转换条件
            this._filterCondition = this.ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;

            // An invalid condition falls back to the base always-false filter, so the temp table
            // stays empty and no total row is added.
            if (!_filterCondition.IsValid())
            {
                return base.GetCustomerFilter(filter);
            }

            //重新计算授权的组织权限
            this.AuthorOrgIds = new List<long>() { this._filterCondition.AcntOrgId };


            //2、构建SQL
            StringBuilder sbFilterCondition = new StringBuilder();
            {
                // Ids, year and period are numbers written straight into the text and pin the data
                // to one accounting org, policy and period; AuthorOrgIds, set just above, makes
                // GetOrgIdList check permission against that accounting org only.
                sbFilterCondition.AppendFormat("FACCTGSYSTEMID = {0} ", this._filterCondition.AcntSystemId);
                sbFilterCondition.AppendFormat("AND FACCTGORGID = {0} ", this._filterCondition.AcntOrgId);
                sbFilterCondition.AppendFormat("AND FACCTPOLICYID = {0} ", this._filterCondition.AcntPolicyId);
                sbFilterCondition.AppendFormat("AND FYEAR = {0} ", this._filterCondition.SelectYear);
                sbFilterCondition.AppendFormat("AND FPERIOD = {0} ", this._filterCondition.SelectPeriod);

                //费用分包标准值维护
                if (!string.IsNullOrWhiteSpace(_filterCondition.StartAllocCost.Number))
                {
                    // Range bounds compare numbers as text, and a blank endpoint leaves that side
                    // open; single quotes are doubled, so A'1 becomes 'A''1'. Start A01 and end
                    // A05 give FSTANDARDID.FNumber >= 'A01' AND FSTANDARDID.FNumber <= 'A05'.
                    sbFilterCondition.AppendFormat("AND FSTANDARDID.FNumber >= '{0}' ", _filterCondition.StartAllocCost.Number.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(_filterCondition.EndAllocCost.Number))
                {
                    sbFilterCondition.AppendFormat("AND FSTANDARDID.FNumber <= '{0}' ", _filterCondition.EndAllocCost.Number.Replace("'", "''"));
                }

                if (!string.IsNullOrWhiteSpace(_filterCondition.StartCostCenter.Number))
                {
                    // The cost center range follows the same rule, independent of the standard
                    // range.
                    sbFilterCondition.AppendFormat("AND FCOSTCENTERID.FNumber >= '{0}' ", _filterCondition.StartCostCenter.Number.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(_filterCondition.EndCostCenter.Number))
                {
                    sbFilterCondition.AppendFormat("AND FCOSTCENTERID.FNumber <= '{0}' ", _filterCondition.EndCostCenter.Number.Replace("'", "''"));
                }


            }
            // Every part after the first begins with AND, so the result is one predicate, which
            // the base BuilderReportSqlAndTempTable assigns to FilterString.
            return sbFilterCondition.ToString();
        }

    }
}
