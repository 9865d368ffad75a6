/*
 * A participant given by an expression variable: Id holds the variable's name and, once resolved,
 * IdWarpper holds the matching ids joined by commas. AbstractMemberWrapper.GetMemberIdWarppers
 * later splits that text on commas and skips blank and zero parts. IdWarpper has no SimpleProperty
 * mark, unlike the type and form id, so it is set at run time by SetMemberWrapper or
 * SetPreMemberWrapper.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;

namespace Kingdee.BOS.IBPM.Model.Element
{
	/// <summary>
	/// 变量参与人，是{例子：人名}和{角色名}被转换成变量的对象
	/// </summary>
	[Serializable, DataEntityType]
	public class VariableMember : BaseMember, ISetMemberWrapper, IVariableMember
	{
		public override string MemberTypeId()
		{
			return "Variable";
		}

		public override string MemberTypeName(Context ctx)
		{
            return ResManager.LoadKDString("参与人变量", "002534030017272", SubSystemType.IBPM);
		}

        /// <summary>
        /// 实际参与者标识（只有解析表达式之后才会被设值），用逗号隔开
        /// </summary>
        public string IdWarpper { get; set; }

        /// <summary>
        /// 变量参与者，角色类型
        /// </summary>
        [SimpleProperty]
        public ParticipantType ParticipantType { get; set; }

        /// <summary>
        /// 基础资料表单标识
        /// </summary>
        [SimpleProperty]
        public string RefBDFormId { get; set; }        

        /// <summary>
        /// 设置返回
        /// </summary>
        /// <param name="expContext"></param>
        public virtual void SetMemberWrapper(BOSExpressionContext expContext)
        {
            // The Id is wrapped in braces and parsed as dynamic text against the context; for
            // example Id "X" is parsed as "{X}", and the resulting text is stored.
            this.IdWarpper = new DynamicText("{" + this.Id + "}")
                .Parse(expContext);
        }

        /// <summary>
        /// 设置参与者
        /// </summary>
        /// <param name="expContext"></param>
        /// <param name="previousUserId"></param>
        public virtual void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
        {
            // The previous-approver variable is answered directly with previousUserId, with no
            // parsing.
            if (this.Id == "WF.PreviousApprover")
            {
                this.IdWarpper = previousUserId.ToString();
            }
            else if (this.Id == string.Format("WF.GetApprovalActionExecutor({0})", previousActId))
            {
                // This matches only the executor of the exact previous activity; with
                // previousActId 3 the Id "WF.GetApprovalActionExecutor(3)" matches, while any
                // other activity number goes to normal parsing.
                this.IdWarpper = previousUserId.ToString();
            }
            else
            {
                SetMemberWrapper(expContext);
            }
        }
	}
}
