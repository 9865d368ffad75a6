/*
 * Abstract base for cost-management report services: it turns the report's custom filter into a
 * shared head condition and builds the report title lines from it. ConvertCustomFilterToCondition
 * copies the accounting system, organization, policy, selected year and period, and currency into
 * a CommonBillHeadCondition. It also looks up the current year and period, keeps the condition in
 * a private field and sets the activity-cost flag. GetReportTitles reads that stored condition, so
 * the conversion must run first or the titles come back empty. BuilderReportSqlAndTempTable calls
 * the InitCBParams hook before the base builder runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.CB.App.Core;
using IxbeNo.FIN.CB.Common.BusinessEntity;
using IxbeNo.FIN.CB.Common.BusinessEntity.FilterCondition;
using IxbeNo.FIN.Core;
using System;

namespace IxbeNo.FIN.CB.App.Report
{
    /// <summary>
    /// 成本管理通用报表底层位置
    /// </summary>
    public abstract class CBReportBaseService : AbstractCBReportService
    {
        /// <summary>
        /// 成本查询条件
        /// </summary>
        private CommonBillHeadCondition _filterCondition { get; set; }

        /// <summary>
        /// 是否包含期间
        /// </summary>
        protected bool HavePeriod { get; set; }
        /// <summary>
        /// 是否包含币别
        /// </summary>
        protected bool HaveCurrency { get; set; }
        /// <summary>
        /// 是否启用作业成本功能(存货范围的)
        /// 对于存货范围的报表 如果启用的话终止执行此报表
        /// </summary>
        protected bool HaveActivityCost { get; set; }
        /// <summary>
        /// 生成一些中间表，用于取数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(Kingdee.BOS.Core.Report.IRptParams filter,
            string tableName)
        {
            //初始化--各个报表不相同的参数
            InitCBParams();
            // InitCBParams runs first so a subclass can set flags such as HavePeriod and
            // HaveCurrency before the base class builds its SQL and temp tables.
            base.BuilderReportSqlAndTempTable(filter, tableName);
        }

        /// <summary>
        /// 重新获取报表表头信息
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitle = new ReportTitles();
            
            // If the condition was never stored, or is not valid, the title set is returned with
            // no entries.
            if (_filterCondition == null || !_filterCondition.IsValid())
            {
                return reportTitle;
            }
            DynamicObject customParams = filter.FilterParameter.CustomFilter;
            // Each title takes the Name of a referenced object, so this expects those references
            // to be filled in the custom filter.
            reportTitle.AddTitle("FACCTGSYSTEMNAME", customParams.GetValue<DynamicObject>("ACCTGSYSTEMID")["Name"].ToString());
            reportTitle.AddTitle("FACCTGORGNAME", customParams.GetValue<DynamicObject>("ACCTGORGID")["Name"].ToString());
            reportTitle.AddTitle("FACCTPOLICYNAME", customParams.GetValue<DynamicObject>("ACCTPOLICYID")["Name"].ToString());
            if (HavePeriod)
            {
                // A SelectYear of 0 counts as no stored period, so year and period are read again
                // from the custom filter and written back into the shared condition.
                if (_filterCondition.SelectYear == 0)
                {
                    //增加默认期间处理，当其为0时，需要重新赋值
                    _filterCondition.SelectYear = customParams.GetValue<int>("Year");
                    _filterCondition.SelectPeriod = customParams.GetValue<int>("Period");
                }
                // The localized pattern puts the selected year in place of {0} and the period in
                // place of {1}.
                reportTitle.AddTitle("FPERIOD",string.Format(ResManager.LoadKDString("{0}年{1}期", "003215000008917", Kingdee.BOS.Resource.SubSystemType.FIN), _filterCondition.SelectYear, _filterCondition.SelectPeriod));
            }
            if (HaveCurrency)
            {
                reportTitle.AddTitle("FCurrencyNAME", customParams.GetValue<DynamicObject>("CurrencyID")["Name"].ToString());
            }
            return reportTitle;
        }

        /// <summary>
        /// 获取核算体系、组织、核算期间过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="condition"></param>
        public override void ConvertCustomFilterToCondition(IRptParams filter,
            AbstractFilterCondition condition)
        {
            CommonBillHeadCondition cfilterCondition = condition as CommonBillHeadCondition;
            // When any part is null, or the condition is not a CommonBillHeadCondition, nothing is
            // stored and later titles stay empty.
            if (filter == null || filter.FilterParameter == null || 
                filter.FilterParameter.CustomFilter == null || cfilterCondition == null)
            {
                return;
            }
            DynamicObject customParams = filter.FilterParameter.CustomFilter;
            // The fields ending in _Id hold the numeric ids of the referenced objects, while the
            // fields without it hold the objects whose Name is used for titles.
            cfilterCondition.AcntSystemId = customParams.GetValue<long>("ACCTGSYSTEMID_Id");
            cfilterCondition.AcntOrgId = customParams.GetValue<long>("ACCTGORGID_Id");
            cfilterCondition.AcntPolicyId = customParams.GetValue<long>("ACCTPOLICYID_Id");
            //使用当前登录用户所在的会计体系获取当前期间
            Tuple<int, int> TupleYearPeriod = CommonFunction.GetSystemCurrYearPeriod(Context,
                cfilterCondition.AcntSystemId, cfilterCondition.AcntOrgId, cfilterCondition.AcntPolicyId, "HS");
            //获取当前会计年，会计期间
            cfilterCondition.CurYear = TupleYearPeriod.Item1;
            // Item1 of the lookup is the current year and Item2 the current period, fetched for
            // the chosen system, organization and policy with the "HS" key.
            cfilterCondition.CurPeriod = TupleYearPeriod.Item2;
            // The selected year and period are kept apart from the current ones, and either may be
            // 0.
            cfilterCondition.SelectYear = customParams.GetValue<int>("Year");
            cfilterCondition.SelectPeriod = customParams.GetValue<int>("Period");
            cfilterCondition.CurrencyId = customParams.GetValue<long>("CurrencyID_Id");
            // This must come before ActivityCostYesNo, which reads the ids through this field.
            _filterCondition = cfilterCondition;
            ActivityCostYesNo();
        }
        #region 私有虚方法
        /// <summary>
        /// 公用的参数初始化
        /// </summary>
        protected virtual void InitCBParams()
        {

        }

        /// <summary>
        /// 如果启用作业成本功能，则不可再执行此报表
        /// 只针对存货成本范围下的报表需使用此功能
        /// </summary>
        private void ActivityCostYesNo()
        {
            // This class sets the flag but does not read it itself.
            this.HaveActivityCost = 
                CBAppCommFunction.GetActivityCostYesNo(Context, _filterCondition.AcntSystemId, _filterCondition.AcntOrgId, _filterCondition.AcntPolicyId);
        }
        #endregion
    }
}
