namespace Kingdee.BOS.Workflow.Enums
{
    public enum FlowTimeoutStrategy
    {
        AutoApproval,
        DesignatedRealWith
    }
}
