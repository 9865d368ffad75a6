/*
 * Drives the filter form for the inventory in/out/stock detail report. It sets FCOMBOSTATUS to "C"
 * by default and registers a rule that locks and zeroes the stock organization, owner and stock
 * status when FDimType is "0". The expense-item range is enabled from the accounting policy and
 * the FCHXEXPENSE box, and unticking that box clears the range. On OK, a non-paged query across
 * periods with no material filter is held back behind a Yes/No warning, and only Yes sends the
 * query to the parent view.
 */
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Model.CommonFilter;
using Kingdee.BOS.Model.ReportFilter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.HS.Common.BusinessEntity.Report;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.HS.Common.BusinessEntity.Report.SysReport;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 进销存明细表过滤界面
    /// </summary>
    [Description("进销存明细表过滤界面"), HotUpdate]
    public  class InOutStockDetailFilter : InOutStockRptFilterBase
    {
        /// <summary>
        /// 忽略查询的确认过滤
        /// </summary>
        private bool ignoreWarnning = false;

        protected override void SetDefaultValue()
        {
            base.SetDefaultValue();
            // Runs after the base defaults, so "C" replaces whatever status the base set.
            this.View.Model.SetValue("FCOMBOSTATUS", "C");
        }

        /// <summary>
        /// Registers CheckFDimType to run after FBillHead data binding, keyed on FDimType, so the
        /// stock fields are locked or unlocked each time values are bound.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //设置权限
            base.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterFieldDataBind, this.CheckFDimType,
                new string[] { "FDimType" });
        }

        /// <summary>
        /// Both expense-range fields start disabled. SetEnable(true) runs only when the policy id
        /// is non-zero and the service reports calculation by expense item. A zero id or a false
        /// answer leads to SetEnable(false).
        /// </summary>
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            this.View.GetControl("FEXPENID").Enabled = false;
            this.View.GetControl("FENDEXPENID").Enabled = false;
            if (acctPolicyId != 0)
            {
                if (CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId))
                {
                    SetEnable(true);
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

        protected override void SetEndYearPeriod()
        {
            SetYearNPeriod("FEndYear", "FEndPeriod");
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string fieldKey = e.Field.Key.ToUpperInvariant();
            switch (fieldKey)
            {
                case "FCHXEXPENSE":
                    // A blank or false box disables both range fields and clears them to "", so a
                    // hidden range cannot narrow the query.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")) && Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE")))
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
                    break;
            }
        }

        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            base.RebindYearPeriodComboxAfterTreeNodeClick();
            // After the tree node rebind, a null or blank FPagBasis falls back to "0".
            object value = this.View.Model.GetValue("FPagBasis");
            if (value == null || string.IsNullOrWhiteSpace(Convert.ToString(value)))
            {
                this.View.Model.SetValue("FPagBasis", "0");
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The warning path applies only to OK, matched in any letter case, and only when
            // FPagBasis is "2". Each early return below leaves the click uncancelled, so the query
            // goes ahead at once. For example, 2024/1 to 2024/3 with no material filter triggers
            // the prompt, while 2024/3 to 2024/3 does not.
            if (!e.Cancel && e.Key.Equals("FBTNOK", StringComparison.OrdinalIgnoreCase) && !ignoreWarnning)
            {
                if (Convert.ToString(this.View.Model.GetValue("FPagBasis")) == "2")
                {
                    //开始、结束年期为空时，取过滤面板上的默认值，这里不需要再做判断
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FPeriod")) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FEndPeriod")) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FYear")) ||
                        ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FEndYear")))
                    {
                        return;
                    }

                    //开始、结束年期一致不提示
                    if (Convert.ToInt32(this.View.Model.GetValue("FPeriod")) == Convert.ToInt32(this.View.Model.GetValue("FEndPeriod")) && Convert.ToInt32(this.View.Model.GetValue("FYear")) == Convert.ToInt32(this.View.Model.GetValue("FEndYear")))
                    {
                        return;
                    }

                     //物料过滤不提示错误信息
                    //物料字段存在数据（不一定过滤数据）直接查询数据（用户可不选过滤条件，会直接查询数据）
                    if (this.View.Model.GetValue(FMaterialID) != null || this.View.Model.GetValue(FEndMaterialID) != null)
                    {
                        return;
                    }
                    //过滤字段存在数据========start
                    if (this.Model is SysReportFilterModel)
                    {
                        // On a system report filter model, the filter string counts as a material
                        // filter when it mentions FMATERIALNUMBER or FMATERIALNAME as a plain
                        // substring.
                        FilterParameter filterParameter = (this.Model as SysReportFilterModel).GetFilterParameter();
                        if (filterParameter != null && !string.IsNullOrWhiteSpace(filterParameter.FilterString))
                        {
                            if (filterParameter.FilterString.Contains("FMATERIALNUMBER") || filterParameter.FilterString.Contains("FMATERIALNAME"))
                            {
                                return;
                            }
                        }
                    }
                    //过滤字段存在数据========end

                    e.Cancel = true;

                    // The user's answer arrives in the callback, so the click is cancelled before
                    // the prompt appears. Yes sends the action to the parent view and closes this
                    // form, while No leaves the form open.
                    string message = ResManager.LoadKDString("分页依据为不分页并且跨期查询时，将查询核算组织下过滤期间所有物料的单据，可能耗时较长（建议设置物料过滤精准查询），请确认是否继续？", "0034861000026639", SubSystemType.FIN, new object[0]);
                    this.View.ShowWarnningMessage(message, "", MessageBoxOptions.YesNo, x =>
                    {
                        if (x == MessageBoxResult.Yes)
                        {
                            this.View.SendDynamicFormAction(this.View.ParentFormView);
                            this.View.Close();
                        }
                    }, MessageBoxType.Plain);
                }
            }
        }
             
        /// <summary>
        /// A blank FCHXEXPENSE returns without changing any control. isCost sets whether the box
        /// can be used, and the range fields follow the box's current value. When isCost is false,
        /// the box is also set to false.
        /// </summary>
        private void SetEnable(bool isCost)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FCHXEXPENSE")))
            {
                return;
            }
            bool isChx = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));
            this.View.GetControl("FCHXEXPENSE").Enabled = isCost;
            this.View.GetControl("FEXPENID").Enabled = isChx;
            this.View.GetControl("FENDEXPENID").Enabled = isChx;
            if (!isCost)
            {
                this.View.Model.SetValue("FCHXEXPENSE", isCost);
            }
        }
        /// <summary>
        /// 设置仓库、所有者、仓库状态为累计时不可用
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="dy"></param>
        private void CheckFDimType(DynamicObject dyObject, object dy)
        {
            // Locking also sets the three fields to 0, so values picked earlier do not filter the
            // query. Any other FDimType re-enables the fields but does not restore their values.
            if (Convert.ToString(this.View.Model.GetValue("FDimType")).Equals("0"))
            {
                this.View.GetControl(FSTOCKORGID).Enabled = false;
                this.View.GetControl("FOwnerID").Enabled = false;
                this.View.GetControl("FSTOCKSTATUSID").Enabled = false;
                this.View.Model.SetValue(FSTOCKORGID, 0);
                this.View.Model.SetValue("FOwnerID", 0);
                this.View.Model.SetValue("FSTOCKSTATUSID", 0);
            }
            else
            {
                this.View.GetControl(FSTOCKORGID).Enabled = true;
                this.View.GetControl("FOwnerID").Enabled = true;
                this.View.GetControl("FSTOCKSTATUSID").Enabled = true;
            }
        }

    }

}
