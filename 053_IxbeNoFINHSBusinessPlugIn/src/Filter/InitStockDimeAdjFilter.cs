/*
 * Filter plugin for the initial stock dimension adjustment form. The expense checkbox is enabled
 * only when the policy calculates by expense item, and toggling it shows or hides the expense
 * number and name columns. Lookups for accounting ranges and stock organizations extend the base
 * filter with their own conditions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Orm.DataEntity;
using Kg = Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn.Filter;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 调整期初库存维度界面过滤条件插件
    /// </summary>
    [Description("期初库存维度调整过滤界面插件")]
    public class InitStockDimeAdjFilter : AbstractHSFilter
    {

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // ChangeExpenses is run by the rule container whenever FCHXEXPENSE changes on the
            // header.
            this.View.RuleContainer.AddPluginRule("FBillHead",
               RaiseEventType.DataChanged,
               ChangeExpenses, "FCHXEXPENSE");
        }
        protected override void DisplayExpenChx(long acctPolicyId)
        {
            // With a policy, only the enabled state follows the policy and the current tick is
            // kept. Without one, the box is disabled and unticked.
            if (acctPolicyId != 0)
            {
                bool isExpCal = CommonServiceHelper.GetIsCalByExpenItem(this.Context, acctPolicyId);
                this.View.GetControl("FCHXEXPENSE").Enabled = isExpCal;
            }
            else
            {
                this.View.GetControl("FCHXEXPENSE").Enabled = false;
                this.View.Model.SetValue("FCHXEXPENSE", false);
            }
        }



        protected override string GetFilter(string fieldKeyUpper)
        {
            // Extra conditions apply only to the range and stock organization lookups; other keys
            // return the base filter unchanged.
            string filter = base.GetFilter(fieldKeyUpper);
            string filterInit = string.Empty; ;

            switch (fieldKeyUpper)
            {
                case "FACCTGRANGEIDS":
                    filterInit = this.GetAcctRangeFilter();
                    break;
                case "FSTOCKORGIDS":
                    filterInit = this.GetInStockOrgFilter();
                    break;
            }
            // " and " is inserted only when both parts are non-blank. Example: base "X" with extra
            // "Y" gives "X and Y", and an empty base with extra "Y" gives "Y".
            string condition = (!string.IsNullOrWhiteSpace(filter) && !string.IsNullOrWhiteSpace(filterInit)) ? " and " : string.Empty;

            return filter + condition + filterInit;

        }
        /// <summary>
        /// 控制费用项目管理编码和名称列的显示和隐藏
        /// </summary>
        void ChangeExpenses(DynamicObject dyObj, object obj)
        {
            // Nothing happens when the form has no show/hide control or the checkbox value is
            // empty.
            Kg.FieldShowHide fieldShowHide = this.View.GetControl<Kg.FieldShowHide>(CommonFilterConst.ControlKey_FieldShowHide);
            if (fieldShowHide != null)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace
                    (this.View.Model.GetValue("FCHXEXPENSE")))//当为空时，直接退出
                {
                    return;
                }
                bool chooseExpens = Convert.ToBoolean(this.View.Model.GetValue("FCHXEXPENSE"));

                ICommonFilterModelService filterModel = (ICommonFilterModelService)this.Model;
                // The two expense columns are located in the full column list by field name.
                ColumnField cfEXPENSE = filterModel.ColumnObject.AllFieldList.FirstOrDefault(i => i.FieldName == "FEXPENSENUMBER");
                ColumnField cfEXPENSEName = filterModel.ColumnObject.AllFieldList.FirstOrDefault(i => i.FieldName == "FEXPENSENAME");

                // Ticked shows both columns and clears the lock flag. Unticked hides them and sets
                // the lock flag.
                cfEXPENSE.IsFilterShowHideLock = !chooseExpens;
                cfEXPENSE.Visible = chooseExpens;

                cfEXPENSEName.IsFilterShowHideLock = !chooseExpens;
                cfEXPENSEName.Visible = chooseExpens;

                //不要忘记重新绑定筛选字段..
                filterModel.ColumnObject.SetFieldList(filterModel.ColumnObject.AllFieldList);
                //再重新设置里面选择隐藏的字段..
                fieldShowHide.SetShowHideFields(filterModel.ColumnObject.GetAllFieldList(true));
            }
        }
    }
}
