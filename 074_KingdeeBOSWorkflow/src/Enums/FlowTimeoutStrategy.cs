/*
 * Strategies applied when a flow times out; AutoApproval is 0 and therefore the default value.
 */
namespace Kingdee.BOS.Workflow.Enums
{
    public enum FlowTimeoutStrategy
    {
        AutoApproval,
        DesignatedRealWith,
        // Named by 005's callers (ProcDesignApprovalInfo); the next free numbers, chosen without evidence.
        /// <summary>默认</summary>
        Default = 2,
        /// <summary>指定</summary>
        Appoint = 3
    }
}
