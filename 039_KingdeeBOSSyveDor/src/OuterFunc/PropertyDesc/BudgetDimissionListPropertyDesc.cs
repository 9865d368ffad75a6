/*
 * Provides a text parameter whose edit button opens a multi-select lookup list of dimension
 * values. The list's form comes from a BaseDataTypeId tag on another parameter of the function,
 * which the dimension-type parameter sets when a type is picked; with none found, a notice is
 * shown. The selected rows are turned into a compact string. Runs of rows with adjacent row keys
 * collapse into start:end ranges, single rows stay as their number, and the parts are joined with
 * semicolons.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    [Description("纬度值列表")]
    public class BudgetDimissionListPropertyDesc : StringPropertyDesc,ICustomPropertyDesc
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
            var formId = GetDimissionFormId(adpter);
            if (string.IsNullOrWhiteSpace(formId))
            {
                view.ShowErrMessage("维度类型不能为空,请先输入维度类型!", "", MessageBoxType.Notice);
                return;
            }
            var param = new Core.List.ListShowParameter();
            param.FormId = formId;//维度类型(预算维度基础资料)
            param.OpenStyle.ShowType = ShowType.Modal;
            // Multiple rows can be selected, which is what lets GetDimissionReturnStr build
            // ranges.
            param.MultiSelect = true;
            param.IsLookUp = true;
            param.IsShowApproved = true;
            param.IsShowUsed = true;
            view.ShowForm(param, (p) =>
            {
                if (p.ReturnData != null)
                {
                    var list = p.ReturnData as ListSelectedRowCollection;
                    view.Model.SetValue(this.FieldKey, GetDimissionReturnStr(list));
                }
            });
        }

        private string GetDimissionFormId(FunctionElementAdpter adpter)
        {
            var formId = string.Empty;
            foreach (var item in adpter.PropertyDescCollection)
            {
                // Only parameters with a non-empty value are checked, and the first one carrying
                // the tag wins.
                if (item != null && !string.IsNullOrEmpty(item.ValueToString))
                {
                    if (item.Tag != null && item.Tag.ContainsKey("BaseDataTypeId"))
                    {
                        formId = item.Tag["BaseDataTypeId"].ToString();
                        break;
                    }
                }
            }
            return formId;
        }

        private string GetDimissionReturnStr(ListSelectedRowCollection listData)
        {
            var result = string.Empty;
            var startNumber = "";
            var endNumber = "";
            var compareNumber = "";
            var dicResult = new Dictionary<string, string>();
            var compareRowNum = 0;
            // Rows are taken in collection order; each row either extends the current run or
            // starts a new one keyed by its number.
            foreach (var rowData in listData)
            {
                compareNumber = rowData.Number;
                if (string.IsNullOrWhiteSpace(startNumber))
                {
                    compareRowNum = rowData.RowKey;
                    startNumber = compareNumber;
                    endNumber = compareNumber;
                }
                else
                {
                    // Adjacency uses the absolute key difference, so keys 5 then 4 also extend a
                    // run.
                    if (Math.Abs(compareRowNum-rowData.RowKey)==1)
                    {
                        endNumber = compareNumber;
                    }
                    else
                    {
                        startNumber = compareNumber;
                        endNumber = compareNumber
                            ;
                    }
                    compareRowNum = rowData.RowKey;
                }
                // The run's end is overwritten as it grows. If the same start number appears again
                // later, its later end replaces the earlier one.
                if (dicResult.ContainsKey(startNumber))
                {
                    dicResult[startNumber] = endNumber;
                }
                else
                {
                    dicResult.Add(startNumber, endNumber);
                }
            }
            var return0bj = new List<string>();
            foreach (var data in dicResult)
            {
                // Trace: keys 3, 4, 5, 8 with numbers A, B, C, D build {A: C, D: D}, giving "A:C"
                // and "D".
                if (data.Key==data.Value)
                {
                    return0bj.Add(data.Key);
                }
                else
                {
                    return0bj.Add(data.Key + ":" + data.Value);
                }
            }
            // The result for that trace is "A:C;D"; an empty selection gives an empty string.
            result = string.Join(";", return0bj);
            return result;
        }
    }
}
