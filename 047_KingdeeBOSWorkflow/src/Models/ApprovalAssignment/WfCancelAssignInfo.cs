/*
 * Carries, as plain settable properties with no logic, what a workflow cancel needs: the
 * assignment and process instance, the bill's form, key and number, org and template ids, the
 * status field keys, and the operation and disposition to apply.
 */
using System;

namespace Kingdee.BOS.Workflow.Models.ApprovalAssignment
{
    /// <summary>
    /// 撤办信息: the task to cancel and the bill it is on.
    /// </summary>
    [Serializable]
    public class WfCancelAssignInfo
    {
        public string DocumentStatusFieldKey { get; set; }

        public string SubmitStatusFieldKey { get; set; }

        public string CancelOperation { get; set; }

        public string Disposition { get; set; }

        public string AssignId { get; set; }

        public string ProcInstId { get; set; }

        public string FormId { get; set; }

        public string KeyValue { get; set; }

        public string BillNo { get; set; }

        public long OrgId { get; set; }

        public long TemplateId { get; set; }
    }
}
