namespace Kingdee.BOS.Workflow.Elements
{
    public enum VarCtlLevel
    {
        Full,
        OnlyVisible,
        None
    }
}
