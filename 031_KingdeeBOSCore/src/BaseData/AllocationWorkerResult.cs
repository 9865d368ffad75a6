/*
 * Serializable RalraTorResult that also carries the OperationResult and AllocationResult of an
 * allocation run.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.RalraTor;
using System;

namespace Kingdee.BOS.Core.BaseData
{
    [Serializable]
    public class AllocationWorkerResult : RalraTorResult
    {
        public OperationResult OperationResult { get; set; }
        public AllocationResult AllocationResult { get; set; }
    }
}
