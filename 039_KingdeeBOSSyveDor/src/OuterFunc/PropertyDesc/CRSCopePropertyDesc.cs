/*
 * Lets a consolidation scope be picked from a lookup list that is limited by the consolidation
 * plan held in parameter Param1. EditValue opens the CR_Scope list with the filter from GetFilter.
 * On return it stores the selected rows in Value and writes ValueToString, the first row's number,
 * into the model field. GetFilter and Validate both read the plan through GetScopeTypeNumber, and
 * Validate refuses the parameter until Param1 has a value.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Linq;

namespace Kingdee.BOS.SyveDor.OuterFunc.PropertyDesc
{
    /// <summary>
    /// Implements ICustomPropertyDesc directly, so its table, key and form id are plain public
    /// properties, not overrides.
    /// </summary>
    public class CRSCopePropertyDesc : StringPropertyDesc,ICustomPropertyDesc
    {

        public override bool ShowEditButton
        {
            get
            {
                return true;
            }
        }


        #region implement ICustomPropertyDesc
        public string DBPrimaryKey
        {
            get
            {
                return "FEntryId";
            }
        }
        public string DBTableName
        {
            get
            {
                return "T_CR_Scope";
            }
        }
        public  string BaseDataFormID
        {
            get
            {
                return "CR_Scope";
            }
        }

        public void EditValue(IDynamicFormView view, FunctionElementAdpter adpter)
        {
            ListShowParameter listShowParameter = new ListShowParameter();

            // The list opened is the form named by BaseDataFormID.
            listShowParameter.FormId = this.BaseDataFormID;
            listShowParameter.OpenStyle.ShowType = ShowType.Modal;
            //弹出的列表是否带有过滤功能
            listShowParameter.IsLookUp = true;
            listShowParameter.Height = 550;
            listShowParameter.Width = 800;
            //过滤条件
            //根据传入的报表数据源，动态设置合并方案
            listShowParameter.ListFilterParameter.Filter = this.GetFilter(adpter);
            //是否显示审核或者弃审的数据
            listShowParameter.IsShowApproved = true;
            //是否显示已使用、未使用的菜单
            listShowParameter.IsShowUsed = true;
            //是否多选
            listShowParameter.MultiSelect = false;
            // Results arrive in the callback. A null ReturnData leaves both Value and the model
            // untouched.
            view.ShowForm(listShowParameter, p =>
            {
                //如果是数组基础资料字段，value 存储格式为[{FID:***, Number:***, Name:***}]
                if (p.ReturnData != null)
                {
                    // Value must be set before the model call because ValueToString reads it. The
                    // model then receives the first row's number, not the row collection.
                    this.Value = p.ReturnData;     
                    //插件赋值，界面值会发生变化
                    view.Model.SetValue(this.FieldKey, this.ValueToString);
                }
            });
        }
        /// <summary>
        /// Limits the list to scopes whose plan has the given number and that have at least one row
        /// in T_CR_ScopeHIS. The number is quoted with single quotes doubled. With no plan this
        /// returns an empty filter.
        /// </summary>
        public string GetFilter(FunctionElementAdpter adpter)
        {
            string scopeTypeNumber = GetScopeTypeNumber(adpter);
            if (!string.IsNullOrWhiteSpace(scopeTypeNumber))
            {
                return string.Format(@" EXISTS(select 1 from T_CR_ScopeType ST where ST.FID=t0.FID and ST.FNUMBER='{0}') 
                                        AND EXISTS(select 1 from T_CR_ScopeHIS SH where t0.FENTRYID=SH.FENTRYID)", scopeTypeNumber.Replace("'", "''"));
            }
            return string.Empty;
        }
        public override Tuple<bool, string> Validate(FunctionElementAdpter adpter)
        {
            string scopeTypeNumber = GetScopeTypeNumber(adpter);
            if (string.IsNullOrWhiteSpace(scopeTypeNumber))
            {
                return new Tuple<bool, string>(false, ResManager.LoadKDString("请先输入合并方案！", "002410030021628", SubSystemType.REPORT));
            }
            else
            {
                return new Tuple<bool, string>(true, string.Empty);
            }
        }
#endregion

        /// <summary>
        /// Uses Param1's value only if it is a string; a missing key and a non-string value both
        /// give an empty string.
        /// </summary>
        private string GetScopeTypeNumber(FunctionElementAdpter adpter)
        {
            //结果
            string scopeTypeNumber = "";
            //参数1 合并方案
            if (adpter.PropertyDescCollection.ContainsKey("Param1"))
            {
                scopeTypeNumber = adpter.PropertyDescCollection["Param1"].Value as string ?? "";
            }
            return scopeTypeNumber;
        }


        /// <summary>
        /// Declared virtual, not override, so it hides the inherited ValueToString. Only calls made
        /// through a CRSCopePropertyDesc-typed reference reach this version.
        /// </summary>
        public virtual string ValueToString
        {
            get
            {
                string result = string.Empty;
                // A selection collection gives its first row's Number, or an empty string when it
                // has no rows. Any other Value, such as a plain string, goes to the inherited
                // conversion.
                if (this.Value is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection listSelectedRowCollection = (this.Value as ListSelectedRowCollection);
                    if (listSelectedRowCollection.Count > 0)
                    {
                        // 0 第一个的编码
                        result = listSelectedRowCollection[0].Number;
                    }
                }
                else
                {
                    // Value 在转字典表时，可能变成string，此处做个特殊处理
                    result = base.ValueToString;
                }
                return result;
            }
        }
    }
}
