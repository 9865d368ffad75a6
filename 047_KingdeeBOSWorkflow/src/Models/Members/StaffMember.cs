/*
 * Defines the staff participant member, giving it a constant type key and a localized display name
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
    public class StaffMember : BaseMember
    {
        public override string MemberTypeId()
        {
            return "Staff";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("任岗员工", "002534030017269", SubSystemType.WF);
        }
    }
}
