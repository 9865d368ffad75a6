using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System.ComponentModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 财务人员设计界面
    /// </summary>
    [Description("财务人员设计界面")]
    public class FinanceMembersEdit : BaseMembersEdit<FinanceHandler>
    {
    }
}
