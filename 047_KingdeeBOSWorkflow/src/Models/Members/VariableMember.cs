/*
 * Participant whose real id is computed at run time. The stored Id is an expression, and
 * SetMemberWrapper or SetPreMemberWrapper writes the resolved text into IdWarpper. Wrappers later
 * split that text into numeric ids.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.Member;
using System;

namespace Kingdee.BOS.Workflow.Models.Members
{
	[Serializable]
	[DataEntityType]
	public class VariableMember : BaseMember, ISetMemberWrapper, IVariableMember
	{
		[SimpleProperty]
		public ParticipantType ParticipantType { get; set; }

		[SimpleProperty]
		public string RefBDFormId { get; set; }

		/// <summary>
		/// Null until one of the two set methods assigns it.
		/// </summary>
		public string IdWarpper { get; set; }

		public virtual void SetMemberWrapper(BOSExpressionContext expContext)
		{
			IdWarpper = new DynamicText("{" + base.Id + "}").Parse(expContext);
		}

		/// <summary>
		/// Two ids skip evaluation: "WF.PreviousApprover", and "WF.GetApprovalActionExecutor(n)"
		/// when n equals previousActId (previousActId 3 matches "WF.GetApprovalActionExecutor(3)").
		/// Both take previousUserId as text. Every other id falls through to the virtual
		/// SetMemberWrapper.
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
			return "Variable";
		}

		public override string MemberTypeName(Context ctx)
		{
			return ResManager.LoadKDString("参与人变量", "002534030017272", SubSystemType.GL);
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}
}
