/*
 * Opens a mobile feeding form whose id and scan source come from the operation's expression value.
 * ExecuteOperation parses that value as JSON and reads FType, FProductMode, FormId and FScanCode.
 * If the form id is blank, it shows an unsupported message built from the mode and type. When
 * FScanCode names a field, GetValueFromView reads that field's current value, and Show opens the
 * form with it as CurrScanCode. Both paths return false.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile.Web;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 移动端投料操作
    /// </summary>
    public class FeedMtrlOperation : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new FeedMtrlOperation();
        }

        protected override bool ExecuteOperation()
        {
            bool result = false;

            // With no expression value, no form is opened and false is returned.
            if (!string.IsNullOrEmpty(FormOperation.Parmeter.ExpressValue))
            {
                JSONObject contextObj = JSONObject.Parse(FormOperation.Parmeter.ExpressValue);
                var packType = contextObj.GetValue<string>("FType", "");
                var prdMode = contextObj.GetValue<string>("FProductMode", "");
                string formId = contextObj.GetValue<string>("FormId", "");
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
                {
                    View.ShowMessage(string.Format(ResManager.LoadKDString("暂不支持({0}){1}", "015065000019051", SubSystemType.MFG), prdMode, packType));
                    return result;
                }
                var scanField = contextObj.GetValue<string>("FScanCode", "");
                // A blank FScanCode is passed on unchanged, so the scan code is that empty or
                // whitespace string.
                string scanCode = scanField;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(scanField))
                {
                    // A non-blank FScanCode is a field key, so the field's current value is sent,
                    // not the key itself.
                    scanCode = GetValueFromView(scanField);
                }
                this.Show(formId, scanCode);
            }
            return result;
        }

        /// <summary>
        /// Virtual, so a subclass can change how the target form is opened.
        /// </summary>
        public virtual void Show(string formId, string scanCode)
        {
            MobileShowParameter param = new MobileShowParameter()
            {
                OpenStyle =
                {
                    ShowType = ShowType.Default
                },
                FormId = formId,
                ParentPageId = this.View.PageId
            };
            param.CustomComplexParams.Add("CurrScanCode", scanCode);
            // The close callback is empty, so anything the child form returns is ignored.
            View.ShowForm(param, result => { });
        }

        public virtual string GetValueFromView(string key)
        {
            // For base data fields, the value comes from the companion "_Id" entry of the data
            // object, the internal id, rather than the field value.
            bool isBaseDate = this.View.BusinessInfo.GetField(key) is BaseDataField;
            object value;
            // A mobile form linked to a bill reads from the bill model; otherwise the view's own
            // model is used.
            if (((MobileBillForm)View.BusinessInfo.GetForm()).BillFormId != null)
            {
                var MobileBillView = (MobileBillView)this.View;
                value = MobileBillView.BillModel.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
                {

                    if (isBaseDate)
                    {
                        //如果是基础资料,获取其内码
                        return Convert.ToString(MobileBillView.BillModel.DataObject[key + "_Id"]);
                    }
                }
                // An empty value skips the id lookup and goes through Convert.ToString, which
                // gives an empty string for null.
                return Convert.ToString(value);
            }
            value = View.Model.GetValue(key);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(value))
            {
                if (isBaseDate)
                {
                    //如果是基础资料,获取其内码
                    return Convert.ToString(this.View.Model.DataObject[key + "_Id"]);
                }
            }
            return Convert.ToString(value);
        }
    }
}
