/*
 * Edits a report item range through the modal form GARTEDOR_RptItemParams, passing the current
 * Value in as OrgValue. On return the new Value is kept, and ValueToString writes it into the
 * field, reducing a DynamicObject array to a from:to range of Number values.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class RptItemPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
    {
        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }

        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {

            DynamicFormShowParameter parameter = new DynamicFormShowParameter();
            parameter.FormId = "GARTEDOR_RptItemParams";
            parameter.OpenStyle.ShowType = ShowType.Modal;

            /// 传入核算体系/采购组织/销售组织显示数据
            parameter.CustomComplexParams.Add("OrgValue", Value);
            view.ShowForm(parameter, (p) =>
          {
                  // A null result leaves Value and the field unchanged; Value is set first because
                  // ValueToString reads it.
                  if (p.ReturnData != null)
                  {
                      Value = p.ReturnData;
                      view.Model.SetValue(this.FieldKey, ValueToString);
                  }
          });
        }

        /// <summary>
        /// 数据值的字符串（格式化后的）
        /// </summary>
        public override string ValueToString
        {
            get
            {
                string resultStr = "";
                if (Value is DynamicObject[])
                {
                    DynamicObject[] valueArr = Value as DynamicObject[];
                    // Only the first two elements count: numbers 1001 and 1009 give 1001:1009, a
                    // single 1001 gives 1001:1001, and an empty array gives an empty string.
                    if (valueArr.Length > 0)
                    {
                        resultStr = valueArr[0]["Number"].ToString();
                        if (valueArr.Length > 1)
                        {
                            resultStr = string.Format("{0}:{1}", resultStr, valueArr[1]["Number"].ToString());
                        }
                        else
                        {
                            resultStr = string.Format("{0}:{1}", resultStr, resultStr);
                        }
                    }
                }
                else
                {
                    // Anything that is not a DynamicObject array uses the base text.
                    resultStr = base.ValueToString;
                }
                return resultStr;
            }
        }
    }
}
