using Newtonsoft.Json;
using System;
using System.Data.Common;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// One request-level timing record. It is cloned shallowly, so DbInfo is shared between copies.
    /// </summary>
    [Serializable]
    public class PerformanceRequest : IDispatcherRequest, ICloneable
    {
        
        public string RequestId { get; set; }
        public string TraceId { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public string PageId { get; set; }
        /// <summary>
        /// 方法名称
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// 耗时
        /// </summary>
        public double TimeConsuming { get; set; }
        /// <summary>
        /// 当前帐套ID
        /// </summary>
        public string DbId { get; set; }
        /// <summary>
        /// 当前用户ID
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string OperateName;
        /// <summary>
        /// 操作ID
        /// </summary>
        public long OperateId;
        /// <summary>
        /// 数据库信息
        /// </summary>
        public IDbInfo DbInfo { get; set; }
        /// <summary>
        /// 数据克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // A shallow copy: DbInfo and the other reference members are shared with the source
            // object.
            return MemberwiseClone();
        }
    }
}
