/*
 * Adjusts the filter form of a report on abnormal end-of-period inventory balances. Choosing start
 * materials or start stocks updates the multi-select state of the matching end field. The same
 * state is applied again after the year and period are rebound. The expense option follows the
 * policy, and the stock organization lookup gets an extra condition appended to the base filter.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    [Description("期末库存维度异常余额整过滤界面插件")]
    public class HSInivExceptionBalanceRptFilter : AbstractHSFilter
    {
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Each start field change passes its new value to the helper that sets up the matching
            // end field.
            switch (e.Field.Key.ToUpperInvariant())
            {
                case FMaterialID:
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, FEndMaterialID);
                    break;
                case FSTOCKID:
                    CommonBusinessUtils.SetMultiSelectView(this.View, e.NewValue, FENDSTOCKID);
                    break;

                default:
                    break;
            }
        }
        public override void RebindYearPeriodComboxAfterTreeNodeClick()
        {
            // After the base rebinding, an end field loses multi-select when its start field holds
            // more than one entry. Both start fields must be non-empty, or nothing is changed.
            base.RebindYearPeriodComboxAfterTreeNodeClick();
            //如果条件为空，跳过绑定
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FMaterialID))
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.View.Model.GetValue(FSTOCKID)))
            {
                return;
            }
            var materialCollection = this.View.Model.GetValue(FMaterialID) as DynamicObjectCollection;
            if(!ListUtils.IsEmpty(materialCollection)&& materialCollection.Count > 1)
            {
                this.View.StyleManager.SetEnabled(FEndMaterialID, "MultiSelect", false);
            }
            var stockCollection = this.View.Model.GetValue(FSTOCKID) as DynamicObjectCollection;
            if (!ListUtils.IsEmpty(stockCollection) && stockCollection.Count > 1)
            {
                this.View.StyleManager.SetEnabled(FENDSTOCKID, "MultiSelect", false);
            }
        }
        //根据会计政策控制费用项目是否显示
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            // The expense option is enabled only when the policy calculates by expense item; with
            // no policy it is disabled and set to false.
            if (acctPolicyId != 0)
            {
                bool isCalByExpenItem = CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId);
                this.View.GetControl("FCHXEXPENSE").Enabled = isCalByExpenItem;
            }
            else
            {
                this.View.GetControl("FCHXEXPENSE").Enabled = false;
                this.View.Model.SetValue("FCHXEXPENSE", false);
            }
        }

        /// <summary>
        /// 按单据上下文扩展字段设置 基础资料字段的默认过滤条件
        /// </summary>
        protected override string GetFilter(string fieldKeyUpper)
        {
            // The stock organization condition is appended to the base filter, and " and " is
            // added only when both parts are non-blank. Example: base "A" and appended "B" give "A
            // and B", while an empty base gives just "B".
            string baseFilter = base.GetFilter(fieldKeyUpper);
            string appendFilter = string.Empty;
            switch (fieldKeyUpper)
            {
                // 库存组织过滤条件扩展
                case "FSTOCKORGIDS":
                    appendFilter = GetInStockOrgFilter();
                    break;
                default:
                    break;
            }
            string appendStr = !string.IsNullOrWhiteSpace(baseFilter) && !string.IsNullOrWhiteSpace(appendFilter)
                ? " and "
                : string.Empty;

            return baseFilter + appendStr + appendFilter;
        }
    }
}
