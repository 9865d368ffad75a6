/*
 * Custom participant that always reports the type id "CustomParti". MemeberType decides whether
 * its Id is evaluated as an expression (Variable) or left as stored (Const, the default).
 * Resolution also captures the ActionEventContext when the expression context is a workflow
 * participant context.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Engine;

namespace Kingdee.BOS.Workflow.Models.Member
{
	[Serializable]
	[DataEntityType]
	public class CustomPartiMember : Kingdee.BOS.Workflow.Models.Members.CustomComplexMember
	{
		private CustomPartiMemeberType _memeberType = CustomPartiMemeberType.Const;

		[SimpleProperty]
		public CustomPartiMemeberType MemeberType
		{
			get
			{
				return _memeberType;
			}
			set
			{
				_memeberType = value;
			}
		}

		[SimpleProperty]
		public string ParticipantFormId { get; set; }

		/// <summary>
		/// Taken from the expression context in SetMemberWrapper; it has no [SimpleProperty]
		/// attribute, unlike the other properties here.
		/// </summary>
		public ActionEventContext ActionEventContext { get; set; }

		public override string MemberTypeId()
		{
			return "CustomParti";
		}

		public override void SetMemberWrapper(BOSExpressionContext expContext)
		{
			if (expContext is WorkflowParticipantContext)
			{
				ActionEventContext = ((WorkflowParticipantContext)(object)expContext).ActionEventContext;
			}
			// For Const members IdWarpper is not assigned here.
			if (MemeberType == CustomPartiMemeberType.Variable)
			{
				base.IdWarpper = new DynamicText("{" + base.Id + "}").Parse(expContext);
			}
		}

		/// <summary>
		/// The previous user, post and activity are not consulted; both entry points resolve the
		/// same way.
		/// </summary>
		public override void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
		{
			SetMemberWrapper(expContext);
		}
	}
}
