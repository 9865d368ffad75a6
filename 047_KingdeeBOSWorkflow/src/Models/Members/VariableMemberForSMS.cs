/*
 * Same resolution logic as VariableMember, repeated on BaseMember rather than inherited, with type
 * id "Field" and the same display name as VariableMember.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.Member;

namespace Kingdee.BOS.Workflow.Models.Members
{
	[Serializable]
	[DataEntityType]
	public class VariableMemberForSMS : BaseMember, ISetMemberWrapper, IVariableMember
	{
		[SimpleProperty]
		public ParticipantType ParticipantType { get; set; }

		[SimpleProperty]
		public string RefBDFormId { get; set; }

		/// <summary>
		/// Null until SetMemberWrapper or SetPreMemberWrapper assigns it.
		/// </summary>
		public string IdWarpper { get; set; }

		public virtual void SetMemberWrapper(BOSExpressionContext expContext)
		{
			IdWarpper = new DynamicText("{" + base.Id + "}").Parse(expContext);
		}

		/// <summary>
		/// Example: previousActId 5 matches only Id "WF.GetApprovalActionExecutor(5)". That Id or
		/// "WF.PreviousApprover" yields previousUserId as text; any other Id is parsed as "{Id}"
		/// against expContext.
		/// </summary>
		public virtual void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
		{
			if (base.Id == "WF.PreviousApprover")
			{
				IdWarpper = previousUserId.ToString();
			}
			else if (base.Id == $"WF.GetApprovalActionExecutor({previousActId})")
			{
				IdWarpper = previousUserId.ToString();
			}
			else
			{
				SetMemberWrapper(expContext);
			}
		}

		public override string MemberTypeId()
		{
			return "Field";
		}

		public override string MemberTypeName(Context ctx)
		{
			return ResManager.LoadKDString("参与人变量", "002534030017272", SubSystemType.GL);
		}
	}
}
