namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// The values 0 and 1 tell start settings apart from activity settings.
    /// </summary>
    internal enum ActiveConfigType
    {
        StartConfig = 0,
        ActiveConfig = 1,
    }
}
