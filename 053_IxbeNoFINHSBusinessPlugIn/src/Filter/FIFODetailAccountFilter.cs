/*
 * Filter form for the FIFO valuation detail report, building on AbstractHSFilter's accounting
 * setup. It links the end material to the start material and lifts organization isolation on the
 * multi-warehouse lookup. It also blocks confirm, save-scheme and save-as-scheme when the chosen
 * period's accounting run started before a configured enable date.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn.Filter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object.Acctg;
using IxbeNo.FIN.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.Core.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("先进先出法计价明细账过滤条件")]
    public class FIFODetailAccountFilter : AbstractHSFilter
    {
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            switch (e.Field.Key.ToUpperInvariant())
            {
                case FMaterialID:
                    // Choosing a start material passes the new value to SetMultiSelectView
                    // together with the end-material key.
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, FEndMaterialID);
                    break;
            }
        }

        /// <summary>
        /// 基础资料F7选中过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            string curFieldUpper = e.FieldKey.ToUpperInvariant();
            switch (curFieldUpper)
            {
                // The multi-warehouse field "FSTOCKIDS" lists warehouses of all organizations.
                case "FSTOCKIDS":
                    (e.DynamicFormShowParameter as ListShowParameter).IsIsolationOrg = false;
                    break;
            }
        }

        /// <summary>
        /// 界面工具栏单击,判断版本核算情况
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (!e.Cancel)
            {
                // The check runs only when no earlier handler has cancelled; OK is refused when
                // CheckIsEnabled fails.
                switch (e.Key.ToUpperInvariant())
                {
                    case "FBTNOK":
                        e.Cancel = !CheckIsEnabled();
                        break;
                }
            }
        }

        public override void ToolBarItemClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BarItemClickEventArgs e)
        {
            base.ToolBarItemClick(e);
            if (!e.Cancel)
            {
                switch (e.BarItemKey.ToUpperInvariant())
                {
                    // Save and save-as of a scheme are refused under the same check, so a blocked
                    // period cannot be stored in a scheme.
                    case "SAVESCHEME"://保存方案  
                        e.Cancel = !CheckIsEnabled();
                        break;
                    case "SAVEASSCHEME":// 另存为方案
                        e.Cancel = !CheckIsEnabled();
                        break;
                }
            }
        }

        private bool CheckIsEnabled()
        {
            DateTime tipDate = DateTime.MaxValue;
            string strEnableDate = CommonServiceHelper.GetSysProfileKeyValue(this.Context, 0, 0, 0, "HS", "FIFODETAILRPTENABLEDATE");
            // An empty or unparsable profile value makes the check pass, leaving the report
            // enabled.
            if (!string.IsNullOrWhiteSpace(strEnableDate) && DateTime.TryParse(strEnableDate, out tipDate))
            {
                // Once an enable date exists, a missing year or period refuses the action without
                // any message.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FYEAR)) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FPERIOD)))
                {
                    return false;
                }
                int AcctYear = Convert.ToInt32(this.View.Model.GetValue(FYEAR));
                int AcctPeriod = Convert.ToInt32(this.View.Model.GetValue(FPERIOD));
                long AcctgID = CommonServiceHelper.GetAcctgID(Context, this.AcctSysID, AcctOrgID, this.AcctPolicyID, AcctYear, AcctPeriod);
                Hs_OutAcctgTable AcctgObj = CommonServiceHelper.GetOutAcctgTable(Context, AcctgID);
                // Example with enable date D: a run starting before D warns and returns false. A
                // run starting on or after D, no run record, or a MinValue start date returns
                // true.
                if ((AcctgObj != null) && (AcctgObj.AcctgStartDate != DateTime.MinValue) && (AcctgObj.AcctgStartDate < tipDate))
                {
                    string strTips = ResManager.LoadKDString("当前报表依赖核算结果数据，查询的期间是历史版本核算的结果，未记录报表所需数据，建议重新核算后再查看！", "0034861000026009", SubSystemType.FIN, new object[0]);
                    this.View.ShowWarnningMessage(strTips, "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return false;
                }
                return true;
            }
            return true;
        }
    }
}
