using Newtonsoft.Json;
using System;
using System.Data.Common;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// Trace-level data: one trace groups the requests with the same TraceId.
    /// </summary>
    [Serializable]
    public class PerformanceTrace
    {
        /// <summary>
        /// 跟踪标识Id
        /// </summary>
        public string TraceId { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 账套ID
        /// </summary>
        public string DbId { get; set; }
        /// <summary>
        /// 当前用户ID
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 客户端类型
        /// </summary>
        public string ClientType { get; set; }
    }
}
