using Kingdee.BOS.Core.DynamicForm;
using System;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 任务进度项
    /// </summary>
    [Serializable]
    public class TaskProgressItem
    {
        /// <summary>
        /// Result starts as an empty OperationResult so it is never null on a new item.
        /// </summary>
        public TaskProgressItem()
        {
            this.Result = new OperationResult();
        }

        /// <summary>
        /// 进度值
        /// </summary>
        public int ProgressValue { get; set; }

        /// <summary>
        /// 进度消息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 进度对应的结果集
        /// </summary>
        public IOperationResult Result { get; set; }
    }
}
