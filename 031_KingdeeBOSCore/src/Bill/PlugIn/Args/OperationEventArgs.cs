using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Bill.PlugIn.Args
{
    /// <summary>
    /// 操作事件参数
    /// </summary>
    public class OperationEventArgs : EventArgs
    {
        /// <summary>
        /// 操作结果
        /// </summary>
        public IOperationResult OperationResult { get; set; }
    }

    /// <summary>
    /// 保存失败后事件参数
    /// </summary>
    public class AfterSaveFailedEventArgs : OperationEventArgs
    {
        /// <summary>
        /// 是否创建默认行
        /// </summary>
        public bool IsCreateDefEntryRow { get; set; }

        /// <summary>
        /// 保存失败后参数
        /// </summary>
        public AfterSaveFailedEventArgs()
        {
            // Defaults to true, so a default entry row is created after a failed save unless a
            // handler sets this to false.
            this.IsCreateDefEntryRow = true;
        }
    }
}
