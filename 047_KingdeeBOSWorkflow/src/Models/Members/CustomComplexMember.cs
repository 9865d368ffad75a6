/*
 * Variable participant whose type id is the stored CustomMemberTypeId. Subclasses such as
 * CustomPartiMember replace it with a constant, and all of them share one localized display name.
 */
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Workflow.Models.Members
{
	[Serializable]
	[DataEntityType]
	public class CustomComplexMember : VariableMember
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
