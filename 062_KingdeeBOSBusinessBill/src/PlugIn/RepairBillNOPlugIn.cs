/*
 * Tracks a first-generated bill number on a bill form and offers a lookup of the coding rule tied
 * to the current bill type. After a successful save it reads the bill number field and clears
 * _sFirstBillNo when the saved number equals it. GetCodeRuleByBillType works from the form's bill
 * type field to the selected bill type's coding rule id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 重新获取单据编码（保存成功后将与编码规则中的单据编号进行比较，如果现在编码不是第一次生成单据编码则不清空原单据编码）
    /// </summary>
    [Description("重新获取单据编码插件")]
    public class RepairBillNOPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// 单据首次产生编号
        /// </summary>
        private string _sFirstBillNo = "";

        /// <summary>
        /// 原始单据编号
        /// </summary>
        private List<string> _lstOriBillNo = new List<string>();

        public override void AfterSave(AfterSaveEventArgs e)
        {
            // Only successful saves are checked; a failed save leaves the stored first number as
            // it was. A null number, or a value that is not a string, never equals the stored
            // string.
            if (e.OperationResult.IsSuccess == true)
            {
                Field fieldInfo = this.View.BusinessInfo.GetBillNoField();
                string sBillNo = this.Model.GetValue(fieldInfo) as string;
                if (sBillNo == this._sFirstBillNo)
                {
                    this._sFirstBillNo = "";
                }
            }
        }

        /// <summary>
        /// 根据单据类型获取对应编码规则
        /// </summary>
        private string GetCodeRuleByBillType()
        {
            // Returns an empty string whenever a step is missing: no bill number field, no bill
            // type field, no selected bill type or no rule id.
            string sCodeRuleId = string.Empty;
            Field fieldInfo = this.View.BusinessInfo.GetBillNoField();
            if (fieldInfo == null)
            {
                return sCodeRuleId;
            }
            List<Field> lstFileds = this.View.BusinessInfo.GetFieldList();
            Form form = this.View.BusinessInfo.GetForm();
            BillTypeField billTypeField = null;
            // Only a form whose ElementType is 100 is searched for a bill type field; any other
            // form gets an empty result.
            if (form.ElementType == 100)
            {
                billTypeField = lstFileds.Find(p => p is BillTypeField) as BillTypeField;
            }
            if ((billTypeField != null) && billTypeField.BillTypeInfo.Count > 0)
            {
                DynamicObject oBillType = this.Model.GetValue(billTypeField.Key) as DynamicObject;
                if (oBillType != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(oBillType["Id"]))
                {
                    // Ids are compared as strings to find the selected bill type among the field's
                    // BillTypeInfo entries.
                    DynamicObject oTmpBillType = billTypeField.BillTypeInfo.Find(p => p["Id"].ToString().Equals(oBillType["Id"].ToString()));
                    if (oTmpBillType != null)
                    {
                        BillType curBillType = (BillType)oTmpBillType;
                        if (curBillType.BillCodeRuleID != null && curBillType.BillCodeRuleID["Id"] != null)
                        {
                            sCodeRuleId = curBillType.BillCodeRuleID["Id"].ToString();
                        }
                    }
                }
            }
            return sCodeRuleId;
        }
    }
}
