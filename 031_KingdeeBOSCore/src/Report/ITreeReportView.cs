namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.DynamicForm;

    /// <summary>
    /// 树形报表模型
    /// </summary>
    public interface ITreeReportView : IDynamicFormView
    {
        /// <summary>
        /// model object
        /// </summary>
        ITreeReportModel Model { get; }
    }
}
