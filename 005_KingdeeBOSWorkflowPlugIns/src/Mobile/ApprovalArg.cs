/*
 * Holds the inputs of one mobile approval: form and assignment ids, action result, opinion,
 * signature bytes, the reject-return flag, and next-step users keyed by int.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    public class ApprovalArg
    {
        public string FormId { get; set; }

        public string AssignId { get; set; }

        public string ActionResult { get; set; }

        public string Disposition { get; set; }

        public byte[] MobileEsignature { get; set; }

        public bool RejectReturn { get; set; }

        public int PostId { get; set; }

        public int Target { get; set; }

        public OperateOption Option { get; set; }

        public Dictionary<int, List<UserMember>> DicNext { get; set; }

        public IEnumerable<string> AssignIds { get; set; }

        public ApprovalArg()
        {
            // PostId and Target start at -1 rather than the int default of 0.
            PostId = -1;
            Target = -1;
        }
    }
}
