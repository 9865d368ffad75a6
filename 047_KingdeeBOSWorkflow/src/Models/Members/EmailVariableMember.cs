/*
 * Variable member for email addresses with type id "EmailVariable". It overrides SetMemberWrapper
 * so that IdWarpper holds the Id in braces rather than an evaluated result.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using System;

namespace Kingdee.BOS.Workflow.Models.Members
{
    /// <summary>
    /// 邮箱变量，带引用标识
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class EmailVariableMember : VariableMember
    {
        public override string MemberTypeId()
        {
            return "EmailVariable";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("邮箱变量", "0025673000008961", SubSystemType.WF);
        }

        public override void SetMemberWrapper(BOSExpressionContext expContext)
        {
            // Doubled braces are literal in the interpolated string, so Id "X" becomes "{X}";
            // expContext is not used.
            this.IdWarpper = $"{{{this.Id}}}";
        }
    }
}
