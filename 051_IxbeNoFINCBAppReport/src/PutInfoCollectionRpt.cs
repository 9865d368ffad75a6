/*
 * Builds a production input and output quantity report on top of the CB bill report base class by
 * turning the user's custom filter into a SQL WHERE fragment. ConvertCustomFilterToCondition reads
 * the filter form into a CommonBillRptCondition, and GetCustomerFilter stores it in
 * FilterCondition and builds the clause from it. GetReportTitles later reads that stored condition
 * to show the selected year and period. FQty is the quantity column: InitCBParams ties its decimal
 * places to the DecimalField parameter, and GetSummaryColumnInfo sums it.
 */
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using Kingdee.BOS;
using IxbeNo.FIN.CB.Common.Core;
using System.Data;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using Kingdee.BOS.JSON;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.SqlBuilder;
using System.Transactions;
using Kingdee.BOS.App.Data;
namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 生产日报投入产量表
    /// </summary>
    [Description("投入产量报表插件")]
    public class PutInfoCollectionRpt : AbstractCBBillReportService
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        private CommonBillRptCondition FilterCondition { get; set; }

        /// <summary>
        /// 会计期间
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Reads FilterCondition as stored by GetCustomerFilter, so that method must already
            // have run for this report request.
            ReportTitles reportTitles = base.GetReportTitles(filter);
            if (!FilterCondition.IsValid())
            {
                return reportTitles;
            }
            // Adds the period title only for a valid condition; for example, year 2024 and period
            // 3 are passed as the two arguments of the localized year and period format.
            reportTitles.AddTitle("FPERIOD", string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917",
                SubSystemType.FIN), FilterCondition.SelectYear, FilterCondition.SelectPeriod));
            return reportTitles;
        }

        protected override void InitCBParams()
        {
            base.InitCBParams();
            // Only FQty gets decimal control, and it uses the precision held under the
            // DecimalField parameter name.
            List<DecimalControlField> decimalFields = new List<DecimalControlField>();
            DecimalControlField numberField = new DecimalControlField()
            {
                //小数控制位数的字段名
                ByDecimalControlFieldName = "FQty",
                //自定义参数名
                DecimalControlFieldName = DecimalField,
            };
            decimalFields.Add(numberField);

            ReportProperty.DecimalControlFieldList = decimalFields;
        }

        /// <summary>
        /// 将sql查出来的结果集进行汇总，需要与ReportHeadManager汇总的字段做对应
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Summing FQty here is meant to match the summed field set up in the report header so
            // totals show under the quantity column.
            return new List<SummaryField>()
            {
                new SummaryField("FQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
            };
        }

        /// <summary>
        /// 获取自定义过滤条件
        /// </summary>
        /// <returns></returns>
        protected override string GetCustomerFilter(IRptParams filter)
        {
            // Stores the parsed condition in the property so GetReportTitles can reuse it without
            // parsing the filter again.
            this.FilterCondition = ConvertCustomFilterToCondition(filter) as CommonBillRptCondition;
            if (!FilterCondition.IsValid())
            {
                // An invalid condition adds no period, organization or range limits and falls back
                // to the base filter.
                return base.GetCustomerFilter(filter); ;
            }

            //当前组织
            AuthorOrgIds = new List<long>() { FilterCondition.AcntOrgId };
            //该账簿所有组织
            var orgIds = CommonFunction.GetOrgIdsdByAccountOrgId(Context, FilterCondition.AcntSystemId, FilterCondition.AcntOrgId);

            // Asks for the start and end dates of the selected year and period under the chosen
            // accounting policy; the result is a JSON object keyed by startDate and endDate.
            JSONObject dat = CommonFunction.GetPeriodDateNext(Context, FilterCondition.AcntPolicyId, FilterCondition.SelectYear, FilterCondition.SelectPeriod);


            DateTime fromDay = Convert.ToDateTime(dat["startDate"]);
            DateTime toDay = Convert.ToDateTime(dat["endDate"]);

            StringBuilder builder = new StringBuilder();

            // Only the date part is kept, in ODBC timestamp escape form, so any time of day in the
            // period dates is dropped.
            string startDate = "{ts'" + fromDay.ToString("yyyy-MM-dd") + "'}";
            string endDate = "{ts'" + toDay.ToString("yyyy-MM-dd") + "'}";

            // Restricts rows to every organization under the accounting org's book, not just the
            // one put in AuthorOrgIds. The upper bound is strict, so rows dated on the endDate day
            // are left out.
            builder.AppendFormat(" FBIZORGID in ({0}) and FDate>={1} and FDate< {2} ", string.Join(",", orgIds), startDate, endDate);

            // ProOrderTypeStr already holds a quoted, comma-separated list built by
            // ConvertCustomFilterToCondition, so it is placed inside IN as is.
            if (!string.IsNullOrWhiteSpace(FilterCondition.ProOrderTypeStr))
            {
                builder.AppendFormat(" and FPROORDERTYPE in ({0})", FilterCondition.ProOrderTypeStr);
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProOrderNo))
            {               
                // Order-number bounds compare as strings, and single quotes are doubled so the
                // value stays inside the SQL literal.
                builder.AppendFormat(" and FPROORDERNO >= '{0}'", FilterCondition.StartProOrderNo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProOrderNo))
            {
                builder.AppendFormat(" and FPROORDERNO <= '{0}'", FilterCondition.EndProOrderNo.Replace("'", "''"));
            }
            // Cost center and product bounds compare on the related FNumber code, so an empty
            // Number means that side of the range is open.
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartCostCenter.Number))
            {
                builder.AppendFormat(" and FCOSTCENTERID.FNumber >= '{0}'", FilterCondition.StartCostCenter.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndCostCenter.Number))
            {
                builder.AppendFormat(" and FCOSTCENTERID.FNumber <= '{0}'", FilterCondition.EndCostCenter.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.StartProduct.Number))
            {
                builder.AppendFormat(" and FPRODUCTID.FNumber >= '{0}'", FilterCondition.StartProduct.Number.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(FilterCondition.EndProduct.Number))
            {
                builder.AppendFormat(" and FPRODUCTID.FNumber <= '{0}'", FilterCondition.EndProduct.Number.Replace("'", "''"));
            }
            return builder.ToString();
        }

        /// <summary>
        /// 自定义过滤参数转过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override AbstractFilterCondition ConvertCustomFilterToCondition(IRptParams filter)
        {
            CommonBillRptCondition condition = new CommonBillRptCondition();
            // A missing filter gives an empty condition, which GetCustomerFilter then checks with
            // IsValid before using.
            if (filter == null || filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                return condition;
            }


            var query = filter.FilterParameter.CustomFilter;

            condition.AcntSystemId = query.GetValue<long>("ACCTGSYSTEMID_Id");
            condition.AcntOrgId = query.GetValue<long>("ACCTGORGID_Id");
            condition.AcntPolicyId = query.GetValue<long>("ACCTPOLICYID_Id");
            condition.SelectYear = query.GetValue<int>("Year");
            condition.SelectPeriod = query.GetValue<int>("Period");

            // Each base data reference is wrapped in NumberNameId so its code can be read through
            // Number when the range clauses are built.
            condition.StartCostCenter = new NumberNameId(query.GetValue<DynamicObject>("STARTCOSTCID"));
            condition.EndCostCenter = new NumberNameId(query.GetValue<DynamicObject>("ENDCOSTCID"));
            condition.StartProduct = new NumberNameId(query.GetValue<DynamicObject>("STARTMATERIALID"));
            condition.EndProduct = new NumberNameId(query.GetValue<DynamicObject>("ENDMATERIALID"));
            condition.StartProOrderNo = query.GetValue<string>("STARTPROORDERID");
            condition.EndProOrderNo = query.GetValue<string>("ENDPROORDERID");

            // With no order type chosen, ProOrderTypeStr is left unset and GetCustomerFilter adds
            // no order type clause.
            string proOrderType = query.GetValue<string>("PROORDERTYPE");//工单类型过滤条件
            if (string.IsNullOrWhiteSpace(proOrderType))
            {
                return condition;
            }
            var typeArr = proOrderType.Split(',');
            // Quotes each type for the IN list; for example, A,B becomes 'A','B', with any single
            // quote inside a value doubled.
            condition.ProOrderTypeStr = string.Join(",", typeArr.Select((t) => { return "'" + t.Replace("'", "''") + "'"; }));

            return condition;
        }


    }
}
