using System;

namespace Kingdee.BOS.Core.BackData
{
    /// <summary>
    /// 数据中心归档日志实体
    /// </summary>
    [Serializable]
    public class BackDataLog
    {
        /// <summary>
        /// 任务计划主键
        /// </summary>
        public string TaskScheduleId { get; set; }

        /// <summary>
        /// Kept separate from TaskScheduleId.
        /// </summary>
        public string TaskId { get; set; }

        /// <summary>
        /// 单据标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// 是否异常消息
        /// </summary>
        public bool IsException { get; set; }

        /// <summary>
        /// 提示消息
        /// </summary>
        public string Message { get; set; }
    }
}
