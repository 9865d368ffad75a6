/*
 * Holds the parameters for opening a bill form on mobile. It starts with synchronous callbacks
 * turned off and lets callers replace custom option values by key. When building the web
 * parameters, it sets the form type to mobilebill, adds the layout id, and adds the offset style
 * and layer options only when they are set.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.Mobile
{
    [Serializable]
    public class MobileBillShowParameter : BillShowParameter
    {

        public MobileBillShowParameter()
        {
            // Every new instance starts with this turned off. Callers can still set it back
            // afterwards.
            this.SyncCallBackAction = false;
        }

        /// <summary>
        /// 打开页面的偏移方式 "left"表示左移
        /// </summary>
        public string OffsetStyle { get; set; }

        /// <summary>
        /// 插入的层的参数
        /// </summary>
        public JSONObject LayerOptions { get; set; }


        public void AddMobileOptionParameter(string billOptionKeyConst, object value)
        {
            // Removing the key first makes this an overwrite. For example, adding key "k" with 1
            // and then with 2 leaves 2 stored, so a repeated key does not hit the duplicate-key
            // Add.
            if (this.CustomComplexParams.ContainsKey(billOptionKeyConst))
            {
                this.CustomComplexParams.Remove(billOptionKeyConst);
            }

            this.CustomComplexParams.Add(billOptionKeyConst, value);
        }


        public override JSONObject CreateWebParams()
        {
            JSONObject result = base.CreateWebParams();
            // Replaces whatever form type the base parameters set, so the client opens the mobile
            // bill form.
            result[FormConst.FORM_Type] = "mobilebill";
            result.Put("layoutid", this.LayoutId);
            // A null or empty OffsetStyle sends no key at all; LayerOptions below is likewise left
            // out when null.
            if (!string.IsNullOrEmpty(this.OffsetStyle))
            {
                result.Put("OffsetStyle", OffsetStyle);
            }

            if (this.LayerOptions != null)
            {
                result.Put("LayerOptions", this.LayerOptions);
            }
            return result;
        }



    }
}
