/*
 * Fills the FAdjBusinessType combo of a report user-parameter form with enum entries filtered by
 * the selected FADJUSTBILLTYPEID, and after a Save copies both field values into the parent
 * report's parameter data. AfterBindData and DataChanged both go through BindBusinessType, so the
 * combo list follows the bill type on load and on every change of that field. AfterDoOperation
 * reads the values back from this form's model, so what it writes is whatever the bound combo
 * holds at save time.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Model.Report;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    [Description("期初库存维度余额调整用户参数插件")]
    public class InivInitExpBalanceRptUserParaEdit : AbstractDynamicFormPlugIn
    {
        //单据类型据类型枚举ID
        private const string AdjustmentBillEnumID = "0f608a1c-c366-47e0-9ff6-b44c6ee33208";

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // The stored business type is passed on so that BindBusinessType keeps a saved choice
            // instead of replacing it with the default.
            var billTypeId = Convert.ToString(Model.GetValue("FADJUSTBILLTYPEID"));
            var businessId = Convert.ToString(Model.GetValue("FAdjBusinessType"));
            BindBusinessType(billTypeId, businessId);
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);

            string text = e.Field.Key.ToUpperInvariant();
            if (text == "FADJUSTBILLTYPEID")
            {
                // An empty business type forces the default to be set, since the old choice may
                // not be in the newly filtered list.
                BindBusinessType(Convert.ToString(e.NewValue), string.Empty);
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // The case-insensitive match means only Save pushes values to the parent report; other
            // operations leave its parameters unchanged.
            if (e.Operation.Operation.Equals("Save", StringComparison.OrdinalIgnoreCase))
            {
                if (View.ParentFormView != null)
                {
                    SysReportModel model = View.ParentFormView.Model as SysReportModel;
                    if (model != null && model.RptParams != null && model.RptParams.ParameterData != null)
                    {
                        // Each key is written only when the parameter data's type declares that
                        // property, so a parameter object without it is left as is.
                        if (model.RptParams.ParameterData.DynamicObjectType.Properties.ContainsKey("AdjustBillTypeId"))
                        {
                            model.RptParams.ParameterData["AdjustBillTypeId"] = Convert.ToString(Model.GetValue("FADJUSTBILLTYPEID"));
                        }
                        if (model.RptParams.ParameterData.DynamicObjectType.Properties.ContainsKey("AdjBusinessType"))
                        {
                            model.RptParams.ParameterData["AdjBusinessType"] = Convert.ToString(Model.GetValue("FAdjBusinessType"));
                        }

                    }
                }
            }

        }
        private void BindBusinessType(string billTypeId, string businessId)
        {
            var all = CommonServiceHelper.GetEnumDic(this.Context, AdjustmentBillEnumID);
            var items = new List<EnumItem>();
            // Only this exact bill type id selects the larger set; any other value, including an
            // empty string from a null field, takes the else branch.
            var isInnerTransType = billTypeId == "d040f688e69b406186aecfb5d9a86101";
            var adjustType = isInnerTransType ? new[] { 2, 3, 4, 6 } : new[] { 1 };
            var adj = from i in all
                      where adjustType.Contains(Convert.ToInt32(i.Value))
                      select i;
            foreach (var item in adj)
            {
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
                // The defaults are "2" for the larger set and "1" otherwise, and each is a member
                // of the list just bound.
                View.Model.SetValue("FAdjBusinessType", isInnerTransType ? "2" : "1");
            }
        }
    }
}
