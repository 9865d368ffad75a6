/*
 * Defines the role participant member: MemberTypeId returns a constant key, and MemberTypeName
 * loads its localized display name by resource key from the WF subsystem.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
    [Serializable]
    [DataEntityType]
    public class RoleMember : BaseMember
    {
        public override string MemberTypeId()
        {
            return "Role";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("角色", "002534030017266", SubSystemType.WF);
        }
    }
}
