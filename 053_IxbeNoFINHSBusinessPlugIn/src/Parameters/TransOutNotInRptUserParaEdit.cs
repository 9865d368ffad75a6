/*
 * Drives the user-parameter form of a stepwise transfer-out-not-in report by binding the
 * FAdjBusinessType combo to enum entries chosen by FADJUSTBILLTYPEID, then writing both fields
 * into the parent report's parameter data after a Save. Loading the form and changing the bill
 * type both rebuild the list through BindBusinessType. Loading keeps the stored business type,
 * while a bill type change clears it so a default is chosen. The save step returns early without a
 * parent view or when the parent model is not a SysReportModel with parameter data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Model.Report;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    /// <summary>
    /// 分步式调出未调入明细表用户参数插件
    /// </summary>
    [Description("分步式调出未调入明细表用户参数插件")]
    public class TransOutNotInRptUserParaEdit : AbstractDynamicFormPlugIn
    {
        //单据类型据类型枚举ID
        private const string AdjustmentBillEnumID = "0f608a1c-c366-47e0-9ff6-b44c6ee33208";

        /// <summary>
        /// 视图加载完成后
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The current business type is forwarded so that an existing selection survives the
            // rebuild of the combo list.
            var billTypeId = Convert.ToString(Model.GetValue("FADJUSTBILLTYPEID"));
            var businessId = Convert.ToString(Model.GetValue("FAdjBusinessType"));
            BindBusinessType(billTypeId, businessId);
        }

        /// <summary>
        /// 数据变化后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            var keyValue = e.Field.Key.ToUpperInvariant();
            if (keyValue == "FADJUSTBILLTYPEID")
            {
                // Passing an empty string makes BindBusinessType set a default, because the
                // previous business type may not belong to the new list.
                BindBusinessType(Convert.ToString(e.NewValue), string.Empty);
            }
        }

        /// <summary>
        /// 界面操作完成时
        /// </summary>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            //保存下界面
            if (e.Operation.Operation.Equals("Save", StringComparison.OrdinalIgnoreCase))
            {
                // The form can be open without a parent view, in which case there is no report to
                // update.
                if (View.ParentFormView == null)
                {
                    return;
                }
                var reportModel = View.ParentFormView.Model as SysReportModel;
                if (reportModel == null
                    || reportModel.RptParams == null
                    || reportModel.RptParams.ParameterData == null)
                {
                    return;
                }
                //参数重新赋值
                if (reportModel.RptParams.ParameterData.DynamicObjectType.Properties.ContainsKey("AdjustBillTypeId"))
                {
                    // Values are read from this form's model at save time, so they reflect any
                    // default that BindBusinessType set.
                    reportModel.RptParams.ParameterData["AdjustBillTypeId"] = Convert.ToString(Model.GetValue("FADJUSTBILLTYPEID"));
                }
                // The ContainsKey guard skips the property when the parameter data's type does not
                // declare it.
                if (reportModel.RptParams.ParameterData.DynamicObjectType.Properties.ContainsKey("AdjBusinessType"))
                {
                    reportModel.RptParams.ParameterData["AdjBusinessType"] = Convert.ToString(Model.GetValue("FAdjBusinessType"));
                }

            }

        }

        /// <summary>
        /// 绑定库存调整业务列表
        /// </summary>
        /// <param name="billTypeId">单据类别</param>
        /// <param name="businessId">业务类型</param>
        private void BindBusinessType(string billTypeId, string businessId)
        {
            var allTypes = CommonServiceHelper.GetEnumDic(Context, AdjustmentBillEnumID);
            var items = new List<EnumItem>();
            // Only this exact id selects the larger set; an empty or different bill type id gets
            // the list with value 1 alone.
            var isInnerTransType = billTypeId == "d040f688e69b406186aecfb5d9a86101";
            // This set also offers value 0, so enum entries 0, 2, 3, 4 and 6 appear, each parsed
            // with Convert.ToInt32, which throws on a non-numeric value.
            var adjustType = isInnerTransType ? new[] { 0, 2, 3, 4, 6 } : new[] { 1 };
            var adj = from i in allTypes
                      where adjustType.Contains(Convert.ToInt32(i.Value))
                      select i;
            foreach (var item in adj)
            {
                // The dictionary key becomes the caption in the user's locale, and the value
                // serves as both EnumId and Value.
                items.Add(new EnumItem
                {
                    Caption = new LocaleValue(item.Key, Context.UserLocale.LCID),
                    EnumId = item.Value,
                    Value = item.Value
                });
            }
            //库存调整业务
            View.GetControl<ComboFieldEditor>("FAdjBusinessType").SetComboItems(items);
            if (string.IsNullOrWhiteSpace(businessId))
            {
                // The default for the larger set is "2", not the first listed value 0, so 0 is
                // offered but never chosen by default; the other set defaults to "1".
                View.Model.SetValue("FAdjBusinessType", isInnerTransType ? "2" : "1");
            }
        }
    }
}
