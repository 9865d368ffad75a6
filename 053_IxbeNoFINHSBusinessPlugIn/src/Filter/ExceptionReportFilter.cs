/*
 * Extends the estimated-receipt difference report's filter page. The expense-difference and
 * total-difference checkboxes are kept from both being on. The expense box is cleared or disabled
 * depending on the policy. When the page is opened from a workbench, the parent's system,
 * organization and policy ids are copied into this view's open parameters before the base defaults
 * run.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 暂估入库差异及出库明细表
    /// </summary>
    public class ExceptionReportFilter : AbstractHSFilter
    {
        /// <summary>
        /// 字段的数据变更
        /// </summary>
        /// <param name="e">参数</param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key.ToUpperInvariant()) // 表单标识
            {
                case "FCHXEXPENSE": // 核算差异出库-费用差异
                    // Checking one box clears the other, while unchecking leaves the other alone.
                    // Through these handlers both boxes may be off, but they are never both on.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue("FCHXEXPENSE")) && Convert.ToBoolean(View.Model.GetValue("FCHXEXPENSE")))
                    {
                        this.View.Model.SetValue("FCHXTotal", false);
                    }
                    break;
                case "FCHXTOTAL":
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue("FCHXTOTAL")) && Convert.ToBoolean(View.Model.GetValue("FCHXTOTAL")))
                    {
                        this.View.Model.SetValue("FCHXEXPENSE", false);
                    }

                    break;
            }
        }

        /// <summary>
        /// 显示费用差异核选
        /// </summary>
        /// <param name="acctPolicyId">会计政策ID</param>
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            if (acctPolicyId != 0)
            {
                // With a policy, a checked expense box is cleared when the policy does not
                // calculate by expense item, but the box stays enabled.
                bool chxByItem = CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.GetValue("FCHXEXPENSE")) && !chxByItem && Convert.ToBoolean(View.Model.GetValue("FCHXEXPENSE")))
                {
                    View.Model.SetValue("FCHXEXPENSE", false);
                }
            }
            else
            {
                // With no policy, the box is disabled as well as cleared.
                this.View.GetControl("FCHXEXPENSE").Enabled = false;
                this.View.Model.SetValue("FCHXEXPENSE", false);
            }
        }

        /// <summary>
        /// 设置默认值
        /// </summary>
        protected override void SetDefaultValue()
        {
            //如果是从工作台打开的话，拿工作台传进来的值
            if (this.View.ParentFormView != null && this.View.ParentFormView.OpenParameter.GetCustomParameter<bool>("isFromWorkbench", false))
            {
                // A value the parent did not supply is read as 0 and copied as 0.
                var acctSystemId = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("acctSystemID", 0);
                var finOrgId = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("finOrgID", 0);
                var acctPolicyId = this.View.ParentFormView.OpenParameter.GetCustomParameter<long>("acctPolicyId", 0);
                this.View.OpenParameter.SetCustomParameter("acctSysId", acctSystemId);
                this.View.OpenParameter.SetCustomParameter("acctOrgId", finOrgId);
                this.View.OpenParameter.SetCustomParameter("acctPolicyId", acctPolicyId);
            }
            // The base defaults run only after the copy, so any base logic that reads these open
            // parameters sees the workbench values.
            base.SetDefaultValue();
        }
    }
}
