/*
 * Reads a JSON parameter string attached to the operation, takes a target mobile form id and an
 * optional field key from it, resolves that key against the current view's data, and opens the
 * target form as a floating child of the current page. ExecuteOperation drives the flow: parse the
 * JSON, stop with a message if FormId is empty, resolve FScanCode through GetValueFromView, then
 * call Show. GetValueFromView reads either the mobile bill model or the plain view model,
 * depending on whether the form metadata carries a BillFormId. The operation reports false on
 * every path.
 */
using System;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Web;

namespace IxbeNo.MFG.BusinessCommon.Operation
{
    /// <summary>
    /// 操作按钮——退料操作。
    /// </summary>
    public class ReturnMtrlOperation : AbstractBillOperation
    {
        /// <summary>
        /// 注入实例化对象
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new ReturnMtrlOperation();
        }

        /// <summary>
        /// 操作执行
        /// </summary>
        protected override bool ExecuteOperation()
        {
            // flag is never set to true, so the method returns false whether or not a form was
            // opened.
            bool flag = false;
            // 获取传入的参数表达式值
            if (!string.IsNullOrEmpty(this.FormOperation.Parmeter.ExpressValue))
            {
                // ExpressValue is parsed as JSON; any key that is missing reads as an empty string
                // through the default passed to GetValue.
                JSONObject jsonObject = JSONObject.Parse(this.FormOperation.Parmeter.ExpressValue);

                 // FType and FProductMode are used only to build the message shown when FormId is
                 // empty.
                 string sType = jsonObject.GetValue<string>("FType", "");

                string sProductMode = jsonObject.GetValue<string>("FProductMode", "");

                string sFormId = jsonObject.GetValue<string>("FormId", "");

                // 如果 FormId 为空，则进行提示
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sFormId))
                {
                    // The localized template takes product mode in {0} and type in {1}, so they
                    // appear in that order.
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("暂不支持({0}){1}", "015065000019051", SubSystemType.MFG), sProductMode, sType));
                    return flag; // 结束方法
                }

                // FScanCode names a field on the current view; the field's value replaces the key,
                // and an empty key is passed on to Show as an empty string.
                string sScanCode = jsonObject.GetValue<string>("FScanCode","");

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sScanCode))
                {
                    sScanCode = GetValueFromView(sScanCode);
                }

                // 打开移动界面
                Show(sFormId, sScanCode);
                
            }

            return flag; // 返回执行结果
        }

        /// <summary>
        /// 打开移动界面
        /// </summary>
        public virtual void Show(string formId, string scanCode)
        {
            // 创建显示参数对象
            var para = new MobileShowParameter
            {
                OpenStyle = { ShowType = ShowType.Floating } ,// 设置显示类型为浮动窗口
                FormId = formId,
                ParentPageId = this.View.PageId,

            };
            // The resolved value travels to the opened form under the key "CurrScanCode"; the
            // callback given to ShowForm does nothing with the result.
            para.CustomComplexParams.Add("CurrScanCode", scanCode);

            // 弹出界面
            this.View.ShowForm(para, (FormResult result) =>
            {
            });
        }

        /// <summary>
        /// Returns the field's value as a string, or for a non-empty base data field its "_Id"
        /// entry from the data object instead of the displayed value; Convert.ToString turns a null
        /// value into an empty string.
        /// </summary>
        public virtual string GetValueFromView(string key)
        {
            bool isBaseDataField = this.View.BusinessInfo.GetField(key) is BaseDataField;
            // A non-null BillFormId marks a mobile bill form, which is why the view can then be
            // cast to MobileBillView and read through its BillModel.
            if (((MobileBillForm)this.View.BusinessInfo.GetForm()).BillFormId != null)
            {
                MobileBillView billView = (MobileBillView)this.View;
                object val = billView.BillModel.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    if (isBaseDataField)
                    {
                        // For example, a key of "FMaterialId" reads DataObject["FMaterialId_Id"].
                        return Convert.ToString(billView.BillModel.DataObject[key + "_Id"]);
                    }
                }
                return Convert.ToString(val);
            }
            else
            {
                // Without a BillFormId the same lookup runs against the view's own Model.
                object val = this.View.Model.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    if (isBaseDataField)
                    {
                        return Convert.ToString(this.View.Model.DataObject[key + "_Id"]);
                    }
                }
                return Convert.ToString(val);
            }
        }
    }
}
