namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 请求类型
    /// </summary>
    public enum RequestMethod
    {
        /// <summary>
        /// POST请求
        /// </summary>
        Post,
        /// <summary>
        /// GET请求
        /// </summary>
        Get
    }
}
