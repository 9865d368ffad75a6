/*
 * Defines the post participant member, giving it a constant type key and a localized display name
 * loaded by resource key from the WF subsystem.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
    [Serializable]
    [DataEntityType]
    public class PostMemeber : BaseMember
    {
        public override string MemberTypeId()
        {
            return "Post";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("岗位", "002534030017260", SubSystemType.WF);
        }
    }
}
