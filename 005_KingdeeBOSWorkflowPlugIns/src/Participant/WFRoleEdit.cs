/*
 * Form plugin for the workflow role editor: it shows only the tab matching the member type in
 * FType and selects it, both on first data binding and whenever FType changes, and lets five
 * member pickers list records across organizations.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using System;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    [Kingdee.BOS.Util.HotUpdate]
    public class WFRoleEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 类型被改变后
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase("FType"))
            {
                SetEntityVisible();
            }
        }

        /// <summary>
        /// 首次绑定数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            SetEntityVisible();
        }

        /// <summary>
        /// F7选择开启不进行组织隔离
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Only list-based pickers carry the organization isolation flag; other selection forms
            // are left unchanged.
            if (!(e.DynamicFormShowParameter is ListShowParameter listShowParameter))
            {
                return;
            }

            string[] multiSelectField = new[] { "F_Emp_Emp", "F_Emp_Dept", "F_Post_Post", "F_Post_Dept", "F_Dept_Dept" };
            if (multiSelectField.Any(o => o.EqualsIgnoreCase(e.FieldKey)))
            {
                // With isolation off, the pickers on these five fields offer employees, posts and
                // departments from any organization, not just the current one.
                listShowParameter.IsIsolationOrg = false;
            }
        }

        /// <summary>
        /// 设置控件显示
        /// </summary>
        private void SetEntityVisible()
        {
            // Enum.TryParse accepts the enum name or its number; an empty or unparseable FType
            // leaves tab visibility and selection as they are.
            if (!Enum.TryParse(((this.Model.GetValue("FType")) ?? string.Empty).ToString(), out WFRoleMemberType type))
            {
                return;
            }

            View.GetControl<Container>("F_Tab_Emp").Visible = type == WFRoleMemberType.Emp;
            View.GetControl<Container>("F_Tab_Post").Visible = type == WFRoleMemberType.Post;
            View.GetControl<Container>("F_Tab_Dept").Visible = type == WFRoleMemberType.Dept;
            TabControl tabControl = View.GetControl<TabControl>("F_Tab");
            // Tab index is the enum offset from Emp, so the tab order must follow the Emp, Post,
            // Dept order of the enum.
            tabControl.SelectedIndex = type - WFRoleMemberType.Emp;
        }
    }
}
