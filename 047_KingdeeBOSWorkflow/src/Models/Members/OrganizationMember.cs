/*
 * Plain member with the fixed type id "Organization" and a localized display name; unlike variable
 * members it has no wrapper resolution step.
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
	public class OrganizationMember : BaseMember
	{
		public override string MemberTypeId()
		{
			return "Organization";
		}

		public override string MemberTypeName(Context ctx)
		{
			return ResManager.LoadKDString("组织", "002534030023948", SubSystemType.GL);
		}
	}
}
