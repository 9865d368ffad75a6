/*
 * Reads a JSON parameter string on the operation, takes a target mobile form id and an optional
 * field key, resolves that key against the current view, and opens the target form floating over
 * the current page. ExecuteOperation checks FormId, resolves FScanCode through GetValueFromView
 * and then calls Show, which picks the parameter name by target form. GetValueFromView reads the
 * mobile bill model when the form metadata has a BillFormId and the view model otherwise. Every
 * path returns false.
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
    /// 操作按钮——技术文档操作。
    /// </summary>
    public class TechDocOperation : AbstractBillOperation
    {
        /// <summary>
        /// 注入实例化对象
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            return new TechDocOperation();
        }
        
        /// <summary>
        /// 操作执行
        /// </summary>
        protected override bool ExecuteOperation()
        {
            // 获取传入的参数表达式值
            if (!string.IsNullOrEmpty(this.FormOperation.Parmeter.ExpressValue))
            {
                JSONObject jsonObject = JSONObject.Parse(this.FormOperation.Parmeter.ExpressValue);

                 // FormId is the only key that must be present; an empty value stops the operation
                 // with a fixed message.
                 string sFormId = jsonObject.GetValue<string>("FormId", "");

                // 如果 FormId 为空，则进行提示
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sFormId))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("该操作只支持简单任务、复杂工序！", "015065000019070", SubSystemType.MFG));
                    return false; // 结束方法
                }

                // FScanCode holds a field key, not a value; only a non-blank key is looked up,
                // otherwise an empty string is passed on.
                string sScanCode = jsonObject.GetValue<string>("FScanCode", "");

                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sScanCode))
                {
                    sScanCode = GetValueFromView(sScanCode);
                }

                // 打开移动界面
                Show(sFormId, sScanCode);
            }

            // false is returned both after a message and after opening the form.
            return false; // 返回执行结果
        }

        /// <summary>
        /// 打开移动界面
        /// </summary>
        public virtual void Show(string formId, object customParam)
        {
            // 创建显示参数对象
            var para = new MobileShowParameter
            {
                OpenStyle = { ShowType = ShowType.Floating } ,// 设置显示类型为浮动窗口
                FormId = formId,
                ParentPageId = this.View.PageId,
            };

            // The comparison ignores case, so "sfc_mobilesimpletechdoclist" sends the value as
            // "MOBillNo"; any other form id sends it as "CurrScanCode".
            para.CustomComplexParams.Add(StringUtils.EqualsIgnoreCase("SFC_MobileSimpleTechDocList", formId)  ? "MOBillNo" : "CurrScanCode", customParam);

            // 弹出界面
            this.View.ShowForm(para, (FormResult result) =>
            {
            });
        }

        /// <summary>
        /// Returns the field value as a string, substituting the "_Id" entry of the data object for
        /// a non-empty base data field; a null value becomes an empty string.
        /// </summary>
        public virtual string GetValueFromView(string key)
        {
            bool isBaseDataField = this.View.BusinessInfo.GetField(key) is BaseDataField;
            // BillFormId being set marks a mobile bill form, which justifies the cast to
            // MobileBillView that follows.
            if (((MobileBillForm)this.View.BusinessInfo.GetForm()).BillFormId != null)
            {
                MobileBillView billView = (MobileBillView)this.View;
                object val = billView.BillModel.GetValue(key);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(val))
                {
                    if (isBaseDataField)
                    {
                        // For example, a key of "FMaterialId" returns DataObject["FMaterialId_Id"]
                        // converted to string.
                        return Convert.ToString(billView.BillModel.DataObject[key + "_Id"]);
                    }
                }
                return Convert.ToString(val);
            }
            else
            {
                // Views without a bill form id are read through their own Model with the same
                // rules.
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
