/*
 * Provides a text parameter with an edit button that opens a modal auxiliary-property picker. It
 * takes the material number from the first material dynamic base-data parameter of the same
 * function and passes it, with the current text value, to the form. Any returned data is written
 * back into this parameter's field.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class AuxPtyPropertyDesc : StringPropertyDesc,ICustomPropertyDesc
    {
        #region 继承属性
        public override bool ShowEditButton
        {
            get { return true;}
        }
        #endregion 继承属性
        #region 实现方法
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            // With no material parameter the number is empty, and the form is still opened without
            // a prior check.
            var materialNumber = GetMaterialNumber(adpter);
            var parameter = new Core.DynamicForm.DynamicFormShowParameter()
            {
                FormId = "AMB_AuxPtyParams"
            };
            parameter.OpenStyle.ShowType = ShowType.Modal;
            parameter.CustomParams.Add("MaterialNumber", materialNumber);
            // Unlike the other pickers here, which use CustomComplexParams, these values go
            // through CustomParams.
            parameter.CustomParams.Add("AuxPtyValue", this.ValueToString);
            view.ShowForm(parameter, (p) =>
            {
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                }
            });
        }

        /// <summary>
        /// 获取物料编码
        /// </summary>
        /// <returns></returns>
        private string GetMaterialNumber(FunctionElementAdpter adpter)
        {
            var materialNumber = "";
            foreach (var item in adpter.PropertyDescCollection)
            {
                var dynamicProp = item as DynamicBaseDataPropertyDesc;
                // The loop stops at the first material parameter, even when its value is empty.
                if (dynamicProp != null && dynamicProp.BaseDataFormID == "BD_MATERIAL")
                {
                    materialNumber = item.ValueToString;
                    break;
                }
            }
            return materialNumber;
        }
        #endregion 实现方法
    }
}
