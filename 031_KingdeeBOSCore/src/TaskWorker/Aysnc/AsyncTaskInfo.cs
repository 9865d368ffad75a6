using System;

namespace Kingdee.BOS.Core.TaskWorker.Aysnc
{
    /// <summary>
    /// 异步任务信息
    /// </summary>
    [Serializable]
    public class AsyncTaskInfo
    {
        public string TaskId { get; set; }

        public string BussinessTag { get; set; }

        public string ExclusiveLockTag { get; set; }

        public AsyncTaskStatus Status { get; set; }

        public int ErrorCode { get; set; }

        public string ResultDesc { get; set; }

        public long CreateId { get; set; }

        public DateTime CreateTime { get; set; }

        public long ModifierId { get; set; }

        public DateTime ModifyTime { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }
    }

    /// <summary>
    /// 异步任务的存储实体（状态以字符串保存）
    /// </summary>
    [Serializable]
    public class AsyncTaskEntity
    {
        public string TaskId { get; set; }

        public string BussinessTag { get; set; }

        public string ExclusiveLockTag { get; set; }

        public string Status { get; set; }

        public int ErrorCode { get; set; }

        public string ResultDesc { get; set; }

        public long CreateId { get; set; }

        public DateTime CreateTime { get; set; }

        public long ModifierId { get; set; }

        public DateTime ModifyTime { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime { get; set; }
    }

    /// <summary>
    /// 启动异步任务的参数
    /// </summary>
    [Serializable]
    public class AsyncTaskStartInfo
    {
        public string BussinessTag { get; set; }

        public string ExclusiveLockTag { get; set; }

        public long CreateId { get; set; }

        public DateTime? CreateTime { get; set; }

        public long ModifierId { get; set; }

        public DateTime? ModifyTime { get; set; }
    }
}
