/*
 * Message-variable handler for phone variable members that differs from its base only in the batch
 * setting form it opens.
 */
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class PhoneVariableHandler : MessageVariableHandler<PhoneVariableMember>
    {
        public override string BatchSettingFormId
        {
            get { return "WF_D_PhoneVariable"; }
        }
    }

}
