namespace Kingdee.BOS.Workflow.Engine
{
    public enum ProcessStateType
    {
        Ready,
        Completed,
        Idled,
        Failed,
        Terminate,
        Suspend
    }
}
