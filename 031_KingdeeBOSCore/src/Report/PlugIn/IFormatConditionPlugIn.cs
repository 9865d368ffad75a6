namespace Kingdee.BOS.Core.Report.PlugIn
{
    using Kingdee.BOS.Core.Report.PlugIn.Args;

    /// <summary>
    /// The format condition plug in.
    /// </summary>
    public interface IFormatConditionPlugIn
    {
        /// <summary>
        /// 动态条件格式化
        /// </summary>
        /// <param name="args">
        /// The args.
        /// </param>
        void OnFormatRowConditions(ReportFormatConditionArgs args);
    }
}
