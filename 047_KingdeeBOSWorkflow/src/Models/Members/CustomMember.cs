/*
 * Same stored type id and display name as CustomComplexMember, but built on BaseMember instead of
 * VariableMember. It therefore has no participant type, form id or IdWarpper resolution.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
	[Serializable]
	[DataEntityType]
	public class CustomMember : BaseMember
	{
		[SimpleProperty]
		public string CustomMemberTypeId { get; set; }

		[SimpleProperty]
		public string ExtProperty { get; set; }

		public override string MemberTypeId()
		{
			return CustomMemberTypeId;
		}

		public override string MemberTypeName(Context ctx)
		{
			return ResManager.LoadKDString("自定义参与人", "0025673000005837", SubSystemType.WF);
		}
	}
}
