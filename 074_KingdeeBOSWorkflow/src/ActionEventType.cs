namespace Kingdee.BOS.Workflow
{
    public enum ActionEventType
    {
        Interactive,
        Automatic
    }
}
