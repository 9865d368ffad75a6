namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// Narrows the dynamic form view to a move report, whose model steps through rows and whose Go
    /// jumps to a position.
    /// </summary>
    public interface IMoveReportView : IDynamicFormView
    {
        /// <summary>
        /// model onject
        /// </summary>
        IMoveReportModel Model { get; }

        /// <summary>
        /// 跳转
        /// </summary>
        void Go(int position);
    }
}
