/*
 * Message-variable handler for email variable members that differs from its base only in the batch
 * setting form it opens.
 */
using Kingdee.BOS.Workflow.Models.Members;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class EmailVariableHandler : MessageVariableHandler<EmailVariableMember>
    {
        public override string BatchSettingFormId
        {
            get { return "WF_D_EmailVariable"; }
        }
    }
}
