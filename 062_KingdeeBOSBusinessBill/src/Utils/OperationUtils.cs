/*
 * Small static helpers used around form operations. They refresh the attachment-count control when
 * an operation option asks for it and read one bill's status field from the database. They also
 * test whether a primary key value counts as empty and stop operations on mobile views.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Bill;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Utils {

    public class OperationUtils {
        /// <summary>
        /// 更新附件图标统计数量
        /// </summary>
        /// <param name="view"></param>
        /// <param name="option"></param>
        public static void UpdateAttachmentCount(IDynamicFormView view, OperateOption option) {
            if (option == null || view == null) {
                return;
            }
            bool needUpdate = false;
            // The flag is removed whenever it is present, true or false, so the refresh is a
            // one-shot request. When the flag is absent the option is left unchanged.
            if (option.TryGetVariableValue<bool>("needUpdateAttachmentCount", out needUpdate)) {
                if (needUpdate) {
                    // Only fields of the first entity (Entrys[0]) are searched; an
                    // attachment-count field in any other entity is never refreshed.
                    var attachmentCountField = view.BillBusinessInfo.Entrys[0].Fields.FirstOrDefault(x => x is AttachmentCountField);
                    if (attachmentCountField != null) {
                        var val = view.Model.GetValue(attachmentCountField.Key);
                        var control = view.GetControl(attachmentCountField.Key);
                        // Copies the model's current value into the control so the displayed count
                        // matches the data.
                        control.SetValue(val);
                    }
                }
                option.RemoveVariable("needUpdateAttachmentCount");
            }
        }

        /// <summary>
        /// 获取单据状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="form"></param>
        /// <param name="statusField"></param>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public static string GetBillStatus(Context ctx, Form form, BillStatusField statusField, object pkValue) {
            List<SelectorItemInfo> selector = new List<SelectorItemInfo>() { new SelectorItemInfo(statusField.Key) };
            // String keys are quoted and embedded single quotes doubled, so the key A'1 gives
            // "<pk> = 'A''1'". Other key types are inserted as their string form, as in "<pk> =
            // 100".
            var filter = OQLFilter.CreateHeadEntityFilter(string.Format("{0} = {1}", form.PkFieldName, form.PkFieldType == EnumPkFieldType.STRING ? "'" + Convert.ToString(pkValue).Replace("'", "''") + "'" : pkValue));
            var data = BusinessDataServiceHelper.Load(ctx, form.Id, selector, filter).FirstOrDefault();
            // Returns null when no bill matches the key or the loaded object lacks the status
            // property.
            if (data != null && data.DynamicObjectType.Properties.Contains(statusField.PropertyName)) {
                return ObjectUtils.Object2String(data[statusField.PropertyName]);
            }
            return null;
        }

        /// <summary>
        /// 是否默认(空)主键
        /// </summary>
        /// <param name="pkValue"></param>
        /// <returns></returns>
        public static bool IsDefalutPKVal(object pkValue) {
            // A key counts as default when it is null, has an empty string form, or has the string
            // form "0". So 0, "0" and "" give true, while 15 gives false.
            if (pkValue != null && !ObjectUtils.IsNullOrEmpty(ObjectUtils.GetString(pkValue)) && !"0".Equals(ObjectUtils.GetString(pkValue))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 通过FormOperation验证Mobile操作
        /// </summary>
        /// <param name="view"></param>
        /// <param name="formOperation"></param>
        /// <returns>验证不通过返回false , 通过返回true</returns>
        internal static bool MobileOperationValidate(IDynamicFormView view, FormOperation formOperation) {
            // Mobile bill views are refused without any message; mobile lists and other mobile
            // forms show a notice naming the operation. Views of no mobile type pass.
            if (view is IMobileBillView) {
                return false;
            } else if (view is IMobileListView) {
                view.ShowMessage(string.Format("移动单据列表不支持{0}操作。", formOperation.OperationName), MessageBoxType.Notice);
                return false;
            } else if (view is IMobileView) {
                view.ShowMessage(string.Format("移动表单不支持{0}操作。", formOperation.OperationName), MessageBoxType.Notice);
                return false;
            }
            return true;
        }
    }
}
