namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// The values 0 and 1 tell start settings apart from activity settings; Draft marks the
    /// draft-stage settings (the "OpenType" parameter is parsed by name; its number is the next
    /// free one, no file gives it).
    /// </summary>
    internal enum ActiveConfigType
    {
        StartConfig = 0,
        ActiveConfig = 1,
        Draft = 2,
    }
}
