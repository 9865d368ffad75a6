/*
 * Reconciles a bill's payment plan rows with its detail rows after the plan has been split, so
 * that rounding leftovers land on one plan row. AdjustPayAmountWhenDiff sums the detail entries
 * and the FEntityPlan rows into groups keyed by the same seven-part string. Which parts of that
 * key are filled depends on the payment method code and the cost-item flag. For each plan group
 * whose pay rates add up to 100 and that has a matching detail group, the differences in foreign
 * amount, amount and, for method "3", quantity are added onto the group's last plan row. Groups
 * whose rates fall short of 100 but whose foreign amounts already match get their last row's rate
 * topped up instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Web.UI;
using System.Web.UI.WebControls;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.Business.PlugIn
{
    public partial class ArAPableBillEdit : AbstractBillPlugIn
    {
        #region 差异调整逻辑
        private void AdjustPayAmountWhenDiff(int beginRow = -1,int endRow = -1, decimal sumAllAmount = -1)
        {
            // The form id chooses between the payable and receivable field names below; flag is
            // true only for "AP_Payable".
            string id = ((AbstractElement)((IDynamicFormModel)base.View.Model).BillBusinessInfo.GetForm()).Id;
            bool flag = id == "AP_Payable";
            // Several keys resolve to the same name on both sides of the condition, so only orderEntryField,
            // planMaterialField, planOrderNoField and planOrderEntryField actually differ between payable and receivable.
            string materialField = flag ? "MATERIALID_Id" : "MATERIALID_Id";
            string orderNoField = flag ? FORDERNUMBER : FORDERNUMBER;
            string orderEntryField = flag ? "FOrderEntryID" : "ORDERENTRYID";
            string allAmountField = flag ? "ALLAMOUNT" : "ALLAMOUNT";
            string planMaterialField = flag ? "FMATERIALID_P" : "FMATERIALID_S";
            string planOrderNoField = flag ? "FPURCHASEORDERNO" : "FORDERBILLNO";
            string planOrderEntryField = flag ? "FPAYABLEENTRYID" : "FRECEIVABLEENTRYID";
            string detailEntityKey = flag ? "AP_PAYABLEENTRY" : "AP_PAYABLEENTRY";
            string allAmountForField = flag ? FALLAMOUNTFOR_D : FALLAMOUNTFOR_D;
            string costItemField = flag ? "FCOSTID_Id" : "FCOSTID_Id";
            string priceQtyField = flag ? "PriceQty" : "PriceQty";

            // The payment method code decides which key parts are filled. Code "3" adds material,
            // order number and order entry; "2" adds only the order number; "1" or an empty code
            // adds none of them.
            string text = GetPaymentMethod();
            bool byMaterialAndOrder = text == "3";
            bool byOrderNo= text == "2";
            var noOrderGrouping = text == "1" || string.IsNullOrEmpty(text);
            // Cost-item grouping is on only when the bill's FIsGeneratePlanByCostItem value
            // converts to true. It then adds cost item and cost department to both keys.
            bool byCostItem = (Convert.ToBoolean(((IDynamicFormModel)base.View.Model).GetValue("FIsGeneratePlanByCostItem")) && ((IDynamicFormModel)base.View.Model).GetValue("FIsGeneratePlanByCostItem") != null);
            // isB2C stays false on any form other than "AR_receivable". When it is true, it blocks
            // the pay-rate top-up further down.
            bool isB2C = false;
            if (((AbstractElement)((IDynamicFormModel)base.View.Model).BusinessInfo.GetForm()).Id == "AR_receivable")
            {
                isB2C = Convert.ToBoolean(((IDynamicFormModel)base.View.Model).GetValue("FISB2C"));
            }
            // In the first pass every detail row joins a group, so rows that share a key pool
            // their foreign amount, amount and pricing quantity.
            DynamicObjectCollection dynamicObjectCollection = ((IDynamicFormModel)base.View.Model).DataObject[detailEntityKey] as DynamicObjectCollection;
            Dictionary<string, planAdjustDetail> dictionary = new Dictionary<string, planAdjustDetail>();
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                int num = byMaterialAndOrder ? Convert.ToInt32(item[materialField]) : 0;
                string detailOrderNo = "";
                if (byOrderNo || byMaterialAndOrder)
                {
                    detailOrderNo = Convert.ToString(item[orderNoField]);
                    // Blank or whitespace order numbers collapse to "" so they group with empty
                    // ones and match the plan side, which normalises the same way.
                    if (string.IsNullOrWhiteSpace(detailOrderNo))
                    {
                        detailOrderNo = "";
                    }
                }
                int detailOrderEntryId = byMaterialAndOrder ? Convert.ToInt32(item[orderEntryField]) : 0;
                int detailCostItemId = byCostItem ? Convert.ToInt32(item[costItemField]) : 0;
                // Preset base and text take part in the detail key unless the code is "1" or empty
                // and cost-item grouping is off.
                int detailPresetBaseId = (noOrderGrouping && !byCostItem) ? 0 : Convert.ToInt32(item["FPRESETENTRYBASE1_Id"]);
                string detailPresetText = (noOrderGrouping && !byCostItem) ? "" : Convert.ToString(item["FPRESETENTRYTEXT1"]).Trim();
                int detailCostDeptId = byCostItem ? Convert.ToInt32(item["FCOSTDEPARTMENTID_Id"]) : 0;
                // Field order here must match planGroupKey exactly: material, order no, order entry, cost
                // item, preset base, preset text, cost department. A component left at 0 or ""
                // drops out of the grouping.
                string detailGroupKey = $"{num}|{detailOrderNo}|{detailOrderEntryId}|{detailCostItemId}|{detailPresetBaseId}|{detailPresetText}|{detailCostDeptId}";
                if (!dictionary.ContainsKey(detailGroupKey))
                {
                    dictionary.Add(detailGroupKey, new planAdjustDetail());
                }
                // Convert.ToDecimal turns a null field value into 0, so rows with empty amounts or
                // quantities add nothing to the sums.
                dictionary[detailGroupKey].sumAmountFor += Convert.ToDecimal(item[allAmountForField]);
                dictionary[detailGroupKey].sumAmount += Convert.ToDecimal(item[allAmountField]);
                dictionary[detailGroupKey].sumQty += Convert.ToDecimal(item[priceQtyField]);
            }
            ((IDynamicFormModel)base.View.Model).BeginIniti();
            Dictionary<string, planAdjustDetail> planGroups = new Dictionary<string, planAdjustDetail>();
            // In the second pass the plan rows are grouped the same way. Base-data fields are read
            // as objects and their "Id" taken, and a missing object counts as 0 so it matches a
            // detail key part left at 0.
            for (int planRowCount = ((IDynamicFormModel)base.View.Model).GetEntryRowCount("FEntityPlan"), i = 0; i < planRowCount; i++)
            {
                int planMaterialId = 0;
                if (byMaterialAndOrder)
                {
                    DynamicObject dynamicObject = ((IDynamicFormModel)base.View.Model).GetValue(planMaterialField, i) as DynamicObject;
                    planMaterialId = ((dynamicObject == null) ? 0 : Convert.ToInt32(dynamicObject["Id"]));
                }
                string planOrderNo = "";
                if (byOrderNo || byMaterialAndOrder)
                {
                    planOrderNo = Convert.ToString(((IDynamicFormModel)base.View.Model).GetValue(planOrderNoField, i));
                    if (string.IsNullOrWhiteSpace(planOrderNo))
                    {
                        planOrderNo = "";
                    }
                }
                int planOrderEntryId = byMaterialAndOrder ? Convert.ToInt32(((IDynamicFormModel)base.View.Model).GetValue(planOrderEntryField, i)) : 0;
                int planCostItemId = 0;
                int planCostDeptId = 0;
                if (byCostItem)
                {
                    DynamicObject planCostItem = ((IDynamicFormModel)base.View.Model).GetValue("FCOSTID_P", i) as DynamicObject;
                    planCostItemId = ((planCostItem == null) ? 0 : Convert.ToInt32(planCostItem["Id"]));
                    DynamicObject planCostDept = ((IDynamicFormModel)base.View.Model).GetValue("FCOSTDEPARTMENTID_P", i) as DynamicObject;
                    planCostDeptId = ((planCostDept == null) ? 0 : Convert.ToInt32(planCostDept["Id"]));
                }
                int planPresetBaseId = 0;
                DynamicObject planPresetBase = ((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYBASE_P1", i) as DynamicObject;
                planPresetBaseId = ((planPresetBase == null) ? 0 : Convert.ToInt32(planPresetBase["Id"]));
                // The preset text is trimmed like the detail side's, so trailing spaces do not
                // split a group; a null value becomes "".
                string planPresetText = ((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYTEXT_P1", i) != null ? Convert.ToString(((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYTEXT_P1", i)).Trim() : "";
                string planGroupKey = $"{planMaterialId}|{planOrderNo}|{planOrderEntryId}|{planCostItemId}|{planPresetBaseId}|{planPresetText}|{planCostDeptId}";
                if (!planGroups.ContainsKey(planGroupKey))
                {
                    planGroups.Add(planGroupKey, new planAdjustDetail());
                }
                // lastLineIndex is overwritten for each row, so it ends as the highest row index
                // in the group. That row absorbs all corrections for the group.
                planGroups[planGroupKey].lastLineIndex = i;
                planGroups[planGroupKey].sumPayrate += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYRATE, i));
                planGroups[planGroupKey].sumAmount += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNT, i));
                planGroups[planGroupKey].sumAmountFor += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNTFOR, i));
                planGroups[planGroupKey].sumUnVerificateAmount += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FNOTVERIFICATEAMOUNT, i));
                // Quantity is summed only for code "3", so for other codes the plan group's sumQty
                // stays 0.
                if (text == "3")
                {
                    planGroups[planGroupKey].sumQty += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FQTY_P, i));
                }
            }
            // Plan groups with no detail group under the same key are left untouched, and detail
            // groups with no plan rows are ignored.
            foreach (KeyValuePair<string, planAdjustDetail> planGroup in planGroups)
            {
                // Rates are percentages, so 100 means the group's plan is complete. Example:
                // detail foreign amount 1000.00 against plan rows of 333.33 each at
                // 33.33/33.33/33.34 percent gives a sum of 999.99 and a gap of 0.01, so the last
                // row becomes 333.34.
                if (planGroup.Value.sumPayrate == new decimal(100) && dictionary.ContainsKey(planGroup.Key))
                {
                    decimal amountForGap = dictionary[planGroup.Key].sumAmountFor - planGroup.Value.sumAmountFor;
                    if (amountForGap != decimal.Zero)
                    {
                        // The gap is added to the last row's current value rather than replacing
                        // it, so a negative gap reduces that row.
                        decimal newAmountFor = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNTFOR, planGroup.Value.lastLineIndex)) + amountForGap;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYAMOUNTFOR, newAmountFor, planGroup.Value.lastLineIndex);
                    }
                    // The local-currency gap is applied the same way. The corrected amount is also
                    // written as the row's unwritten-off and unverified amounts, so on that row
                    // those two fields end up equal to the pay amount.
                    decimal amountGap = dictionary[planGroup.Key].sumAmount - planGroup.Value.sumAmount;
                    if (amountGap != decimal.Zero)
                    {
                        decimal newAmount = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNT, planGroup.Value.lastLineIndex)) + amountGap;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYAMOUNT, newAmount, planGroup.Value.lastLineIndex);
                        ((IDynamicFormModel)base.View.Model).SetValue(FNOTWRITTENOFFAMOUNT_P, newAmount, planGroup.Value.lastLineIndex);
                        ((IDynamicFormModel)base.View.Model).SetValue(FNOTVERIFICATEAMOUNT, newAmount, planGroup.Value.lastLineIndex);
                    }
                    // For code "3" the quantity gap goes to the last row. Example: detail quantity
                    // 10 against plan quantities of 3.33, 3.33 and 3.33 gives a gap of 0.01, and
                    // the last quantity becomes 3.34.
                    var qtyGap = dictionary[planGroup.Key].sumQty - planGroup.Value.sumQty;
                    if (qtyGap != decimal.Zero && text == "3")
                    {
                        var newQty = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FQTY_P, planGroup.Value.lastLineIndex)) + qtyGap;
                        ((IDynamicFormModel)base.View.Model).SetValue(FQTY_P, newQty, planGroup.Value.lastLineIndex);
                    }
                    //非数量标准拆单装置数量为0
                    if(text != "3")
                        ((IDynamicFormModel)base.View.Model).SetValue(FQTY_P, 0, planGroup.Value.lastLineIndex);
                }

                // This branch and the one above exclude each other through the rate test. It runs
                // only when the foreign amounts already match exactly and the bill is not B2C.
                // Example: rates of 33.33, 33.33 and 33.33 sum to 99.99, so the last row's rate
                // becomes 33.34.
                if (planGroup.Value.sumPayrate != new decimal(100) && dictionary.ContainsKey(planGroup.Key) && dictionary[planGroup.Key].sumAmountFor == planGroup.Value.sumAmountFor&& !isB2C)
                {
                    decimal payRateGap = new decimal(100) - planGroup.Value.sumPayrate;
                    if (payRateGap != decimal.Zero)
                    {
                        decimal newPayRate = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYRATE, planGroup.Value.lastLineIndex)) + payRateGap;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYRATE, newPayRate, planGroup.Value.lastLineIndex);
                    }
                }
            }
            ((IDynamicFormModel)base.View.Model).EndIniti();
        }

        #endregion
    }
}
