namespace Kingdee.BOS.Workflow.Enums
{
    public enum ActivityInModel
    {
        SerialModel,
        ParallelModel,
        MixModel
    }
}
