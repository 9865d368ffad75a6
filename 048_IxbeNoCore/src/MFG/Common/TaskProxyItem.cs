using System;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 任务代理项
    /// </summary>
    [Serializable]
    public class TaskProxyItem
    {
        /// <summary>
        /// Each proxy gets a unique TaskId when created, and the id cannot be changed from outside.
        /// </summary>
        public TaskProxyItem()
        {
            this.TaskId = Guid.NewGuid().ToString();
            // Defaults to 1, in whatever unit the progress poller uses.
            this.ProgressQueryInterval = 1;
            // Starts as an empty array so callers can pass it without a null check.
            this.Parameters = new object[] { };
        }

        /// <summary>
        /// 后台任务执行完成回调函数 
        /// </summary>
        public Action<object[]> BizActionCallback { get; set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public string TaskId { get; private set; }

        /// <summary>
        /// 进度查询时间间隔
        /// </summary>
        public int ProgressQueryInterval { get; set; }

        /// <summary>
        /// 后台任务标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 后台任务执行方法的类名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 后台任务执行方法的方法名
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// 执行方法的参数
        /// </summary>
        public object[] Parameters { get; set; }
    }
}
