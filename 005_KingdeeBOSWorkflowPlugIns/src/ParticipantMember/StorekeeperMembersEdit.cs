/*
 * Binds the shared member edit form to StorekeeperHandler for the storekeeper design screen.
 */
using Kingdee.BOS.Core;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{

    [Description("仓管员设计界面")]
    public class StorekeeperMembersEdit : BaseMembersEdit<StorekeeperHandler>
    {

    }

}
