/*
 * Describes a salesperson participant whose Id is an expression key, resolved into IdWarpper
 * during workflow processing. SetMemberWrapper surrounds Id with braces and parses it with
 * DynamicText against the expression context. SetPreMemberWrapper handles the previous-approver
 * key, and the approval-executor key for the previous activity, by storing the previous user id
 * directly. Any other Id is parsed as usual. IdWarpper remains null before either method runs.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Member = Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.WorkflowMember;


namespace Kingdee.BOS.Workflow.Models.Members
{
    [System.Serializable]
    [Kingdee.BOS.Orm.DataEntity.DataEntityType]
    public class SalesPersonMember : BaseMember, Member.ISetMemberWrapper, Member.IVariableMember
    {
        public override string MemberTypeId()
        {
            return "SalesPerson";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("销售员", "00215572030042235", SubSystemType.SCM);
        }

        /// <summary>参与者类型</summary>
        [SimpleProperty]
        public ParticipantType ParticipantType { get; set; }

        /// <summary>
        /// 基础资料标识
        /// </summary>
        [SimpleProperty]
        public string RefBDFormId { get; set; }

        /// <summary>
        /// 包装成员，即把成员参数转化为对应的符合格式的成员信息，可能已经包含成员相关数据
        /// </summary>
        /// <param name="expContext">表达式上下文</param>
        public virtual void SetMemberWrapper(BOSExpressionContext expContext)
        {
            // An Id of "A.B" is turned into "{A.B}" and parsed; the result overwrites IdWarpper.
            this.IdWarpper = new DynamicText("{" + Id + "}").Parse(expContext);
        }

        public virtual void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, int previousActId)
        {
            // Exact string match; previousPostId is not consulted here or below.
            if (Id == "WF.PreviousApprover")
            {
                IdWarpper = previousUserId.ToString();
                return;
            }
            // With previousActId 7, only "WF.GetApprovalActionExecutor(7)" takes this branch;
            // other activity numbers fall through to parsing.
            if (Id == string.Format("WF.GetApprovalActionExecutor({0})", previousActId))
            {
                //已处理
                IdWarpper = previousUserId.ToString();
                return;
            }
            this.SetMemberWrapper(expContext);
        }
        
        /// <summary>
        /// Resolved value as text, written only by the wrapper methods.
        /// </summary>
        public string IdWarpper
        {
            get;
            set;
        }
    }
}
