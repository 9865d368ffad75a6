/*
 * Adjusts a stock costing detail report filter. The expense detail option follows the chosen
 * accounting policy, and the bill sequence field can be used only while a bill number is entered.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 存货核算明细报告过滤条件
    /// </summary>
    [Description("存货核算明细报告过滤条件")]
    public class HSDetailReportFilter:AbstractHSFilter
    {       
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Bill number and sequence are checked again after each new data load and each bill number
            // change, so a blank bill number never leaves a sequence value in place.
            this.View.RuleContainer.AddPluginRule("FBillHead", RaiseEventType.AfterCreateNewData | RaiseEventType.ValueChanged, this.CheckBillNo, "FBILLNO");
        }

        //根据会计政策控制费用项目是否显示
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            // With a policy, the expense detail option is enabled only when that policy calculates
            // by expense item. With no policy it is disabled and also set to false, so a disabled
            // option cannot stay checked.
            if (acctPolicyId!=0)
            {
                bool isCalByExpenItem = CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId);
                this.View.GetControl("FShowExpDetail").Enabled = isCalByExpenItem;
            }
            else
            {
                this.View.GetControl("FShowExpDetail").Enabled = false;
                this.View.Model.SetValue("FShowExpDetail", false);
            }
        }

        private void CheckBillNo(DynamicObject dyObject, object dy)
        {
            // A blank bill number disables the sequence field and sets it to 0; any entered number
            // enables the field without changing its value.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue("FBILLNO")))
            {
                this.View.GetControl("FSEQID").Enabled = false;
                this.View.Model.SetValue("FSEQID", 0);
            }
            else
            {
                this.View.GetControl("FSEQID").Enabled = true;
            }
        }
    }
}
