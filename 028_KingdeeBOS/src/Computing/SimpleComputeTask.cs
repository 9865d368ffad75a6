/*
 * Small data types used around compute tasks: a copy of a task's summary fields for JSON transfer,
 * a timestamped log entry, and a bag that carries just enough of a Context to rebuild one
 * elsewhere. Each has a parameterless constructor for serializers plus a constructor that copies
 * from the live object.
 */
using System;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Newtonsoft.Json;

namespace Kingdee.BOS.Computing
{
    [Serializable]
    public class SimplifySimpleComputeTask
    {
        public SimplifySimpleComputeTask()
        {
        }

        /// <summary>
        /// Copies the eight summary fields, all of them values or strings, so later changes to src
        /// do not show here. src must not be null.
        /// </summary>
        public SimplifySimpleComputeTask(SimpleComputeTask src)
        {
            this.ComputeId = src.ComputeId;
            this.Title = src.Title;
            this.Priority = src.Priority;
            this.Status = src.Status;
            this.Progress = src.Progress;
            this.OriginatorId = src.OriginatorId;
            this.ComputeSource = src.ComputeSource;
            this.ProgressDescri = src.ProgressDescri;
        }

        /// <summary>
        /// JsonProperty lets Json.NET assign these properties through their internal setters when
        /// deserializing.
        /// </summary>
        [JsonProperty]
        public string ComputeId
        {
            get;
            internal set;
        }
        /// <summary>
        /// 任务名称
        /// </summary>
        [JsonProperty]
        public string Title
        {
            get;
            internal set;
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [JsonProperty]
        public ComputePriority Priority
        {
            get;
            internal set;
        }

        /// <summary>
        /// 任务状态
        /// </summary>
        [JsonProperty]
        public ComputeStatus Status
        {
            get;
            internal set;
        }

        /// <summary>
        /// 计算进度
        /// </summary>
        [JsonProperty]
        public int Progress
        {
            get;
            internal set;
        }

        [JsonProperty]
        public long OriginatorId
        {
            get;
            internal set;
        }


        /// <summary>
        /// 请求来源
        /// </summary>
        [JsonProperty]
        public string ComputeSource
        {
            get;
            internal set;
        }
        /// <summary>
        /// 进度描述
        /// </summary>
        [JsonProperty]
        public string ProgressDescri
        {
            get;
            internal set;
        }
    }

    [Serializable]
    [DataContract]
    public class ComputeLog
    {
        [DataMember]
        public DateTime OccurTime { get; set; }

        [DataMember]
        public string Message { get; set; }

        public ComputeLog()
        {
        }

        /// <summary>
        /// OccurTime comes from DateTime.Now, so it is local time at construction.
        /// </summary>
        public ComputeLog(string message)
        {
            this.OccurTime = DateTime.Now;
            this.Message = message;
        }
    }

    /// <summary>
    /// 计算上下文对象的袋子
    /// </summary>
    [DataContract]
    public class ContextBag
    {
        [DataMember]
        public string DBId { get; set; }

        [DataMember]
        public DatabaseType DatabaseType { get; set; }

        public ContextBag()
        {
        }

        /// <summary>
        /// Only DBId and DatabaseType are captured; ctx must not be null.
        /// </summary>
        public ContextBag(Context ctx)
        {
            this.DBId = ctx.DBId;
            this.DatabaseType = ctx.DatabaseType;
        }

        /// <summary>
        /// The rebuilt Context carries only DBId and DatabaseType; every other member keeps the
        /// value a new Context starts with.
        /// </summary>
        public Context GenerateContext()
        {
            return new Context()
            {
                DBId = this.DBId,
                DatabaseType = this.DatabaseType
            };
        }
    }

}
