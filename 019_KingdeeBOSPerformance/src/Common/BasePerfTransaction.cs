/*
 * Base for a timed performance transaction. Between Start and End it measures wall time, thread
 * CPU and wait time through ThreadPerfService, and the gen-0 GC count, and it gathers the events
 * that end inside it. Events register through AddEvent, which keeps their INSERT statements. End
 * builds the transaction's own statement and caches it ahead of those event statements in a single
 * PerfDataCache.Add call, then removes the transaction from PerfTransContainer by Id and type.
 * Start resets the per-run counters, so an instance can be started again after End.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Performance.Publisher;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 性能事务的基类：记录开始、结束时间、线程CPU时间和GC次数，汇总其下事件，
    /// 结束时生成自身和事件的INSERT语句并缓存到 PerfDataCache，等待统一发送到服务器
    /// </summary>
    public abstract class BasePerfTransaction : IPerfData, ILoopbackAdvisor
    {
        /// <summary>
        /// Created anew in every Start. End reads CPU and wait times from it only when it exists.
        /// </summary>
        private ThreadPerfService _threadPerf;

        private int _startGCCount;

        /// <summary>
        /// INSERT statements of the events that ended under this transaction, in the order AddEvent
        /// received them.
        /// </summary>
        private List<string> _eventSqls = new List<string>();

        public String Id { get; set; }

        public String ParentId { get; set; }

        public String Name { get; set; }

        public String UserTransId { get; set; }

        public String ServerName { get { return Environment.MachineName; } }

        public PerformanceContext CurrentContext { get; set; }

        /// <summary>
        /// 事务数据写入的表
        /// </summary>
        public String TableName { get; set; }

        /// <summary>
        /// SetSql 生成的INSERT语句
        /// </summary>
        public String SQL { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }

        public double DurationMS { get; set; }

        public long CPUTime { get; set; }

        /// <summary>
        /// net48 gives no GC pause time, so this stays 0 unless a caller sets it.
        /// </summary>
        public long GCTime { get; set; }

        /// <summary>
        /// 事务期间的第0代GC次数
        /// </summary>
        public long GCNum { get; set; }

        public long WaitedTime { get; set; }

        /// <summary>
        /// 已结束的事件个数
        /// </summary>
        public long EventCount { get; set; }

        /// <summary>
        /// 已结束事件的耗时合计（毫秒）
        /// </summary>
        public double EventsTotalTime { get; set; }

        public abstract void OnStart();

        public abstract void OnEnd();

        public abstract void SetSql();

        public void Start()
        {
            if (this.CurrentContext == null)
            {
                this.CurrentContext = PerformanceContext.Create(PerfArgsCollectionType.Unknown);
            }
            this.StartTime = TestDateTime.Now;
            this.UserTransId = this.CurrentContext.UserTransactionId;
            this.EventCount = 0;
            this.EventsTotalTime = 0;
            this._eventSqls.Clear();
            this._startGCCount = GC.CollectionCount(0);
            this._threadPerf = new ThreadPerfService();
            this._threadPerf.Start();
            this.OnStart();
        }

        public void End()
        {
            this.EndTime = TestDateTime.Now;
            this.DurationMS = (this.EndTime - this.StartTime).TotalMilliseconds;
            if (this._threadPerf != null)
            {
                this._threadPerf.End();
                this.CPUTime = this._threadPerf.CPUTime;
                this.WaitedTime = this._threadPerf.WaitedTime;
            }
            // Gen-0 collections during the run: 40 at Start and 43 at End give 3.
            this.GCNum = GC.CollectionCount(0) - this._startGCCount;
            this.OnEnd();
            // SetSql runs after OnEnd, so the statement can include values that OnEnd sets. The
            // transaction row goes first, ahead of its events.
            this.SetSql();
            var sqls = new List<string>();
            sqls.Add(this.SQL);
            sqls.AddRange(this._eventSqls);
            this._eventSqls.Clear();
            PerfDataCache.Add(sqls);
            PerfTransContainer.RemoveTransaction(this.Id, this.GetType());
        }

        /// <summary>
        /// 事件结束时登记到父事务：给出事件序号，累计耗时，保留事件的INSERT语句
        /// </summary>
        internal void AddEvent(BasePerfEvent perfEvent)
        {
            // Orders are 1-based and follow the order in which events end. Events lasting 5, 7 and
            // 3 ms get orders 1, 2 and 3, with EventCount 3 and EventsTotalTime 15.
            this.EventCount++;
            perfEvent.EventOrder = (int)this.EventCount;
            this.EventsTotalTime += perfEvent.DurationMS;
            perfEvent.SetSql();
            this._eventSqls.Add(perfEvent.SQL);
        }
    }
}
