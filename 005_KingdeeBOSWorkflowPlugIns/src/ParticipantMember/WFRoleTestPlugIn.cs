/*
 * Test form plugin that resolves workflow roles or role groups to users through a static helper
 * found by reflection. On the FBtnRole button it builds one WFRoleMember from the role, department
 * and organization ids on the form; any other button builds one WFRoleGroupMember from the
 * role-group id instead. The users the helper returns have their names joined one per line into
 * F_MOB_Remarks.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Linq;
using Kingdee.BOS.Util;
using static Kingdee.BOS.Context;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 工作流角色_参与人组件
    /// </summary>
    [HotUpdate]
    public class WFRoleTestPlugIn : AbstractDynamicFormPlugIn
    {
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBtnRole"))
            {
                // The helper type is resolved by assembly-qualified name at click time, and its
                // method is looked up as static with public or non-public visibility.
                var assembly = Type.GetType("IxbeNo.BD.App.Core.MemberWrapperUserHelper,IxbeNo.BD.App.Core");
                var helperMethod = assembly.GetMethod("GetUsersByWFRole", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);


                WFRoleMember[] wfRoles = new WFRoleMember[]
                    {
                        new WFRoleMember
                        {
                            // Each id is read from the form's data object with ToString, so these
                            // fields must hold a value when the button is clicked.
                            Id = this.Model.DataObject["FRole_Id"].ToString(),
                            BillDepartmentId = this.Model.DataObject["FRoleDept_Id"].ToString(),
                            BillOrgId = this.Model.DataObject["FRoleOrg_Id"].ToString(),
                        }
                    };
                // Invoke passes null as the target because the method is static, and the result is
                // cast to IEnumerable<UserMember>.
                var wfRolesEnumerable = helperMethod.Invoke(null, new object[] { this.Context, wfRoles }) as IEnumerable<UserMember>;

                // Names are joined with CRLF; two users named A and B give the text A, a line
                // break, then B.
                var text = String.Join("\r\n", wfRolesEnumerable.Select(r => r.Name));
                this.Model.SetValue("F_MOB_Remarks", text);
            }
            else
            {
                var assembly = Type.GetType("IxbeNo.BD.App.Core.MemberWrapperUserHelper,IxbeNo.BD.App.Core");
                // Same lookup as the role branch but for the role-group method, with the group id
                // taken from FRoleGroup_Id.
                var helperMethod = assembly.GetMethod("GetUsersByWFRoleGroup", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                WFRoleGroupMember[] wfRoles = new WFRoleGroupMember[]
                    {
                        new WFRoleGroupMember
                        {
                            Id = this.Model.DataObject["FRoleGroup_Id"].ToString(),
                            BillDepartmentId = this.Model.DataObject["FRoleDept_Id"].ToString(),
                            BillOrgId = this.Model.DataObject["FRoleOrg_Id"].ToString(),
                        }
                    };
                var wfRolesEnumerable = helperMethod.Invoke(null, new object[] { this.Context, wfRoles }) as IEnumerable<UserMember>;

                var text = String.Join("\r\n", wfRolesEnumerable.Select(r => r.Name));
                this.Model.SetValue("F_MOB_Remarks", text);
            }
        }
    }
}
