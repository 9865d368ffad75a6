/*
 * Arguments handed to handlers after a Web API business operation; the only member, WebContext, is
 * not set by any constructor, so it stays null until a caller assigns it.
 */
using System;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.KDThread;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    ///     WebApi业务操作完成后的事件参数。
    /// </summary>
    public class AfterWebApiOperationArgs : EventArgs
    {
        
        /// <summary>
        /// Web API调用上下文对象
        /// </summary>
        public WebServiceContext WebContext
        {
            get; set;
        }
    }
}
