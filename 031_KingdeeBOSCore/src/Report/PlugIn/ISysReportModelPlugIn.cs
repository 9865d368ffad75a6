namespace Kingdee.BOS.Core.Report.PlugIn
{
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.Report.PlugIn.Args;

    /// <summary>
    /// 动态报表模型插件
    /// </summary>
    public interface ISysReportModelPlugIn
    {
        /// <summary>
        /// 过滤查询
        /// </summary>
        /// <param name="e"></param>
        void PrepareFilterParameter(FilterArgs e);

        /// <summary>
        /// 过滤界面创建
        /// </summary>
        /// <param name="e">CreateControlEventArgs</param>
        void CreateFilterEditorControl(CreateControlEventArgs e);
    }
}
