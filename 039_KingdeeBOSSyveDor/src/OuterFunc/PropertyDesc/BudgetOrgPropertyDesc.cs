/*
 * Lets a user pick budget or business organizations for a string property through a modal
 * multi-select list on the BM_DEPTORG form, and writes the choice back as one delimited string.
 * EditValue builds the list parameters and passes the current value as "OrgValue". For the BGData,
 * FZData and DimP element types it also passes a scheme tuple from GetBudgetScheme, which reads
 * sibling properties first and the session's ReportProperty second. The close callback formats the
 * selected rows in one of two ways depending on the element type.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// 业务组织属性控件
    /// </summary>
    public class BudgetOrgPropertyDesc : StringPropertyDesc, ICustomPropertyDesc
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

        /// <summary>
        /// 编辑事件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="adpter"></param>
        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            ListShowParameter param = new ListShowParameter();
            param.FormId = "BM_DEPTORG";
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomComplexParams.Add("OrgValue", Value);
            // Element type names are compared case-insensitively; other element types open the
            // list without any scheme information.
            if (adpter.ElementTypeName.Equals("BGData", StringComparison.OrdinalIgnoreCase) || adpter.ElementTypeName.Equals("FZData", StringComparison.OrdinalIgnoreCase)
                || adpter.ElementTypeName.Equals("DimP", StringComparison.OrdinalIgnoreCase))
            {
                ReportProperty reportProperty = null;
                object obj = null;
                // The session entry may be missing or of another type; either way reportProperty
                // stays null, and GetBudgetScheme then returns scheme id 0.
                if (view.Session.TryGetValue("ReportProperty", out obj))
                {
                    reportProperty = obj as ReportProperty;
                }

                var SchemeInfo = GetBudgetScheme(adpter, reportProperty);
                param.CustomComplexParams.Add("FormularScheme", SchemeInfo);
            }
            param.MultiSelect = true;
            param.IsLookUp = true;
            param.Height = 415;
            param.Width = 600;
            view.ShowForm(param, (p) =>
            {
                // A null ReturnData, such as when the dialog is closed without a choice, leaves
                // the field value unchanged.
                if (p.ReturnData != null)
                {
                    List<string> reslutlist = new List<string>();
                    // DimP stores plain organization numbers joined by ";", while the other types
                    // store "type:number" pairs joined by "~".
                    if (adpter.ElementTypeName.Equals("DimP", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var obj in p.ReturnData as ListSelectedRowCollection)
                        {
                            var type = Convert.ToString(obj.DataRow["FORGTYPE"]);
                            // For a department row the number comes from its referenced owner
                            // organization, and the row is skipped when that reference is null;
                            // any other row adds its own Number.
                            if (type == "DEPT")
                            {
                                var value = obj.DataRow["FOWNERORGID_Ref"] as DynamicObject;
                                if (value != null)
                                {
                                    reslutlist.Add(value["Number"].ToString());
                                }
                            }
                            else
                            {
                                reslutlist.Add(obj.Number);
                            }
                        }

                        view.Model.SetValue(this.FieldKey, string.Join(";", reslutlist));
                    }
                    else
                    {
                        foreach (var obj in p.ReturnData as ListSelectedRowCollection)
                        {
                            var type = Convert.ToString(obj.DataRow["FORGTYPE"]);
                            var number = Convert.ToString(obj.DataRow["FNUMBER"]);
                            // Example: rows with FORGTYPE ORG/FNUMBER 100 and DEPT/200 give the
                            // value "ORG:100~DEPT:200".
                            reslutlist.Add($"{type}:{number}");
                        }
                        view.Model.SetValue(this.FieldKey, string.Join("~", reslutlist));
                    }
                   
                }
            });
        }

        /// <summary>
        /// 获取方案ID和方案过滤条件
        /// </summary>
        /// <param name="adpter"></param>
        /// <returns></returns>
        private Tuple<int, string> GetBudgetScheme(FunctionElementAdpter adpter, ReportProperty reportProperty)
        {
            string filter = "";
            int schemeId = 0;
            // Every property in the collection is checked, so if several BM_SCHEME properties
            // exist, the value of the last one wins.
            foreach (var desc in adpter.PropertyDescCollection)
            {
                var propertyDesc = desc as DynamicBaseDataPropertyDesc;
                if (propertyDesc != null && propertyDesc.BaseDataFormID.Equals("BM_SCHEME", StringComparison.OrdinalIgnoreCase))
                {
                    filter = desc.ValueToString;
                }
            }

            // The report's scheme id is used only when no scheme property has a non-blank value.
            // The accounting parameter's id takes priority when it is positive. Example:
            // AcctParameter.SchemeId 0 and SchemeId 15 give (15, "").
            if (string.IsNullOrWhiteSpace(filter) && reportProperty != null)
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
            // Either part can be empty: schemeId stays 0 whenever a filter was found or no report
            // property was available.
            return Tuple.Create(schemeId, filter);
        }
    }
}
