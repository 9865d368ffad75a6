/*
 * Handler for plain CustomMember participants. It copies its own CustomMemberTypeId and a
 * hook-supplied extension string onto each member it reads from a row, and it lets subclasses
 * write that extension back through SetExtProperty. In SetMemberRowValue, simple members go
 * through the base conversion and complex ones copy Member and Remark from a CombinationMemberRow.
 * On both paths the type id is stamped afterwards.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class CustomMemberBaseHandler : BaseHandler<CustomMember>
    {
        public string CustomMemberTypeId { get; set; }

        protected override void GetReceiverProperty(CustomMember member, DynamicObject activeRow)
        {
            base.GetReceiverProperty(member, activeRow);
            member.CustomMemberTypeId = this.CustomMemberTypeId;
            member.ExtProperty = GetExtProperty(activeRow);
        }

        /// <summary>
        /// The default returns an empty extension; subclasses override it to pull extra data from
        /// the row.
        /// </summary>
        protected virtual string GetExtProperty(DynamicObject activeRow)
        {
            return string.Empty;
        }

        protected override void SetReceiverProperty(IDynamicFormView view, CustomMember member, int rowIndex)
        {
            base.SetReceiverProperty(view, member, rowIndex);
            SetExtProperty(view, member, rowIndex);
        }

        protected virtual void SetExtProperty(IDynamicFormView view, CustomMember member, int rowIndex)
        {
        }

        public override void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData)
        {
            if (SimpleMember)
            {
                base.SetMemberRowValue(memberRow, f8ReturnData);
            }
            else
            {
                // In the complex case, the selection data must be a CombinationMemberRow, or the
                // following access throws.
                CombinationMemberRow row = f8ReturnData as CombinationMemberRow;
                memberRow.Member = row.Member;
                memberRow.Remark = row.Remark;
            }
            (memberRow.Member as CustomMember).CustomMemberTypeId = this.CustomMemberTypeId;
        }
    }
}
