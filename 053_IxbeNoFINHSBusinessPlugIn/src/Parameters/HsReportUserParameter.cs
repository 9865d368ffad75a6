/*
 * A user-parameter form for cost reports that keeps the digit settings consistent. FQTYDIGITS is
 * shown only while FSETQTYDIGITS equals 2, both when data is bound and whenever FSETQTYDIGITS
 * changes. The price and quantity digit fields are reset when they are empty or negative. Quantity
 * resets to 6. Price resets to the decimal count of the currency of the accounting policy passed
 * to the parent form as FPolicyId, and falls back to 6 when that parameter is absent.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Parameters
{
    /// <summary>
    /// 成本用户参数插件
    /// </summary>
    [Description("成本用户参数插件")]
    public class HsReportUserParameter : AbstractDynamicFormPlugIn
    {
        #region override

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            //根据数量精度自动设置显示列的属性
            var setQtyDigits = this.View.Model.GetValue("FSETQTYDIGITS");
            // Null, or any value other than 2, hides the field; for example, 1 hides it and 2
            // shows it.
            if (setQtyDigits != null && Convert.ToInt32(setQtyDigits) == 2)
            {
                //设置可见
                this.View.StyleManager.SetVisible("FQTYDIGITS", "SETQTYDIGITS", true);
            }
            else
            {
                this.View.StyleManager.SetVisible("FQTYDIGITS", "SETQTYDIGITS", false);
            }
            // These run at bind time, so stored values that are missing or below zero are replaced
            // before the user edits anything.
            SetDigitsDefault("FPRICEDIGITS");
            SetDigitsDefault("FQTYDIGITS");
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (e.Field.Key.Equals("FSETQTYDIGITS", StringComparison.OrdinalIgnoreCase))
            {
                //根据数量精度自动设置显示列的属性
                if (e.NewValue != null && Convert.ToInt32(e.NewValue) == 2)
                {
                    //设置可见
                    this.View.StyleManager.SetVisible("FQTYDIGITS", "SETQTYDIGITS", true);
                }
                else
                {
                    this.View.StyleManager.SetVisible("FQTYDIGITS", "SETQTYDIGITS", false);
                }
            }
            if (e.Field.Key.Equals("FPRICEDIGITS", StringComparison.OrdinalIgnoreCase)
                || e.Field.Key.Equals("FQTYDIGITS", StringComparison.OrdinalIgnoreCase))
            {
                // The same rule as SetDigitsDefault, applied to edits: clearing the field or
                // entering -1 resets it, so -1 in FQTYDIGITS becomes 6.
                if (e.NewValue == null || Convert.ToInt32(e.NewValue) < 0)
                {
                    int defaultValue = 6;
                    if (e.Field.Key.Equals("FPRICEDIGITS", StringComparison.OrdinalIgnoreCase))
                    {
                        defaultValue = GetPriceDigits(defaultValue);
                    }
                    this.View.Model.SetValue(e.Field.Key, defaultValue);
                }
            }
        }


        /// <summary>
        /// Acts only when the form's metadata contains the key. Unlike DataChanged, it also
        /// refreshes the control, so the replaced value appears right away.
        /// </summary>
        private void SetDigitsDefault(string key)
        {
            Field field = this.Model.BillBusinessInfo.GetField(key);
            if (field != null)
            {
                var value = this.View.Model.GetValue(key);
                if (value == null || Convert.ToInt32(value) < 0)
                {
                    int defaultValue = 6;
                    if (key == "FPRICEDIGITS")
                    {
                        defaultValue = GetPriceDigits(defaultValue);
                    }
                    this.View.Model.SetValue(field.Key, defaultValue);
                    View.UpdateView(field.Key);
                }
            }
        }

        /// <summary>
        /// Starts from the passed default and lets GetCurrencyDecimal overwrite it through ref. The
        /// form must have a parent view, because ParentFormView is used directly. Without FPolicyId
        /// among the parent's open parameters, the default is returned unchanged.
        /// </summary>
        private int GetPriceDigits(int priceDigits)
        {
            object policyIDValue = this.View.ParentFormView.OpenParameter.GetCustomParameter("FPolicyId");

            if (policyIDValue != null)
            {
                long policyID = long.Parse(policyIDValue.ToString());
                long currencyID = CommonServiceHelper.GetCurrencyIDByAcctPolicy(this.Context, policyID);
                long currenyId = long.Parse(currencyID.ToString());
                CommonServiceHelper.GetCurrencyDecimal(this.Context, currenyId, ref priceDigits);
            }
            return priceDigits;
        }

        #endregion override
    }
}
