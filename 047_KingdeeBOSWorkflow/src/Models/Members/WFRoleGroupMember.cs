/*
 * Describes a workflow role-group participant that can be narrowed by a department key and an
 * organization key, each paired with a display name. SetMemberWrapper turns each key into a bill
 * id by parsing "{key}" through DynamicText against the expression context. It writes "0" when
 * either the key or its name is blank. SetPreMemberWrapper ignores the previous-approver data and
 * runs the same resolution.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
    /// <summary>工作流角色组</summary>
    [System.Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class WFRoleGroupMember : BaseMember, ISetMemberWrapper
    {
        public override string MemberTypeId()
        {
            return "WFRoleGroup";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("工作流角色组", "00215572030037353", SubSystemType.SCM);
        }

        /// <summary>部门</summary>
        [SimpleProperty()]
        public string DepartmentKey { get; set; }

        /// <summary>部门</summary>
        [SimpleProperty()]
        public string DepartmentName { get; set; }

        /// <summary>组织</summary>
        [SimpleProperty()]
        public string OrgKey { get; set; }

        /// <summary>组织</summary>
        [SimpleProperty()]
        public string OrgName { get; set; }

        /// <summary>
        /// Unlike the key and name fields, this and BillOrgId carry no SimpleProperty attribute;
        /// they only hold results written by SetMemberWrapper.
        /// </summary>
        public string BillDepartmentId { get; set; }

        public string BillOrgId { get; set; }

        public void SetMemberWrapper(BOSExpressionContext expContext)
        {
            // Both key and name must be non-blank. For example, a DepartmentKey with an empty
            // DepartmentName still yields "0".
            if (string.IsNullOrWhiteSpace(DepartmentKey) || string.IsNullOrWhiteSpace(DepartmentName))
            {
                BillDepartmentId = "0";
            }
            else
            {
                BillDepartmentId = new DynamicText("{" + this.DepartmentKey + "}").Parse(expContext);
            }

            // The organization is handled independently of the department, so one can resolve
            // while the other falls back to "0".
            if (string.IsNullOrWhiteSpace(OrgKey) || string.IsNullOrWhiteSpace(OrgName))
            {
                this.BillOrgId = "0";
            }
            else
            {
                BillOrgId = new DynamicText("{" + this.OrgKey + "}").Parse(expContext);
            }
        }

        /// <summary>
        /// previousUserId, previousPostId and previousActId are not used; the result is the same as
        /// SetMemberWrapper.
        /// </summary>
        public void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
        {
            this.SetMemberWrapper(expContext);
        }
    }
}
