/*
 * Base for timed performance events that are stamped at Start and End and then delivered as INSERT
 * statements. End reads ParentTransId from the subclass and looks that transaction up in
 * PerfTransContainer. If the transaction is found, its AddEvent numbers the event and keeps the
 * event's SQL, to be cached together with the transaction's own row. Otherwise the event's SQL
 * goes straight into PerfDataCache on its own. Start must run before End.
 */
using System;
using Kingdee.BOS.Performance.Publisher;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 性能事件的基类：事件属于当前线程上的某个事务（ParentTransId），
    /// 结束时登记到该事务，随事务一起发送；找不到事务时单独缓存
    /// </summary>
    public abstract class BasePerfEvent : IPerfData, ILoopbackAdvisor
    {
        public String Id { get; set; }

        public String ParentId { get; set; }

        public String Name { get; set; }

        public String UserTransId { get; set; }

        public String ServerName { get { return Environment.MachineName; } }

        public PerformanceContext CurrentContext { get; set; }

        /// <summary>
        /// 父事务的ID
        /// </summary>
        protected abstract string ParentTransId { get; }

        public String TableName { get; set; }

        public String SQL { get; set; }

        public PerfEventType EventType { get; set; }

        public String MethodName { get; set; }

        public String CallStackTrace { get; set; }

        /// <summary>
        /// 事件在父事务中的序号
        /// </summary>
        public int EventOrder { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public double DurationMS { get; set; }

        public Int64 RequestContentBytes { get; set; }

        public Int64 ResponseContentBytes { get; set; }

        public abstract void OnStart();

        public abstract void OnEnd();

        public abstract void SetSql();

        /// <summary>
        /// An Id the caller already set is kept, and a GUID is generated only when none was given.
        /// A missing context is created with the Unknown collection type, so CallStack can always
        /// be read.
        /// </summary>
        public void Start()
        {
            if (this.Id == null)
            {
                this.Id = Guid.NewGuid().ToString();
            }
            if (this.CurrentContext == null)
            {
                this.CurrentContext = PerformanceContext.Create(PerfArgsCollectionType.Unknown);
            }
            this.CallStackTrace = this.CurrentContext.CallStack;
            this.StartTime = TestDateTime.Now;
            this.OnStart();
        }

        public void End()
        {
            this.EndTime = TestDateTime.Now;
            // Wall-clock milliseconds between the two stamps: a start at 10:00:00.000 and an end
            // at 10:00:01.250 give 1250.
            this.DurationMS = (this.EndTime - this.StartTime).TotalMilliseconds;
            this.OnEnd();
            this.ParentId = this.ParentTransId;
            var parent = PerfTransContainer.TryGet(this.ParentId);
            if (parent != null)
            {
                parent.AddEvent(this);
            }
            else
            {
                // With no parent, SetSql runs here with EventOrder left unchanged. With a parent,
                // AddEvent assigns EventOrder before calling SetSql.
                this.SetSql();
                PerfDataCache.Add(new string[] { this.SQL });
            }
        }
    }
}
