namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 动态窗体修改数据
    /// </summary>
    /// <param name="sender">窗体视图</param>
    /// <param name="e">修改变化的数据</param>
    public delegate void ModelDataChangedHandle(object sender, ModelDataChangedEventArgs e);

    /// <summary>
    /// 动态窗体汇总数据处理
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ModelDataSummaryHandle(object sender, ModelDataSummaryEventArgs e);
}
