/*
 * Lets the user pick the conversion rule that a planned order release uses for each of three
 * targets: production orders, subcontract request orders and purchase requisitions. OnLoad queries
 * the enabled rules for each target. AfterBindData then loads them into three combo fields, which
 * is why the lists are built before the combos are filled. Confirm returns the form's data object,
 * carrying the chosen rule ids, to the parent and closes the form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 投放选择转换规则
    /// </summary>
    [Description("投放选择转换规则 - 表单")]
    public class ReleaseConvertRulesEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Rule items for each target are built in OnLoad and read in AfterBindData. They start
        /// empty, and a target with no rules leaves its combo untouched.
        /// </summary>
        List<EnumItem> ReleaseConvertMORules = new List<EnumItem>();
        List<EnumItem> ReleaseConvertRORules = new List<EnumItem>();
        List<EnumItem> ReleaseConvertPRRules = new List<EnumItem>();

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // 获取计划订单投放至生产订单、委外订单及请购单的转换规则。
            GetReleaseConvertRules();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // 给转换规则下拉框赋值。
            SetReleaseConvertRules();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are upper-cased before matching, so tbConfirm is recognised in any letter case.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBCONFIRM":
                    // 返回投放转换规则。
                    var result = new FormResult(this.View.Model.DataObject);
                    // The result is handed back before Close is called, while the form is still
                    // open.
                    this.View.ReturnToParentWindow(result);
                    View.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 获取计划订单投放至生产订单、委外订单及请购单的转换规则。
        /// </summary>
        private void GetReleaseConvertRules()
        {
            // 投放至生产订单转换规则。
            ReleaseConvertMORules = GetReleaseConvertRule("PRD_MO", "FReleaseMOConvertRule");
            // 投放至委外订单转换规则。
            ReleaseConvertRORules = GetReleaseConvertRule("SUB_SUBREQORDER", "FReleaseROConvertRule");
            // 投放至请购单转换规则。
            ReleaseConvertPRRules = GetReleaseConvertRule("PUR_Requisition", "FReleasePRConvertRule");
        }

        /// <summary>
        /// 设置计划订单投放至生产订单、委外订单及请购单的转换规则。
        /// </summary>
        private void SetReleaseConvertRules()
        {
            // 投放至生产订单转换规则。
            SetReleaseConvertRule("FReleaseMOConvertRule", ReleaseConvertMORules);
            // 投放至委外订单转换规则。
            SetReleaseConvertRule("FReleaseROConvertRule", ReleaseConvertRORules);
            // 投放至请购单转换规则。
            SetReleaseConvertRule("FReleasePRConvertRule", ReleaseConvertPRRules);
        }

        private List<EnumItem> GetReleaseConvertRule(string targetFormId, string cbFieldKey)
        {
            // When no rules are found, the caller gets an empty list, never null.
            var rules = new List<EnumItem>();
            // 查询的指定源单及目标单之间的转换规则。
            List<ConvertRuleElement> vRules = ConvertServiceHelper.GetConvertRules(Context, "PLN_PLANORDER", targetFormId);
            if(!ListUtils.IsEmpty(vRules))
            {
                var ruleList = new List<ConvertRuleElement>();
                // 展示成功启用的转换规则。
                foreach (var vrule in vRules)
                {
                    if (vrule.Status)
                    {
                        // 将默认规则至于首位。
                        if (vrule.IsDefault)
                        {
                            // Each default rule is inserted at the front. So with enabled rules A
                            // (default), B and C (default) in that order, the list becomes C, A,
                            // B.
                            ruleList.Insert(0, vrule);
                        }
                        else
                        {
                            ruleList.Add(vrule);
                        }
                    }
                }

                // Seq follows the final order and starts at 1, while Value holds the rule Id that
                // ends up stored in the combo field.
                var seq = 1;
                foreach(var r in ruleList)
                {
                    rules.Add(new EnumItem
                    {
                        Value = r.Id,
                        Caption = r.Name,
                        Seq = seq++
                    });
                }
            }

            return rules;
        }

        private void SetReleaseConvertRule(string cbFieldKey, List<EnumItem> releaseConvertRules)
        {
            // An empty list leaves the combo with its existing items and value.
            if (ListUtils.IsEmpty(releaseConvertRules))
            {
                return;
            }

            ComboFieldEditor cbCtrl = this.View.GetControl<ComboFieldEditor>(cbFieldKey); // 获取到下拉列表框
            cbCtrl.SetComboItems(releaseConvertRules);
            // The first item is the most recently met enabled default rule, or the first enabled
            // rule when none is default.
            this.View.Model.SetValue(cbFieldKey, releaseConvertRules.First().Value); //默认选第一个
        }
    }
}
