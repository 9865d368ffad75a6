/*
 * Design-form plugin for role-group participants. Lookups on the base role field are limited to
 * enabled records, while department and organization name lookups open the handler's design
 * context lists and bind the choice to the matching key and name fields. Entering a role group by
 * number drops the enabled-only condition. After binding and after every data change, the grid
 * recolors each role-group cell by its forbid status.
 */
using System;
using System.Dynamic;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper.ParticipantMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    [Description("工作流角色组型参与人设计界面")]
    public class WFRoleGroupMembersEdit : BaseMembersEdit<WFRoleGroupHandler>
    {

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            var field = e.FieldKey.ToUpperInvariant();
            switch (field)
            {
                case "FBASEROLE"://角色
                    // Only records with forbid status A appear in the base role lookup list.
                    e.ListFilterParameter.Filter = "FFORBIDSTATUS = 'A'";
                    break;
                case "FDEPARTMENTNAME":
                    DepartmentBeforeF7(e);
                    break;
                case "FORGNAME":
                    OrgBeforeF7(e);
                    break;
            }
        }

        private void DepartmentBeforeF7(BeforeF7SelectEventArgs e)
        {
            ContextKey = MemberDefine.FDepartmentKey;
            ContextName = MemberDefine.FDepartmentName;
            // FlowDesignContextData is read without a null check, so the handler's context must be
            // assigned before this lookup opens.
            ShowDesignContextForm(MemberHandler.FlowDesignContextData.DesignContextDataForDepartment);
        }

        private void OrgBeforeF7(BeforeF7SelectEventArgs e)
        {
            ContextKey = MemberDefine.FOrgKey;
            ContextName = MemberDefine.FOrgName;
            ShowDesignContextForm(MemberHandler.FlowDesignContextData.DesignContextDataForOrganization);
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // 修复舍弃标记报错
            if (StringUtils.EqualsIgnoreCase(e.BaseDataFieldKey, "FWFRoleGroup"))
            {
                // For FWFRoleGroup, approval and usage checks are turned off and the exact text
                // "AND FFORBIDSTATUS = 'A'" is removed from the number query, so records with
                // other forbid statuses still resolve by number; base runs afterwards with these
                // changes.
                e.IsShowApproved = false;
                e.IsShowUsed = false;
                e.QueryBuilderParemeter.FilterClauseWihtKey = e.QueryBuilderParemeter.FilterClauseWihtKey.Replace("AND FFORBIDSTATUS = 'A'", "");
            }

            base.BeforeSetItemValueByNumber(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Coloring runs after base binding so it sees the loaded rows.
            SetCellColor();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            SetCellColor();
        }

        // 修改禁用后的颜色
        private void SetCellColor()
        {
            // 待修改分录颜色
            int count = this.Model.GetEntryRowCount(MemberDefine.FWFRoleGroups);
            EntryGrid entryGrid = View.GetControl<EntryGrid>(MemberDefine.FWFRoleGroups);
            for (int i = 0; i < count; i++)
            {
                Kingdee.BOS.Orm.DataEntity.DynamicObject model = this.Model.GetValue(MemberDefine.FWFRoleGroup, i) as Kingdee.BOS.Orm.DataEntity.DynamicObject;
                if (model != null
                    && model.Contains("ForbidStatus")) // 判断是否舍弃
                {
                    // 舍弃为 B 禁用为 A
                    if ((model["ForbidStatus"] ?? "").ToString() == "B")
                    {
                        // A value whose ForbidStatus is B turns the cell red; continue skips the
                        // black reset below.
                        entryGrid.SetForecolor(MemberDefine.FWFRoleGroup, "#FF0000", i);
                        continue;
                    }
                }
                // Every other row, including empty ones, is set back to black explicitly, so a
                // cell that was red turns black once its value changes.
                entryGrid.SetForecolor(MemberDefine.FWFRoleGroup, "#000000", i);
            }

        }
    }
}
