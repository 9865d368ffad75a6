/*
 * Filter form for the stock change summary report. After the base defaults run, it sets defaults
 * for summary type, posting status and the ending year and period. It also refreshes the ending
 * period list whenever the ending year changes. The period picked for a new year is the system's
 * current period when that year is the current one, otherwise the first period returned for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Core.BusinessFlow;
using System.ComponentModel;
using Kingdee.BOS.Util;
namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 存货异动汇总表插件过滤界面插件
    /// </summary>
    [Description("存货异动汇总表过滤界面插件")]

    public class StockChangeReportFilter : InOutStockRptFilterBase
    {
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // 默认汇总方式为：多帐簿合并
            this.View.Model.SetValue("FCOMBOTotalType", 0);
            // 过账状态默认全部
            this.View.Model.SetValue("FCOMBOSTATUS", "C");
            // The ending year and period are read before SetEndYearPeriod runs, so they reflect
            // what the base defaults left.
            string strEndYear = Convert.ToString(this.View.Model.GetValue("FEndYear"));
            string strEndPeriod = Convert.ToString(this.View.Model.GetValue("FEndPeriod"));
            if (AcctPolicyID != 0)
            {
                CommonServiceHelper.GetIsCalByExpenItem(base.Context, AcctPolicyID);
            }
            // DisplayExpenChx is overridden below with an empty body, so this branch has no effect
            // in this filter.
            if (string.IsNullOrWhiteSpace(strEndYear) || string.IsNullOrWhiteSpace(strEndPeriod))
                this.DisplayExpenChx(AcctPolicyID);
            // 设置会计期间
            this.SetEndYearPeriod();
        }

        protected override void DisplayExpenChx(long acctPolicyId)
        {
        }
        protected override void SetEndYearPeriod()
        {
            // Both ending combos are filled through the base SetYearNPeriod using this filter's
            // FEndYear and FEndPeriod keys.
            base.SetYearNPeriod("FEndYear", "FEndPeriod");
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                // 结束年
                case "FENDYEAR":
                    int strYearPreiod, strPreiod;
                    string txtEndYear;
                    strYearPreiod = 0;
                    strPreiod = 0;
                    txtEndYear = Convert.ToString(this.View.Model.GetValue("FEndYear"));
                    // A blank or zero year returns from the whole handler, leaving the period list
                    // and value as they were.
                    if (string.IsNullOrEmpty(txtEndYear) || Convert.ToInt32(txtEndYear) == 0)
                    {
                        return;
                    }
                    CommonBusinessUtils.GetSystemCurYearPeriod(base.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, out strYearPreiod, out strPreiod);
                    List<string> periodList;
                    periodList = CommonServiceHelper.GetAccountPeriod(base.Context, this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, Convert.ToInt32(txtEndYear), true, "HS");
                    this.BindComboxByKey(periodList, "FEndPeriod");
                    // The period is reset to 0 first, clearing the previous choice before a value
                    // from the rebound list is set.
                    this.Model.SetValue("FEndPeriod", 0);
                    // The years are compared as strings. Example: if the system's current period
                    // is period 5 of the selected year, FEndPeriod becomes 5. For any other year
                    // it takes the first listed period, or null when the list is empty.
                    if (strYearPreiod.ToString() == txtEndYear)
                    {
                        this.Model.SetValue("FEndPeriod", strPreiod);
                    }
                    else
                    {
                        this.Model.SetValue("FEndPeriod", periodList.FirstOrDefault());
                    }
                    break;
            }
        }
        /// <summary>
        /// 设置是否计算费用科目
        /// </summary>
        /// <param name="isExpCal"></param>
        private void SetEnable(bool isExpCal)
        {
        }
    }
}
