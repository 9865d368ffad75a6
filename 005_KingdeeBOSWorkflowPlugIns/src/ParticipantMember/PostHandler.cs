/*
 * Describes post participants for the base handler: which entry, field, forms and status filter to
 * use, and how a list selection becomes a post member. SetMemberRowValue takes the selected rows,
 * builds a member from the first one, and stores it on the row with its display name as the
 * remark.
 */
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class PostHandler : BaseHandler<PostMemeber>
    {
        internal const string PostMembersFormId = "WF_D_PostMembers";

        internal const string PostFormId = "WF_D_ParticipantPost";

        internal const string ENTITYKEY = "FPosts";

        /// <summary>
        /// PostMembersEdit applies this same filter to its F7 lookup.
        /// </summary>
        internal const string FILTERSTRING = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";

        public override string BatchSettingFormId => PostMembersFormId;

        public override string CombinationFormId => PostFormId;

        public override string FormId => PostFormId;

        public override string EntityKey => ENTITYKEY;

        public override string FieldKey => "FBasePost";

        public override string Filter => FILTERSTRING;

        public override void SetMemberRowValue(CombinationMemberRow memberRow, object f8ReturnData)
        {
            // A value that is not a list selection becomes null here and is rejected by
            // SetMemberValue with a WorkflowException.
            ListSelectedRowCollection rows = f8ReturnData as ListSelectedRowCollection;
            PostMemeber member = new PostMemeber();

            SetMemberValue(member, rows);

            memberRow.Member = member;
            memberRow.Remark = member.Name;
        }

        private void SetMemberValue(PostMemeber member, Kingdee.BOS.Core.List.ListSelectedRowCollection rows)
        {
            if (rows == null || rows.Count == 0)
            {
                throw new WorkflowException(ResManager.LoadKDString("选择数据行为空。", "002406030017491", Resource.SubSystemType.WF));
            }

            // Only the first selected row is used; any further rows are ignored.
            member.Id = rows[0].PrimaryKeyValue;
            member.Name = rows[0].Name;
            IDataRow dataRow = rows[0].DataRow;

            // [7521579]工作流审批人显示名称问题。
            if (dataRow.ColumnContains("FUseOrgId_Ref") && dataRow["FUseOrgId_Ref"] != null)
            {
                DynamicObject orgObj = dataRow["FUseOrgId_Ref"] as DynamicObject;
                if(orgObj!=null && orgObj.TryGetValue("Name",out object orgName)&& orgName!=null)
                {
                    string orgNames = orgName.ToString();
                    member.Name = rows[0].Name + " (" + orgNames + ")";
                }
            }
        }
    }
}
