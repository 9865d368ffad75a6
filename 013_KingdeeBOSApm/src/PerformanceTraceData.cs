using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// One trace record. TimeConsuming is -1 while the task has not finished, and ExecuteCount is
    /// -1 for log types other than Sql.
    /// </summary>
    [Serializable]
    public class PerformanceTraceData : ICloneable, IDisposable
    {

        /// <summary>
        /// 唯一Id
        /// </summary>
        public string FID { get; set; }

        /// <summary>
        /// 日志类别 参考 PerformanceLogType
        /// </summary>
        public string LogType { get; set; }

        /// <summary>
        /// 页面Id #如果是sql日志类别，则PageId对应的是FID
        /// </summary>
        public string PageId { get; set; }

        /// <summary>
        /// 唯一关联Id：关联同一个事件相关联的任何日志
        /// </summary>
        public string RequestId { get; set; }

        /// <summary>
        /// 父起点Id
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 父起点Id集合：与 ParentId 类型，只是存储了起点的所有父Id
        /// </summary>
        public string ParentIds { get; set; }

        /// <summary>
        /// 关联任务Id集合：如Web任务统计过程中，又开启了App任务等....
        /// </summary>
        public List<string> LinkIds { get; set; }

        /// <summary>
        /// 单据Id
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 单据名称
        /// </summary>
        public string FormName { get; set; }
        /// <summary>
        /// 类名
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 方法名
        /// </summary>
        public string MethodName { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// 总耗时(秒) # -1 表示当前任务未执行完成
        /// </summary>
        public double TimeConsuming { get; set; }
        /// <summary>
        /// 是否执行完成
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// 能否删除当前数据
        /// </summary>
        public bool IsCanDelete { get; set; }

        /// <summary>
        /// 是否可以更新
        /// #用在特殊场景：如Save方法，多个参数都是不一样的，这个时候只能是更新原来的数据
        /// #比如Save方法，第一次是Status=New,避免重复记录一次，第二次是Status=Modify
        /// </summary>
        public bool IsUpdate { get; set; }

        /// <summary>
        /// 自定义其它数据：如Sql日志，存储的则是SQL语句;
        /// App日志，存储的是方法参数；单据类的，则存储的是单据数据包
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// 只用于SQL统计，其它类别值为-1
        /// </summary>
        public int ExecuteCount { get; set; }

        /// <summary>
        /// 是否有API收集器
        /// </summary>
        public bool IsHasApmCollecter { get; set; }

        /// <summary>
        /// 数据克隆
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone shares references, so LinkIds is copied separately. Adding to or
            // removing from the clone's list then leaves the source list unchanged.
            PerformanceTraceData clone = (PerformanceTraceData)this.MemberwiseClone();
            if (clone.LinkIds != null)
            {
                clone.LinkIds = new List<string>(clone.LinkIds);
            }
            return clone;
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clears the list before dropping it, so anything else holding a reference to the list
            // sees it empty.
            if (LinkIds != null)
            {
                LinkIds.Clear();
                LinkIds = null;
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        public string OperateName;
        /// <summary>
        /// 操作ID
        /// </summary>
        public long OperateId;
    }
    /// <summary>
    /// 日志类型
    /// </summary>
    public class PerformanceLogType
    {
        /// <summary>
        /// Web客户端
        /// </summary>
        public const string Web = "Web";
        /// <summary>
        /// App服务
        /// </summary>
        public const string App = "App";
        /// <summary>
        /// SQL执行
        /// </summary>
        public const string Sql = "Sql";
    }
}
