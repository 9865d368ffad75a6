/*
 * Carries what travels with an approval submission: add-sign contexts keyed by string, plus the
 * operation option.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class SubmitParam
    {
        public Dictionary<string, AddsignContext> AddsignContextDic { get; set; }
        public OperateOption Option { get; set; }
    }
}
