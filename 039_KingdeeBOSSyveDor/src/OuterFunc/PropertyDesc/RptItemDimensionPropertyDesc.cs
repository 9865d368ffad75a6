/*
 * Edits a list of item dimension settings through the modal form CR_RptItemDimension. The returned
 * data is kept as Value, and ValueToString renders a List<ItemDimensionParams> as bracketed,
 * delimited text that is written into the field.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class RptItemDimensionPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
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
            parameter.FormId = "CR_RptItemDimension";
            parameter.OpenStyle.ShowType = ShowType.Modal;

            view.ShowForm(parameter, (p) =>
            {
                        // An empty or whitespace result changes nothing; Value is assigned first
                        // because ValueToString is built from it.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(p.ReturnData))
                        {
                            Value = p.ReturnData;
                            view.Model.SetValue(this.FieldKey, ValueToString);
                        }
            });
        }

        /// <summary>
        /// 数据值的字符串
        /// </summary>
        public override string ValueToString
        {
            get
            {
                string resultStr = "";
                List<ItemDimensionParams> valueList = Value as List<ItemDimensionParams>;
                if (valueList != null)
                {
                    foreach (var itemParams in valueList)
                    {
                        // Each entry becomes [id~+~number~+~name~+~from:to], e.g.
                        // [1~+~N1~+~Name~+~a:b]. Entries are joined with |, and the leading | is
                        // then removed, so an empty list gives an empty string.
                        string itemstr = string.Format("[{0}{4}{1}{4}{2}{4}{3}]", itemParams.BaseDataTypeId, itemParams.BaseDataTypeNumber, itemParams.BaseDataTypeName, string.Format("{0}:{1}", itemParams.ItemDimensionFrom, itemParams.ItemDimensionTo), "~+~");
                        resultStr = string.Format("{0}|{1}", resultStr, itemstr);
                    }

                    if (!string.IsNullOrWhiteSpace(resultStr))
                    {
                        resultStr = resultStr.Remove(0, 1);
                    }

                }
                else
                {
                    // Any Value that is not such a list, including null, uses the base text.
                    resultStr = base.ValueToString;
                }

                return resultStr;
            }
        }
    }
}
