/*
 * Provides a required text parameter whose edit button opens a single-select list of budget
 * dimensions, passing SourceFrom set to DIMP. The chosen row's number becomes the value, and its
 * base-data type ID is stored in Tag under BaseDataTypeId, where the dimension-value list
 * parameter looks for it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 预算维度类型
    /// </summary>
    [Description("维度类型")]
    public class BudgetDimissionTypePropertyDesc : StringPropertyDesc,ICustomPropertyDesc
    {
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }

        public override bool IsMustInput
        {
            get
            {
                return true;
            }
        }

        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            var param = new ListShowParameter();
            param.FormId = "CR_Dimension";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomComplexParams.Add("SourceFrom", "DIMP");
            param.MultiSelect = false;
            param.Caption = ResManager.LoadKDString("预算维度列表", "00215203030039973", SubSystemType.BOS);
            param.IsLookUp = true;
            view.ShowForm(param, (p) =>
            {
                if (p.ReturnData != null)
                {
                    // Only the first selected row is used. Tag is replaced, not merged, on each
                    // pick, and the stored type ID comes from the row's FBaseDataType_Id column.
                    var rowData = (p.ReturnData as ListSelectedRowCollection).First();
                    view.Model.SetValue(this.FieldKey, rowData.Number);
                    Tag = new Dictionary<string, object> { { "BaseDataTypeId", Convert.ToString(rowData.DataRow["FBaseDataType_Id"]) } };
                }
            });
        }
    }
}
