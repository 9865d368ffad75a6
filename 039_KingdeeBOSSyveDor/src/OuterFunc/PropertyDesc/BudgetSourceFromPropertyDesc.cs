/*
 * Provides a required string property whose value is a field key chosen from the fields of a
 * dimension form. EditValue first asks GetDimissionFormId for that form id, taken from a sibling
 * property that already holds a value. It then opens the CR_FieldList dialog modally and stores
 * the FieldKey of the returned FieldModel into this property.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Resource;
using System.ComponentModel;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    [Description("取数来源")]
    public class BudgetSourceFromPropertyDesc :  StringPropertyDesc, ICustomPropertyDesc
    {
        /// <summary>
        /// 展示编辑按钮
        /// </summary>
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
            string dimissionFormId = GetDimissionFormId(adpter);
            // The dimension type has to be entered first; without it an error message is shown and
            // no dialog opens.
            if (string.IsNullOrWhiteSpace(dimissionFormId))
            {
                view.ShowErrMessage("维度类型不能为空,请先输入维度类型!");
                return;
            }
            var param = new DynamicFormShowParameter
            {
                FormId = "CR_FieldList"
            };
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomComplexParams.Add("FieldValueType", 8);
            param.CustomComplexParams.Add("FormId", dimissionFormId);
            param.CustomComplexParams.Add("SourceFrom", "DIMP");
            view.ShowForm(param, (p =>
            {
                // Closing the dialog without a result leaves the current value untouched.
                if (p == null || p.ReturnData == null)
                {
                    return;
                }

                var result = p.ReturnData as FieldModel;
                view.Model.SetValue(FieldKey, result.FieldKey);
            }));
        }

        private string GetDimissionFormId(FunctionElementAdpter adpter)
        {
            string value = string.Empty;
            foreach (var item in adpter.PropertyDescCollection)
            {
                // Only the first property that has a non-empty value and a BaseDataTypeId tag is
                // used; the loop stops there. If none qualifies, the empty string is returned.
                if (item != null && !string.IsNullOrEmpty(item.ValueToString) && item.Tag != null && item.Tag.ContainsKey("BaseDataTypeId"))
                {
                    value = item.Tag["BaseDataTypeId"].ToString();
                    break;
                }
            }
            return value;
        }
    }
}
