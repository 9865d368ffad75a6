/*
 * Runs the filter screen of the miscellaneous in/out stock detail report, where a radio group
 * switches between a year-period range and a date range. The defaults fill an empty date range
 * with the last month, replace zero amount bounds and show the period controls.
 * FRadioGroupDatachange then shows one pair of controls and hides the other whenever the radio, a
 * tree node or the year/period rebinding changes. On OK, ButtonClick checks only the active range.
 * The show-expense checkbox, usable only under expense-item costing, enables or clears the
 * expense-item range.
 */
using System;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.Common.Utils;
using IxbeNo.FIN.ServiceHelper;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("杂项出入库明细表过滤条件插件")]
    public class OtherInOutStockRptFilter:AbstractHSFilter
    {
        #region 初始化

        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // Status "C" is set on every defaulting pass.
            this.View.Model.SetValue("FCOMBOSTATUS", "C");
            var now = TimeServiceHelper.GetSystemDateTime(this.Context);
            // Each date is filled only when it is empty, so a stored range is kept. The start
            // becomes midnight one month before the server time, and the end becomes the last
            // second of today.
            if (this.Model.GetValue("FStareDate") == null)
            {
                this.View.Model.SetValue("FStareDate", now.AddMonths(-1).ToString("yyyy/MM/dd") + " 00:00:00");
            }

            if (this.Model.GetValue("FEndDate") == null)
            {
                this.View.Model.SetValue("FEndDate", now.ToString("yyyy/MM/dd") + " 23:59:59");
            }

            // Only an explicit zero bound is replaced: -9999999999999 for the start and
            // +9999999999999 for the end. An empty amount stays empty.
            if(!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FStartAmount")))
            {
                if(Convert.ToDecimal(this.View.Model.GetValue("FStartAmount"))==0)
                    this.View.Model.SetValue("FStartAmount", -9999999999999);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FEndAmount")))
            {
                if (Convert.ToDecimal(this.View.Model.GetValue("FEndAmount")) == 0)
                    this.View.Model.SetValue("FEndAmount", +9999999999999);
            }


            //0-期间，1-日期
            FRdPeriodChecked();
        }
        #endregion
        private void SetEnable(bool isCost)
        {
            // An empty checkbox value leaves every control as it is.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
            {
                return;
            }
            var chxExpense = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
            // 1、“显示费用项目”复选框只有在“作为费用项目成本计算”复选框打钩后才可选中，否则灰显且默认不打钩
            this.View.GetControl("FCHXEXPENSE").Enabled = isCost;
            this.View.GetControl("FEXPENID").Enabled = chxExpense;
            this.View.GetControl("FENDEXPENID").Enabled = chxExpense;
            if (!isCost)
            {
                this.View.Model.SetValue("FCHXEXPENSE", isCost);
            }
        }

        #region 值发生改变
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant())
            {
                // The radio switch and the expense checkbox each hand off to their own helper.
                case "FRADIOGROUP":
                    FRadioGroupDatachange();
                    break;
                case "FCHXEXPENSE":
                    FExpenseChange();
                    break;
            }
        }

        public override void BindYearPeriodAfterTreeNodeClick(long acctSystemId, long acctOrgId, long acctPolicyId, string yearKey, string periodKey)
        {
            base.BindYearPeriodAfterTreeNodeClick(acctSystemId, acctOrgId, acctPolicyId, yearKey, periodKey);
            // Visibility is refreshed after each year/period binding, since binding runs on
            // tree-node clicks.
            FRadioGroupDatachange();
        }

        #endregion

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            switch (e.FieldKey.ToUpperInvariant())
            {
                case "FSRCBILLTYPEID":
                    // The source bill type lookup is limited to two forms, giving FBILLFORMID in
                    // ('STK_MisDelivery','STK_MISCELLANEOUS' ).
                    StringBuilder sbfilter=new StringBuilder(" FBILLFORMID in (");
                    sbfilter.AppendFormat("'{0}','{1}' )","STK_MisDelivery", "STK_MISCELLANEOUS");

                    e.ListFilterParameter.Filter = sbfilter.ToString();
                    break;

            }
            // Both stock number fields use the multi-organization lookup and do not filter by used
            // status.
            if (e.FieldKey.ToUpperInvariant() == "FSTARTSTOCKNUMBER" || e.FieldKey.ToUpperInvariant() == "FENDSTOCKNUMBER")
            { 
                CommonBusinessUtils.UseMutiOrg(this.Context, this.AcctSysID, this.AcctOrgID, e, e.FieldKey.ToUpperInvariant());
                e.IsShowUsed = false;
            }
        }

        #region 设置截止期

        protected override void SetEndYearPeriod()
        {
            SetYearNPeriod("FENDYEAR", "FEndPeriod");
        }
        #endregion

        /// <summary>
        /// 点击按钮
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            //如果没有触发被取消，才进行期间的判断
            if (!e.Cancel && e.Key.ToUpperInvariant() == "FBTNOK")
            {
                // With no radio value, neither range is checked and OK goes ahead.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FRadioGroup")))
                {
                    return;
                }
                var type = Convert.ToInt32(this.View.Model.GetValue("FRadioGroup"));
                // Radio value 0 checks the period range, and any other value checks the date
                // range. A failed check shows a notice and cancels OK.
                if (type == 0)
                {
                    e.Cancel = !CheckPeriod();
                }
                else
                {
                    e.Cancel = !CheckDate();
                }
            }
        }

        /// <summary>
        /// 检查期间
        /// </summary>
        /// <returns></returns>
        private bool CheckPeriod()
        {
            var startyear = Convert.ToInt32(this.Model.GetValue("FYear"));
            var startPeriod = Convert.ToInt32(this.Model.GetValue("FPeriod"));
            var endYear = Convert.ToInt32(this.Model.GetValue("FENDYEAR"));
            var endPeriod = Convert.ToInt32(this.Model.GetValue("FEndPeriod"));

            // Years are compared first, and periods only within the same year. For example, year 1
            // period 12 to year 2 period 1 passes, while year 2 period 3 to year 2 period 2 fails.
            if (startyear > endYear || (startyear == endYear && startPeriod > endPeriod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN), MessageBoxType.Notice);
                return false;
            }

            return true;
        }

        private bool CheckDate()
        {
            // If either date is empty, the check passes.
            if (this.Model.GetValue("FStareDate") != null && this.Model.GetValue("FEndDate") != null)
            {
                var startyear = Convert.ToDateTime(this.Model.GetValue("FStareDate"));
                var endYear = Convert.ToDateTime(this.Model.GetValue("FEndDate"));
                if (startyear > endYear)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("结束时间不能小于开始时间！", "003043000018314", SubSystemType.FIN), MessageBoxType.Notice);
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// 是否显示费用项目复选框改变
        /// </summary>
        private void FExpenseChange()
        {
            // The checkbox value is compared as the text "True". Any other value disables the
            // range and clears both expense IDs.
            if (Convert.ToString(this.View.Model.GetValue("FCHXEXPENSE")) == "True")
            {
                this.View.GetControl("FEXPENID").Enabled = true;
                this.View.GetControl("FENDEXPENID").Enabled = true;
            }
            else
            {
                this.View.GetControl("FEXPENID").Enabled = false;
                this.View.GetControl("FENDEXPENID").Enabled = false;
                this.View.Model.SetValue("FEXPENID", "");
                this.View.Model.SetValue("FENDEXPENID", "");
            }
        }

        /// <summary>
        /// 选择切换
        /// </summary>
        private void FRadioGroupDatachange()
        {
            var type = Convert.ToString(this.View.Model.GetValue("FRadioGroup"));
            // Only "0" selects periods. An empty or other value shows the date range.
            if (type == "0")
            {
                FRdPeriodChecked();
            }
            else
            {
                FRdDataChecked();
            }
        }
        /// <summary>
        /// 期间选择
        /// </summary>
        private void FRdPeriodChecked()
        {
            // Both year and both period controls are shown and both date controls hidden.
            // FRdDataChecked does the reverse.
            this.View.GetControl("FYear").Visible = true;
            this.View.GetControl("FENDYEAR").Visible = true;
            this.View.GetControl("FPeriod").Visible = true;
            this.View.GetControl("FEndPeriod").Visible = true;
            this.View.GetControl("FStareDate").Visible = false;
            this.View.GetControl("FEndDate").Visible = false;
        }
        /// <summary>
        /// 日期选择
        /// </summary>
        private void FRdDataChecked()
        {
            this.View.GetControl("FYear").Visible = false;
            this.View.GetControl("FENDYEAR").Visible = false;
            this.View.GetControl("FPeriod").Visible = false;
            this.View.GetControl("FEndPeriod").Visible = false;
            this.View.GetControl("FStareDate").Visible = true;
            this.View.GetControl("FEndDate").Visible = true;
        }

        /// <summary>
        /// 取账簿费用项目成本计算方式
        /// </summary>
        /// <param name="acctPolicyId"></param>
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            // The range is disabled first, and only SetEnable can turn it back on, when the
            // checkbox is ticked.
            this.View.GetControl("FEXPENID").Enabled = false;
            this.View.GetControl("FENDEXPENID").Enabled = false;
            if (acctPolicyId != 0)
            {
                var isCost = IxbeNo.FIN.ServiceHelper.CommonServiceHelper.GetIsCalByExpenItem(Context, acctPolicyId);
                if (isCost)
                {
                    SetEnable(isCost);
                }
                else
                {
                    SetEnable(false);
                }
            }
            else
            {
                SetEnable(false);
            }
        }

        #region 重新加载查询参数

        /// <summary>
        /// 重新加载查询参数
        /// </summary>
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            //将初始期间的值绑定到界面上默认带出期间
            base.BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, "FYear", "FPeriod");
            // The base binding is called directly for the start pair and the end pair, so this
            // class's override does not refresh per pair. FRadioGroupDatachange runs once at the
            // end, and the base version of this method is not called.
            base.BindYearPeriodAfterTreeNodeClick(this.AcctSysID, this.AcctOrgID, this.AcctPolicyID, "FEndYear", "FEndPeriod");
            FRadioGroupDatachange();
        }
        #endregion
    }
}
