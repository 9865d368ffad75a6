/*
 * Feeds a work-hours collection report from the user's custom filter.
 * ConvertCustomFilterToCondition reads the filter panel into a CommonBillRptCondition.
 * GetCustomerFilter stores that condition in FilterCondition, which GetReportTitles reads back to
 * add a year-period title. The filter covers the authorised organisations, the date span of the
 * chosen period and optional ranges on cost centre, order number, product and order type.
 * InitCBParams and GetSummaryColumnInfo both work on the same five time columns: the first sets
 * their decimal control and the second sums them.
 */
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.BD.Contracts;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 工时归集报表实现
    /// </summary>
    [Description("工时归集报表实现")]
    public class WorkHoursCollRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// 自定义过滤条件
        /// </summary>
        private CommonBillRptCondition FilterCondition = new CommonBillRptCondition();

        /// <summary>
        /// 请在此处初始化报表特殊参数
        /// </summary>
        protected override void InitCBParams()
        {
            // The base setup runs first, and the decimal control list then replaces whatever list
            // ReportProperty held.
            base.InitCBParams();
            // Each entry pairs a time column (ByDecimalControlFieldName) with
            // FTIMENUITID_FPRECISION as its decimal control field, so all five columns share one
            // precision source.
            var decimalControlFieldList = new List<DecimalControlField>();
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FHRPREPARETIME",
                DecimalControlFieldName = "FTIMENUITID_FPRECISION"
            });
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FHRWORKTIME",
                DecimalControlFieldName = "FTIMENUITID_FPRECISION"
            });
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FMACPREPARETIME",
                DecimalControlFieldName = "FTIMENUITID_FPRECISION"
            });
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FMACWORKTIME",
                DecimalControlFieldName = "FTIMENUITID_FPRECISION"
            });
            decimalControlFieldList.Add(new DecimalControlField()
            {
                ByDecimalControlFieldName = "FTOTALTIME",
                DecimalControlFieldName = "FTIMENUITID_FPRECISION"
            });
            ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }
        /// <summary>
        /// 报表标题与过滤项
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles come from the base first, so an invalid condition still returns the standard
            // titles unchanged.
            var titles= base.GetReportTitles(filter);

            // FilterCondition starts as an empty condition, so this check is safe even before
            // GetCustomerFilter has replaced it.
            if (!FilterCondition.IsValid())
            {
                return titles;
            }

            // Here the authorised organisations are set to the accounting organisation alone,
            // while GetCustomerFilter sets the list returned by CommonFunction.
            this.AuthorOrgIds = new List<long> { this.FilterCondition.AcntOrgId };
            // The selected year and period fill the {0} and {1} slots of the localised year-period
            // pattern.
            titles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917",
                Kingdee.BOS.Resource.SubSystemType.FIN), this.FilterCondition.SelectYear, this.FilterCondition.SelectPeriod));
            return titles;
        }

        /// <summary>
        /// 当前报表需要提供的汇总行计算逻辑
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns>汇总行及汇总计算逻辑</returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // These SUM columns are the same five time columns whose precision InitCBParams ties
            // to FTIMENUITID_FPRECISION.
            var columns = new List<SummaryField>();
            columns.Add(new SummaryField("FHRPREPARETIME", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            columns.Add(new SummaryField("FHRWORKTIME", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            columns.Add(new SummaryField("FMACPREPARETIME", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            columns.Add(new SummaryField("FMACWORKTIME", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            columns.Add(new SummaryField("FTOTALTIME", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return columns;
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
            condition.SelectYear = customFilter.GetValue<int>("Year");
            condition.SelectPeriod = customFilter.GetValue<int>("Period");
            condition.StartCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTCOSTCID"));
            condition.EndCostCenter = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDCOSTCID"));
            // Order numbers are read as plain strings, while cost centre and product are wrapped
            // in NumberNameId so their Number can be compared.
            condition.StartProOrderNo = customFilter.GetValue<string>("STARTPROORDERID");
            condition.EndProOrderNo = customFilter.GetValue<string>("ENDPROORDERID");
            condition.StartProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("STARTMATERIALID"));
            condition.EndProduct = new NumberNameId(customFilter.GetValue<DynamicObject>("ENDMATERIALID"));
            var proorderTypeStr = customFilter.GetValue<string>("PROORDERTYPE");
            // With no order type chosen, ProOrderTypeStr is left as it was, and GetCustomerFilter
            // then adds no type clause.
            if (string.IsNullOrWhiteSpace(proorderTypeStr))
            {
                return condition;
            }
            var types = proorderTypeStr.Split(',');
            // Each comma-separated type is quoted with inner quotes doubled, ready for an IN list,
            // e.g. A,B'C becomes 'A','B''C'.
            condition.ProOrderTypeStr = string.Join(",", types.Select(t => "'" + t.Replace("'", "''") + "'"));

            return condition;
        }

        /// <summary>
        /// 报表自定义过滤条件
        /// </summary>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            this.FilterCondition = ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            // An invalid condition skips all custom clauses and falls back to the base filter.
            if (!FilterCondition.IsValid())
            {
                return base.GetCustomerFilter(filter);
            }
            //授权
            var orgIds = CommonFunction.GetOrgIdsdByAccountOrgId(this.Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);
            this.AuthorOrgIds = orgIds;           

            // The period's dates are read from the startDate and endDate entries of the returned
            // result for the chosen policy, year and period.
            var next = CommonFunction.GetPeriodDateNext(base.Context, FilterCondition.AcntPolicyId, FilterCondition.SelectYear, FilterCondition.SelectPeriod);
            var startDate = Convert.ToDateTime(next["startDate"]);
            var endDate = Convert.ToDateTime(next["endDate"]);
            //注意此处，SQLServer数据库时间查询效率不高，需要注意先将时间格式改成“yyyy-MM-dd”格式
            var start = "{ts'" + startDate.ToString("yyyy-MM-dd") + "'}";
            var end = "{ts'" + endDate.ToString("yyyy-MM-dd") + "'}";

            var filterStr = new StringBuilder();
            // The range is half-open: rows on the start date count, and rows on the end date are
            // left out.
            filterStr.AppendFormat(" FBIZORGID in ({0}) and FDate>={1} and FDate< {2} ", string.Join(",", orgIds), start, end);
            //成本中心（始）
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenter.Number))
            {
                filterStr.AppendFormat("AND FCOSTCENTERID.FNumber >= '{0}' ", FilterCondition.StartCostCenter.Number.Replace("'", "''"));
            }
            //成本中心（末）
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenter.Number))
            {
                filterStr.AppendFormat("AND FCOSTCENTERID.FNumber <= '{0}' ", FilterCondition.EndCostCenter.Number.Replace("'", "''"));
            }
            //生产订单号（始）
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProOrderNo))
            {
                // Order numbers are compared as text, so the range follows string order rather
                // than numeric order.
                filterStr.AppendFormat("AND FPROORDERNO >= '{0}' ", FilterCondition.StartProOrderNo.Replace("'", "''"));
            }
            //生产订单号（末）
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProOrderNo))
            {
                filterStr.AppendFormat("AND FPROORDERNO <= '{0}' ", FilterCondition.EndProOrderNo.Replace("'", "''"));
            }
            //产品（始）
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProduct.Number))
            {
                filterStr.AppendFormat("AND FPRODUCTID.FNumber >= '{0}' ", FilterCondition.StartProduct.Number.Replace("'", "''"));
            }
            //产品（末）
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProduct.Number))
            {
                filterStr.AppendFormat("AND FPRODUCTID.FNumber <= '{0}' ", FilterCondition.EndProduct.Number.Replace("'", "''"));
            }
            //生产订单类型
            if (!string.IsNullOrWhiteSpace(FilterCondition.ProOrderTypeStr))
            {
                filterStr.AppendFormat("AND FPROORDERTYPE IN ({0}) ", FilterCondition.ProOrderTypeStr);
            }
            return filterStr.ToString();
        }
    }
}
