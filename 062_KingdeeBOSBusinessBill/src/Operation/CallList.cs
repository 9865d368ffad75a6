/*
 * Opens a list of the same form as the current bill, passing custom parameters taken from the
 * operation's parameter expression. ExecuteOperation has GetParas split that expression into
 * name/value pairs. GetParaValue turns each GetFieldValue(key) value into the current value of
 * that bill field, and other values pass through unchanged. The pairs, plus a flag that enables
 * the custom default scheme, are added to the list's show parameter before it is shown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 用此列表调用方式来打开列表，参数来自表单的字段，例如
    /// Parmeter = "FSupplierId#$(!GetFieldValue(FSupplierId)!@;@FPurOrgId#$(!GetFieldValue(FPurOrgId)"
    /// 其中表单的字段FSupplierId供应商内码，FPurOrgId采购组织内码，取当前表单上对应字段的值
    /// </summary>
    public class CallList : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取新实例
        /// </summary>
        /// <returns>FormOperation</returns>
        public override IFormOperation GetNewInstance()
        {
            return new CallList();
        }

        /// <summary>
        /// 执行按钮功能
        /// </summary>
        /// <returns>功能执行结果</returns>
        protected override IOperationResult ExecuteOperation()
        {
            // 判断是否是单据
            if (!(this.View is IBillView))
            {
                // Views that are not bills open nothing.
                return null;
            }
            List<KeyValuePair<string, string>> paras = null;
            if (this.FormOperation.Parmeter != null && !string.IsNullOrWhiteSpace(this.FormOperation.Parmeter.ExpressValue))
            {
                paras = GetParas(this.FormOperation.Parmeter.ExpressValue);   
            }
            DynamicFormShowParameter expandForm = new ListShowParameter();
            // The list shown is for the same form id as the current bill, under a fixed permission
            // item id.
            expandForm.FormId = this.View.BusinessInfo.GetForm().Id;
            expandForm.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad"; //目标权限内码
            //基类方法：根据当前是创建特性还是打开特性，赋予目标页面不同的打开风格
           this.SetFormOpenStyle(expandForm);
            if (paras!=null && paras.Count > 0)
            {
                foreach(KeyValuePair<string,string> kv in paras)
                {
                    // Values may be null or empty when a field cannot be resolved; they are still
                    // added under their names.
                    expandForm.CustomParams.Add(kv.Key, kv.Value);
                }
            }
            // 启用自定义默认方案
            expandForm.CustomParams.Add("EnableCustomDefaultScheme", "true");
            // Opens the list and does not wait for it, so the operation result is null.
            this.View.ShowForm(expandForm);
            // 不直接返回值,打开子页面
            return null;
        }

        private List<KeyValuePair<string, string>> GetParas(string paraString)
        {
            if (string.IsNullOrWhiteSpace(paraString))
            {
                return null;
            }
            List<KeyValuePair<string, string>> parasList = new List<KeyValuePair<string, string>>();
            //自定义规则：paraString格式：
            //Parmeter = "FSupplierId#$(!GetFieldValue(FSupplierId)!@;@FPurOrgId#$(!GetFieldValue(FPurOrgId)";
            //其中FSupplierId为传给列表的参数名，GetFieldValue(FSupplierId) 会被单据对应字段的值替换
            //多个参数以!@;@ 分割，参数名与值以#$(! 分割
            //GetFieldValue(FSupplierId) 里面的FSupplierId 为当前表单的字段Key
            string[] paras = paraString.Split(new string[] { "!@;@" }, StringSplitOptions.RemoveEmptyEntries);
            if (paras.Length > 0)
            {
                foreach (string para in paras)
                {
                    // Element 0 is the parameter name and element 1 its raw value; text after any
                    // further separator is ignored.
                    string[] keyAndValue = para.Split(new string[] { "#$(!" }, StringSplitOptions.None);
                    //如果右式有函数表达式，则解析并替换
                    parasList.Add(new KeyValuePair<string, string>(keyAndValue[0], GetParaValue(keyAndValue[1])));
                }
            }
            return parasList;
        }

        /// <summary>
        /// Returns "" for a blank value or an empty field, the original string for plain values,
        /// null when the field or row cannot be resolved, and otherwise the field value as text.
        /// </summary>
        private string GetParaValue(string oriValueString)
        {
            if (string.IsNullOrWhiteSpace(oriValueString))
            {
                return "";
            }
            string valStr = oriValueString.Trim();
            // Plain values are returned as given, without trimming.
            if (!valStr.StartsWith(@"GetFieldValue(") || !valStr.EndsWith(")"))
            {
                return oriValueString;
            }
            // "GetFieldValue(" is 14 characters, so for "GetFieldValue(FSupplierId)" (length 26),
            // Substring(14, 11) yields "FSupplierId".
            string fieldKey = valStr.Substring(14, valStr.Length - 15).Trim();
            Field f = this.View.BusinessInfo.GetField(fieldKey);
            if (f == null)
            {
                return null;
            }
            // Header fields are read at row 0; entry fields are read at the entry's current row,
            // and an entry with no rows gives null.
            string entryKey = f.Entity is HeadEntity ? "" : f.EntityKey;
            int rowIndex = 0;
            if (!string.IsNullOrWhiteSpace(entryKey))
            {
                if (this.View.Model.GetEntryRowCount(entryKey) == 0)
                {
                    return null;
                }
                rowIndex = this.View.Model.GetEntryCurrentRowIndex(entryKey);
            }
            // A negative current row index, meaning no row is selected, also gives null.
            if (rowIndex < 0)
            {
                return null;
            }
            object fieldVal = this.View.Model.GetValue(fieldKey, rowIndex);
            if (fieldVal == null)
            {
                return "";
            }
            // Reference data values are passed as their "Id" property, so the list receives the
            // internal id rather than a display text.
            if (fieldVal is DynamicObject)
            {
                return ((DynamicObject)fieldVal)["Id"].ToString();
            }
            return fieldVal.ToString();
        }
        
    }
}
