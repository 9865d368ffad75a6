/*
 * Drives the filter form for a cost-accounting bill list. On initialize it registers a rule that
 * locks the error-cost option whenever target cost is not shown. Defaults turn zero amount bounds
 * into very wide ones, and the FOnlyShowColRow option stays disabled until the FByOwnerSrcBill box
 * is ticked. Lookups are narrowed to valid bill types, and lot and BOM lookups are allowed across
 * organizations. Pressing OK is refused when the end year/period or end date comes before the
 * start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity.Report;
using IxbeNo.FIN.HS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 核算单据列表过滤界面
    /// </summary>
    [Description("暂估核算单据列表过滤界面")]
    public  class HSBillListFilter : AbstractHSFilter
    {
        /// <summary>
        /// Registers SetTargetCostField to run after FBillHead data binding, with FIsShowTargetCost
        /// as the field it depends on, so the lock follows that flag every time values are bound.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //设置权限
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterFieldDataBind, this.SetTargetCostField,
                new string[] { "FIsShowTargetCost" });
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Runs the check only when the base handler has not already cancelled and the key is
            // FBTNOK in any letter case. A failed CheckPeriod cancels the click, so the form stays
            // open with the message shown.
            if(!e.Cancel && e.Key.ToUpperInvariant() == "FBTNOK")
            {
                e.Cancel =  !CheckPeriod();
            }
        }
        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // A stored bound of exactly zero is treated as unset and replaced with a sentinel, so
            // the amount range covers every value. For example, FAmount 0 becomes -9999999999999
            // and FEndAmount 0 becomes 9999999999999, while a user value such as 500 is kept. Null
            // or blank values are left alone.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FAmount")) && Convert.ToDecimal(this.View.Model.GetValue("FAmount")) == 0)
            {
                this.View.Model.SetValue("FAmount", -9999999999999);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FEndAmount")) && Convert.ToDecimal(this.View.Model.GetValue("FEndAmount")) == 0)
            {
                this.View.Model.SetValue("FEndAmount", 9999999999999);
            }
            // FOnlyShowColRow starts disabled, and only ticking FByOwnerSrcBill in DataChanged
            // enables it.
            this.View.GetControl("FOnlyShowColRow").Enabled = false;
        }
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch(e.Field.Key.ToUpperInvariant())
            {
                case("FBYOWNERSRCBILL"):
                    //是否指定所有者原表单无值时，不做后续处理
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FByOwnerSrcBill")))
                    {
                        return;
                    }
                    // A blank value has already returned without touching the control. True
                    // enables FOnlyShowColRow, and false disables it and clears it.
                    if (Convert.ToBoolean(this.View.Model.GetValue("FByOwnerSrcBill")))
                    {
                        SetControlEnable(true);
                    }
                    else
                    {
                        SetControlEnable(false);
                    }
                    break;
                //生产批号
                case "FLOTIDS":
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, "FENDLOTID");
                    break;
                //bom版本
                case "FBOMIDS":
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, "FENDBOMID");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Lot and BOM lookups, both the start and end fields, turn off organization isolation in
        /// the list so entries from other organizations can be picked.
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey.ToUpperInvariant())
            {
                //单据类型
                case "FSRCBILLTYPEID":
                    // The bill types offered depend on the document status chosen on the form and
                    // on the current accounting system and organization.
                    string status = Convert.ToString(this.View.Model.GetValue("FDocumentStatus"));
                    List<string> billTypes = HSBillReportServiceHelper.GetAllHSBillTypeID(this.Context, this.AcctSysID, this.AcctOrgID, status);
                    // Each type is quoted and followed by a comma, and the closing '0' absorbs the
                    // last comma. For ["A","B"] the filter becomes " FBillTypeID in ('A','B','0'
                    // )". An empty list gives " FBillTypeID in ('0' )".
                    StringBuilder filterString = new StringBuilder(" FBillTypeID in (");
                    foreach (string item in billTypes)
                    {
                        filterString.AppendFormat("\'{0}\',", item);
                    }
                    filterString.Append("'0' )");
                    e.ListFilterParameter.Filter = filterString.ToString();
                    break;
                //生产批号,bom版本
                case "FLOTIDS":
                case "FENDLOTID":
                case "FBOMIDS":
                case "FENDBOMID":
                    ((ListShowParameter)e.DynamicFormShowParameter).IsIsolationOrg = false;
                    break;
            }
        }
        protected override void SetEndYearPeriod()
        {
            SetYearNPeriod("FEndYear", "FEndPeriod");
        }
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            base.RebindYearPeriodComboxAfterTreeNodeClick();
            // If either end value is blank, the start year and period are copied into both end
            // fields. Otherwise the end combos are rebound for the current accounting system,
            // organization and policy.
            string endYear = Convert.ToString(this.View.Model.GetValue("FEndYear"));
            string endPeriod = Convert.ToString(this.View.Model.GetValue("FEndPeriod"));
            //结束年期为空时，将开始年期的值赋值结束年期
            if (string.IsNullOrWhiteSpace(endYear) || string.IsNullOrWhiteSpace(endPeriod))
            {
                string year = Convert.ToString(this.View.Model.GetValue("FYear"));
                string period = Convert.ToString(this.View.Model.GetValue("FPeriod"));
                this.View.Model.SetValue("FEndYear", year);
                this.View.Model.SetValue("FEndPeriod", period);
            }
            else
            {
                BindYearPeriodAfterTreeNodeClick(AcctSysID, AcctOrgID, AcctPolicyID, "FEndYear", "FEndPeriod");
            }
        }
        /// <summary>
        /// 设置是否可用性
        /// </summary>
        /// <param name="enable"></param>
        private void SetControlEnable(bool enable)
        {
            if (enable)
            {
                this.View.GetControl("FOnlyShowColRow").Enabled = true;
            }
            else
            {
                this.View.GetControl("FOnlyShowColRow").Enabled = false;
                // Disabling also resets the value to "False", so a tick set earlier cannot stay in
                // effect while the control is locked.
                this.View.Model.SetValue("FOnlyShowColRow", "False");
            }
        }
        private void SetTargetCostField(DynamicObject dyObject, object dy)
        {
            // The flag comes from the bound data object. Under the default scheme
            // FIsOnlyShowErrorCost is cleared first. The field is then enabled through the
            // "TargetCostLock" lock only when target cost is shown.
            bool showTargetCost = Convert.ToBoolean(dyObject["IsShowTargetCost"]);
            if(this.IsDefaultFilterScheme())
            {
                this.View.Model.SetValue("FIsOnlyShowErrorCost", false);
            }
            this.View.StyleManager.SetEnabled("FIsOnlyShowErrorCost", "TargetCostLock", showTargetCost);
        }
        /// <summary>
        /// 校验期间范围
        /// </summary>
        /// <returns></returns>
        private bool CheckPeriod()
        {
            // A null value converts to 0. Years are compared first and periods only within the
            // same year. Start 2023/12 with end 2024/1 passes, while 2024/3 with end 2024/2 fails.
            int year = Convert.ToInt32(this.Model.GetValue("FYear"));
            int period = Convert.ToInt32(this.Model.GetValue("FPeriod"));
            int endYear = Convert.ToInt32(this.Model.GetValue("FEndYear"));
            int endPeriod = Convert.ToInt32(this.Model.GetValue("FEndPeriod"));
            if (year > endYear || (year == endYear && period > endPeriod))
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束年期不能小于开始年期！", "003043000000481", SubSystemType.FIN, new object[0]));
                return false;
            }
            // A missing start date becomes DateTime.MinValue and a missing end date becomes
            // DateTime.MaxValue, so an open side of the range can never fail the comparison.
            object date = this.Model.GetValue("FDate");
            DateTime startDate = DateTime.MinValue;
            if (date != null)
            {
                startDate = Convert.ToDateTime(date);
            }
            object endDateValue = this.Model.GetValue("FEndDate");
            DateTime endDate = DateTime.MaxValue;
            if (endDateValue != null)
            {
                endDate = Convert.ToDateTime(endDateValue);
            }
            if (endDate < startDate)
            {
                this.View.ShowMessage(ResManager.LoadKDString("结束业务日期不能小于开始业务日期！", "0034861000024450", SubSystemType.FIN, new object[0]));
                return false;
            }
            return true;
        }
    }
}
