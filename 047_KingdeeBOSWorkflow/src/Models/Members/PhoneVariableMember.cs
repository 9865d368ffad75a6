/*
 * Phone number variable member with type id "PhoneVariable", built like EmailVariableMember:
 * SetMemberWrapper stores the Id in braces instead of evaluating it.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Scripting;
using System;

namespace Kingdee.BOS.Workflow.Models.Members
{
    /// <summary>
    /// 手机号变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class PhoneVariableMember : VariableMember
    {
        public override string MemberTypeId()
        {
            return "PhoneVariable";
        }

        public override string MemberTypeName(Context ctx)
        {
            return ResManager.LoadKDString("手机号变量", "0025673000008962", SubSystemType.WF);
        }

        public override void SetMemberWrapper(BOSExpressionContext expContext)
        {
            // Id "X" gives "{X}". The inherited SetPreMemberWrapper reaches this override for any
            // Id other than the two previous-approver forms.
            this.IdWarpper = $"{{{this.Id}}}";
        }
    }
}
