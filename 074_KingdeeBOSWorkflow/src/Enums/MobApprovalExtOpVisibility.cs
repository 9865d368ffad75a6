namespace Kingdee.BOS.Workflow.Enums
{
    public enum MobApprovalExtOpVisibility
    {
        None,
        Todo,
        Done,
        Originator,
        WorkflowMsg,
        ThirdParty
    }
}
