/*
 * Describes a reporting-line participant member whose Id is treated as an expression. It also
 * carries a reference name, a participant type, a related basic-data form id, a report type id and
 * a lowest level. The Id is resolved into IdWarpper before use, with a special case during flow
 * prediction when the expression names the executor post of the previous activity.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.Models.Members
{
    [Serializable]
    [DataEntityType]
    public class ReportLineMemeber : BaseMember, ISetMemberWrapper, IVariableMember
    {
        public override string MemberTypeId()
        {
            return "ReportLine";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("汇报关系", "002534030017263", SubSystemType.WF);
        }

        public string IdWarpper
        {
            get;
            set;
        }

        /// <summary>
        /// 引用Id对应名称
        /// </summary>
        [SimpleProperty]
        public string ReferenceName{ get; set; }

        /// <summary>
        /// 所属参与者类型
        /// </summary>
        [SimpleProperty]
        public ParticipantType ParticipantType { get; set; }

        /// <summary>
        /// 关联基础资料单据Id
        /// </summary>
        [SimpleProperty]
        public string RefBDFormId { get; set; }

        /// <summary>
        /// 汇报关系类型
        /// </summary>
        [SimpleProperty]
        public String ReportTypeId { get; set; }

        /// <summary>
        /// 汇报关系最低级别
        /// </summary>
        [SimpleProperty]
        public ReferenceLatitude ReferenceLatitude { get; set; }

        /// <summary>
        /// Unlike DepartmentMemeber, parsing here is unconditional: Id is wrapped in braces and
        /// evaluated with DynamicText against expContext.
        /// </summary>
        public void SetMemberWrapper(BOSExpressionContext expContext)
        {
            this.IdWarpper = new DynamicText("{" + this.Id + "}").Parse(expContext);
        }


        /// <summary>
        /// 预测流程处理特殊情况：汇报关系配相对前一节点
        /// </summary>
        /// <param name="expContext"></param>
        /// <param name="previousUserId"></param>
        /// <param name="previousPostId"></param>
        /// <param name="previousActId"></param>
        public void SetPreMemberWrapper(BOSExpressionContext expContext, long previousUserId, long previousPostId, Int32 previousActId)
        {
            // Exact string match. With previousActId 5, only an Id of
            // "WF.GetApprovalActionExecutorPost(5)" takes this branch and stores previousPostId as
            // text, so 1001 becomes "1001". Any other Id, including the same call for another
            // activity, is parsed normally.
            if (this.Id == String.Format("WF.GetApprovalActionExecutorPost({0})", previousActId))
            {
                this.IdWarpper = previousPostId.ToString();
            }
            else
            {
                SetMemberWrapper(expContext);
            }
        }
    }
}
