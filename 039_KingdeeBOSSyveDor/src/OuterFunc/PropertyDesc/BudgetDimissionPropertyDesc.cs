/*
 * Provides a text parameter whose edit button opens a modal budget-dimension-scope form, passing
 * the current value as DimScope and writing any returned data back. For BGData and FZData
 * functions, it also passes a budget scheme as a pair of an integer ID and a number string. The
 * number comes from a scheme dynamic base-data parameter. Only when that is blank is the ID taken
 * from the report properties in the session.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Util;
using System;
namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    public class BudgetDimissionPropertyDesc : StringPropertyDesc,ICustomPropertyDesc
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
            DynamicFormShowParameter dynamicParam = new DynamicFormShowParameter();
            dynamicParam.FormId = "BM_BugdetDimScope";
            dynamicParam.OpenStyle.ShowType = ShowType.Modal;
            dynamicParam.CustomComplexParams.Add("DimScope", Value);

            // Case is ignored, so "bgdata" also matches.
            if (adpter.ElementTypeName.Equals("BGData", StringComparison.OrdinalIgnoreCase) ||
                adpter.ElementTypeName.Equals("FZData", StringComparison.OrdinalIgnoreCase))
            {
                //需要传递预算方案
                ReportProperty reportProperty = null;
                object reportInfo;
                if (view.Session.TryGetValue("ReportProperty", out reportInfo))
                {
                    reportProperty = (reportInfo as ReportProperty);
                }
                var schemeInfo = GetBudgetScheme(adpter, reportProperty);
                // Other element types send no FormularScheme entry at all.
                dynamicParam.CustomComplexParams.Add("FormularScheme", schemeInfo);
            }

            dynamicParam.MultiSelect = false;
            view.ShowForm(dynamicParam, (p) =>
            {
                if (p.ReturnData != null)
                {
                    view.Model.SetValue(this.FieldKey, p.ReturnData);
                }
            });
        }

        private Tuple<int, String> GetBudgetScheme(FunctionElementAdpter adpter, ReportProperty reportProperty)
        {
            var scheme = "";
            var schemeId = 0;
            foreach (var item in adpter.PropertyDescCollection)
            {
                // There is no break, so with several scheme parameters the last one's value is
                // used.
                var dynamicProp = item as DynamicBaseDataPropertyDesc;//预算方案是动态基础资料属性
                if (dynamicProp != null && dynamicProp.BaseDataFormID.Equals("BM_SCHEME", StringComparison.OrdinalIgnoreCase))
                {
                    scheme = item.ValueToString;
                }
            }
            // Example: with no scheme number and AcctParameter.SchemeId 5 the pair is (5, empty).
            // With SchemeId 0 there, the report's own SchemeId is used. When a scheme number is
            // found, the ID stays 0.
            if (string.IsNullOrWhiteSpace(scheme)&&reportProperty!=null)
            {
                if (reportProperty.AcctParameter != null && reportProperty.AcctParameter.SchemeId > 0)
                {
                    schemeId = reportProperty.AcctParameter.SchemeId;
                }
                else
                {
                    schemeId = reportProperty.SchemeId;
                }
            }
            return Tuple.Create(schemeId, scheme);
        }
    }
}
