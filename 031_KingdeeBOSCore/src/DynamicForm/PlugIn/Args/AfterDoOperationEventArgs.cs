/*
 * Carries the operation that just ran and, optionally, its operation result to handlers after a
 * form operation.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 执行FormPlugIn中的操作之后的事件参数
    /// </summary>
    public class AfterDoOperationEventArgs : EventArgs
    {
        /// <summary>
        /// This constructor leaves OperationResult null; ExecuteResult starts true here and in the
        /// other constructor.
        /// </summary>
        public AfterDoOperationEventArgs(FormOperation operation)
        {
            this.Operation = operation;
            this.ExecuteResult = true;
        }

        /// <summary>
        /// All three properties remain publicly settable after construction, so a handler can
        /// overwrite any of them.
        /// </summary>
        public AfterDoOperationEventArgs(FormOperation operation, IOperationResult operationResult)
        {
            this.Operation = operation;
            this.OperationResult = operationResult;
            this.ExecuteResult = true;
        }

        /// <summary>
        /// 即将执行的操作对象
        /// </summary>
        public FormOperation Operation { get; set; }

        /// <summary>
        /// 单据操作执行结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }

        /// <summary>
        /// 操作执行结果
        /// </summary>
        public bool ExecuteResult { get; set; }
    }
}
