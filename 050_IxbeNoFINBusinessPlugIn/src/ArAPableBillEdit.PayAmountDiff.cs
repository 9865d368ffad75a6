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
        /// <summary>
        /// Groups bill detail rows and payment plan rows by the same seven-part key, then settles
        /// gaps between them. Groups at exactly 100% rate get amount, quantity and open-amount gaps
        /// put on their last plan row. Groups short of 100% whose foreign amount already matches
        /// get the missing rate added instead. The parameters are not read here.
        /// </summary>
        private void AdjustPayAmountWhenDiff(int beginRow = -1,int endRow = -1, decimal sumAllAmount = -1)
        {
            string id = ((AbstractElement)((IDynamicFormModel)base.View.Model).BillBusinessInfo.GetForm()).Id;
            bool flag = id == "AP_Payable";
            // Several keys resolve to the same name on both sides of the condition, so only key3,
            // key5, key6 and key7 actually differ between payable and receivable.
            string key = flag ? "MATERIALID_Id" : "MATERIALID_Id";
            string key2 = flag ? FORDERNUMBER : FORDERNUMBER;
            string key3 = flag ? "FOrderEntryID" : "ORDERENTRYID";
            string key4 = flag ? "ALLAMOUNT" : "ALLAMOUNT";
            string key5 = flag ? "FMATERIALID_P" : "FMATERIALID_S";
            string key6 = flag ? "FPURCHASEORDERNO" : "FORDERBILLNO";
            string key7 = flag ? "FPAYABLEENTRYID" : "FRECEIVABLEENTRYID";
            string key8 = flag ? "AP_PAYABLEENTRY" : "AP_PAYABLEENTRY";
            string key9 = flag ? FALLAMOUNTFOR_D : FALLAMOUNTFOR_D;
            string key10 = flag ? "FCOSTID_Id" : "FCOSTID_Id";
            string key11 = flag ? "PriceQty" : "PriceQty";

            string text = GetPaymentMethod();
            // Payment method "3" groups by material, order number and order entry; "2" by order
            // number only; "1" or empty by none of these.
            bool flag2 = text == "3";
            bool flag3= text == "2";
            var flag4 = text == "1" || string.IsNullOrEmpty(text);
            // Cost-item grouping adds cost item and cost department to the key, and also forces
            // the preset fields into it even under method "1".
            bool flag5 = (Convert.ToBoolean(((IDynamicFormModel)base.View.Model).GetValue("FIsGeneratePlanByCostItem")) && ((IDynamicFormModel)base.View.Model).GetValue("FIsGeneratePlanByCostItem") != null);
            bool isB2C = false;
            if (((AbstractElement)((IDynamicFormModel)base.View.Model).BusinessInfo.GetForm()).Id == "AR_receivable")
            {
                isB2C = Convert.ToBoolean(((IDynamicFormModel)base.View.Model).GetValue("FISB2C"));
            }
            // Detail rows live in the entity keyed "AP_PAYABLEENTRY" for both bill types.
            DynamicObjectCollection dynamicObjectCollection = ((IDynamicFormModel)base.View.Model).DataObject[key8] as DynamicObjectCollection;
            Dictionary<string, planAdjustDetail> dictionary = new Dictionary<string, planAdjustDetail>();
            foreach (DynamicObject item in dynamicObjectCollection)
            {
                int num = flag2 ? Convert.ToInt32(item[key]) : 0;
                // Blank order numbers collapse to "" so they match blank plan order numbers in the
                // key.
                string text2 = "";
                if (flag3 || flag2)
                {
                    text2 = Convert.ToString(item[key2]);
                    if (string.IsNullOrWhiteSpace(text2))
                    {
                        text2 = "";
                    }
                }
                int key12 = flag2 ? Convert.ToInt32(item[key3]) : 0;
                int key13 = flag5 ? Convert.ToInt32(item[key10]) : 0;
                int key14 = (flag4 && !flag5) ? 0 : Convert.ToInt32(item["FPRESETENTRYBASE1_Id"]);
                string key15 = (flag4 && !flag5) ? "" : Convert.ToString(item["FPRESETENTRYTEXT1"]).Trim();
                int key16 = flag5 ? Convert.ToInt32(item["FCOSTDEPARTMENTID_Id"]) : 0;
                // Field order here must match key18 exactly: material, order no, order entry, cost
                // item, preset base, preset text, cost department. A component left at 0 or ""
                // drops out of the grouping.
                string key17 = $"{num}|{text2}|{key12}|{key13}|{key14}|{key15}|{key16}";
                if (!dictionary.ContainsKey(key17))
                {
                    dictionary.Add(key17, new planAdjustDetail());
                }
                dictionary[key17].sumAmountFor += Convert.ToDecimal(item[key9]);
                dictionary[key17].sumAmount += Convert.ToDecimal(item[key4]);
                dictionary[key17].sumQty += Convert.ToDecimal(item[key11]);
            }
            ((IDynamicFormModel)base.View.Model).BeginIniti();
            Dictionary<string, planAdjustDetail> dictionary2 = new Dictionary<string, planAdjustDetail>();
            for (int num2 = ((IDynamicFormModel)base.View.Model).GetEntryRowCount("FEntityPlan"), i = 0; i < num2; i++)
            {
                int num3 = 0;
                if (flag2)
                {
                    DynamicObject dynamicObject = ((IDynamicFormModel)base.View.Model).GetValue(key5, i) as DynamicObject;
                    num3 = ((dynamicObject == null) ? 0 : Convert.ToInt32(dynamicObject["Id"]));
                }
                string text3 = "";
                if (flag3 || flag2)
                {
                    text3 = Convert.ToString(((IDynamicFormModel)base.View.Model).GetValue(key6, i));
                    if (string.IsNullOrWhiteSpace(text3))
                    {
                        text3 = "";
                    }
                }
                int num4 = flag2 ? Convert.ToInt32(((IDynamicFormModel)base.View.Model).GetValue(key7, i)) : 0;
                int num5 = 0;
                int num6 = 0;
                if (flag5)
                {
                    DynamicObject dynamicObject2 = ((IDynamicFormModel)base.View.Model).GetValue("FCOSTID_P", i) as DynamicObject;
                    num5 = ((dynamicObject2 == null) ? 0 : Convert.ToInt32(dynamicObject2["Id"]));
                    DynamicObject dynamicObject3 = ((IDynamicFormModel)base.View.Model).GetValue("FCOSTDEPARTMENTID_P", i) as DynamicObject;
                    num6 = ((dynamicObject3 == null) ? 0 : Convert.ToInt32(dynamicObject3["Id"]));
                }
                // The preset fields are always read from the plan rows, even when the detail key
                // zeroes them. Under method "1" without cost items, a plan row with a preset value
                // then matches no detail group and gets no adjustment.
                int num7 = 0;
                DynamicObject dynamicObject4 = ((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYBASE_P1", i) as DynamicObject;
                num7 = ((dynamicObject4 == null) ? 0 : Convert.ToInt32(dynamicObject4["Id"]));
                string text4 = ((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYTEXT_P1", i) != null ? Convert.ToString(((IDynamicFormModel)base.View.Model).GetValue("FPRESETENTRYTEXT_P1", i)).Trim() : "";
                string key18 = $"{num3}|{text3}|{num4}|{num5}|{num7}|{text4}|{num6}";
                if (!dictionary2.ContainsKey(key18))
                {
                    dictionary2.Add(key18, new planAdjustDetail());
                }
                // Rows are visited in order, so this ends as the highest index in the group, which
                // is the row that takes the gap.
                dictionary2[key18].lastLineIndex = i;
                dictionary2[key18].sumPayrate += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYRATE, i));
                dictionary2[key18].sumAmount += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNT, i));
                dictionary2[key18].sumAmountFor += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNTFOR, i));
                dictionary2[key18].sumUnVerificateAmount += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FNOTVERIFICATEAMOUNT, i));
                // Plan quantity is summed only under method "3", the only method whose quantity
                // gets balanced.
                if (text == "3")
                {
                    dictionary2[key18].sumQty += Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FQTY_P, i));
                }
            }
            foreach (KeyValuePair<string, planAdjustDetail> item2 in dictionary2)
            {
                // The rate must be exactly 100. For example, 33.33+33.33+33.34 qualifies, but
                // 33.33×3 = 99.99 falls to the rate fix below.
                if (item2.Value.sumPayrate == new decimal(100) && dictionary.ContainsKey(item2.Key))
                {
                    // Foreign-amount gap, e.g. detail 100.00 against plan 33.33+33.33+33.33 =
                    // 99.99, leaves +0.01 to add onto the last row.
                    decimal num8 = dictionary[item2.Key].sumAmountFor - item2.Value.sumAmountFor;
                    if (num8 != decimal.Zero)
                    {
                        decimal num9 = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNTFOR, item2.Value.lastLineIndex)) + num8;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYAMOUNTFOR, num9, item2.Value.lastLineIndex);
                    }
                    // The local amount gap is also written into both open-amount fields of that
                    // row, overwriting them with the new full row amount rather than adding only
                    // the gap.
                    decimal num10 = dictionary[item2.Key].sumAmount - item2.Value.sumAmount;
                    if (num10 != decimal.Zero)
                    {
                        decimal num11 = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYAMOUNT, item2.Value.lastLineIndex)) + num10;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYAMOUNT, num11, item2.Value.lastLineIndex);
                        ((IDynamicFormModel)base.View.Model).SetValue(FNOTWRITTENOFFAMOUNT_P, num11, item2.Value.lastLineIndex);
                        ((IDynamicFormModel)base.View.Model).SetValue(FNOTVERIFICATEAMOUNT, num11, item2.Value.lastLineIndex);
                    }
                    var num12 = dictionary[item2.Key].sumQty - item2.Value.sumQty;
                    if (num12 != decimal.Zero && text == "3")
                    {
                        var num13 = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FQTY_P, item2.Value.lastLineIndex)) + num12;
                        ((IDynamicFormModel)base.View.Model).SetValue(FQTY_P, num13, item2.Value.lastLineIndex);
                    }
                    //非数量标准拆单装置数量为0
                    if(text != "3")
                        ((IDynamicFormModel)base.View.Model).SetValue(FQTY_P, 0, item2.Value.lastLineIndex);
                }

                // B2C receivables are excluded from rate correction. The foreign amounts must
                // already match, so only the rate is off.
                if (item2.Value.sumPayrate != new decimal(100) && dictionary.ContainsKey(item2.Key) && dictionary[item2.Key].sumAmountFor == item2.Value.sumAmountFor&& !isB2C)
                {
                    // Example: rates totalling 99.99 put 0.01 onto the last row's rate. Totals
                    // above 100 give a negative step that lowers it.
                    decimal num8 = new decimal(100) - item2.Value.sumPayrate;
                    if (num8 != decimal.Zero)
                    {
                        decimal num9 = Convert.ToDecimal(((IDynamicFormModel)base.View.Model).GetValue(FPAYRATE, item2.Value.lastLineIndex)) + num8;
                        ((IDynamicFormModel)base.View.Model).SetValue(FPAYRATE, num9, item2.Value.lastLineIndex);
                    }
                }
            }
            ((IDynamicFormModel)base.View.Model).EndIniti();
        }

        #endregion
    }
}
