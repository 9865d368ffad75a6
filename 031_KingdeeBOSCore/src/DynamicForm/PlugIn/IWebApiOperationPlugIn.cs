using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
    /// <summary>
    /// Web API操作插件接口
    /// </summary>
    public interface IWebApiOperationPlugIn
    {
        /// <summary>
        /// Web API操作之后触发
        /// </summary>
        /// <param name="e">参数</param>
        void OnAfterWebApiOperation(AfterWebApiOperationArgs e);

        /// <summary>
        /// Web API操作之前触发
        /// </summary>
        /// <param name="e">参数</param>
        void OnBeforeWebApiOperation(AfterWebApiOperationArgs e);
    }
}
