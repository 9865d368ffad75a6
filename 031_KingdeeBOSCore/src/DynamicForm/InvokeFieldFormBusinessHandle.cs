namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 文本框容器业务回发事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void InvokeFieldFormBusinessHandle(object sender, InvokeFieldFormBusinessEventArgs e);
}
