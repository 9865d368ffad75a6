/*
 * Customizes the department-participant edit form. Opening the lookup on the department name field
 * first points the shared ContextKey and ContextName fields at the department key and name
 * columns. It then reads the row's department type: a constant opens a department list whose picks
 * are written into those columns, and any other value opens the design-context picker with the
 * department context data. Changing the department type clears both columns on that row, so a
 * value chosen under one type is never kept under the other.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 部门型参与人设计界面
    /// </summary>
    [Description("部门型参与人设计界面")]
    public class DepartmentMembersEdit : BaseMembersEdit<DepartmentHandler>
    {

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // The comparison ignores case, so any casing of this field key triggers the department
            // lookup; other fields get no handling here.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDEPARTMENTNAME"))
            {
                DepartmentBeforeF7(e);
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // 监听“部门类型”的改变，清掉“部门名称”的值
            if (StringUtils.EqualsIgnoreCase(((AbstractElement)e.Field).Key, "FDepartmentType"))
            {
                // e.Row limits the clearing to the edited row; every other row keeps its
                // department.
                this.Model.SetValue("FDepartmentKey", null, e.Row);
                this.Model.SetValue("FDepartmentName", null, e.Row);
            }
        }

        /// <summary>
        /// 选择“部门名称”字段时的触发
        /// </summary>
        private void DepartmentBeforeF7(BeforeF7SelectEventArgs e)
        {
            // 部门部分比较特殊
            this.ContextKey = "FDepartmentKey";
            // Both the list callback and ShowDesignContextForm write through these two fields, so
            // they must be set before either picker opens.
            this.ContextName = "FDepartmentName";

            // Convert.ToInt32 turns an empty value into 0 before the cast, so a row with no type
            // set still yields an enum value and is compared against Const.
            DepartmentMemeberType type = (DepartmentMemeberType)Convert.ToInt32(this.Model.GetValue("FDepartmentType", e.Row));

            // 使用常量
            if (type == DepartmentMemeberType.Const)
            {
                DepartmentConstF7(e);
            }
            // 使用变量
            else
            {
                ShowDesignContextForm(MemberHandler.FlowDesignContextData.DesignContextDataForDepartment);
            }
        }

        /// <summary>
        /// 为部门类型为常量时的单独放行，使用列表进行放行
        /// </summary>
        /// <param name="e"></param>
        private void DepartmentConstF7(BeforeF7SelectEventArgs e)
        {
            ListShowParameter param = new ListShowParameter();
            param.MultiSelect = false;                          // 非多选的列表
            param.FormId = "WF_D_ParticipantDepartment";        // 列表formid
            param.IsLookUp = true;
            // Assigning Filter replaces whatever filter the parameter held; only records matching
            // both status conditions are listed.
            param.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";

            this.View.ShowForm(param, result =>
            {
                if (result.ReturnData != null)
                {
                    int rowIndexAccumulated = 0;

                    // Although MultiSelect is off, the loop handles several returned rows: the
                    // first fills the row that opened the lookup, and each later one is appended.
                    // Example: with 5 rows and the lookup on row 2, three picks fill row 2, then
                    // insert rows 5 and 6.
                    foreach (ListSelectedRow item in result.ReturnData as ListSelectedRowCollection)
                    {
                        if (rowIndexAccumulated == 0)
                        {
                            View.Model.SetValue(ContextKey, item.PrimaryKeyValue, e.Row);
                            View.Model.SetValue(ContextName, item.Name, e.Row);
                        }
                        else
                        {
                            // The row count read before the insert is the index of the new last
                            // row.
                            int index = View.Model.GetEntryRowCount("FDepartment");

                            View.Model.InsertEntryRow("FDepartment", index);
                            View.Model.SetValue(ContextKey, item.PrimaryKeyValue, index);
                            View.Model.SetValue(ContextName, item.Name, index);
                        }

                        rowIndexAccumulated++;
                    }
                }
            });
        }
    }
}
