/*
 * Carries a process instance state, success and failure messages, an unaudit flag and a
 * disposition string as settable properties.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class ProcInstStatusArgs
    {
        public ProcInstanceStateType ProcessType { get; set; }
        public string SuccessMsg { get; set; }
        public string UnSuccessMsg { get; set; }
        public bool WithUnAudit { get; set; }
        public string Disposition { get; set; }
    }
}
