using Kingdee.BOS.Orm;
using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 执行FormPlugIn中的操作之前的事件参数类
    /// </summary>
    public class BeforeDoOperationEventArgs : EventArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="operation">单据操作类型</param>
        /// <param name="ids">数据包主键</param>
        public BeforeDoOperationEventArgs(IFormOperation operation, object[] ids, IOperationResult result, OperateOption option)
        {
            // Ids and Result are stored as given and may be null.
            this.Operation = operation;
            this.Result = result;
            this.Ids = ids;
            // A null option is replaced with a new one, so Option is never null and handlers can
            // add values to it without a check.
            if (option == null)
                option = OperateOption.Create();

            this.Option = option;
        }

        /// <summary>
        /// 操作执行实体类型
        /// </summary>
        public IFormOperation Operation { get; set; }

        /// <summary>
        /// 单据操作结果
        /// </summary>
        public IOperationResult Result { get; set; }

        /// <summary>
        /// 是否取消执行
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 本单操作标识
        /// </summary>
        public object[] Ids { get; set; }

        /// <summary>
        /// 操作选项，可以通过操作选项传入自定义业务数据如delete的IsDeleteDirectly参数
        /// </summary>
        public OperateOption Option { get; private set; }
    }
}
