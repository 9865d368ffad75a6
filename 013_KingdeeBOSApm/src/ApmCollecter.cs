/*
 * Aggregates repeated calls into one record per class-and-method pair, counting calls and summing
 * elapsed milliseconds. Flush writes every aggregate out through ApmDataProcess.FinishApmLog and
 * empties the table.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class ApmCollecter
    {
        /// <summary>
        /// Keys are ClassName + "_" + MethodName, compared case-insensitively; the first context
        /// seen for a key becomes that key's aggregate.
        /// </summary>
        private ConcurrentDictionary<string, DispatcherSegmentContext> _tasks = new ConcurrentDictionary<string, DispatcherSegmentContext>(StringComparer.OrdinalIgnoreCase);
        public int GroupBy { get; set; }
        public void AddTask(DispatcherSegmentContext task)
        {
            if (task == null) return;
            DispatcherSegmentContext ctx = this.GetOrAddCurrentTask(task);
            // Elapsed time runs from this call's BeginTime to now. For example, calls of 30 ms and
            // 50 ms on one method raise the aggregate's ExecuteCount by 2 and its TimeConsuming by
            // 80.
            double timeConsuming = (DateTime.Now).Subtract(task.MonitorData.BeginTime).TotalMilliseconds;
            ctx.MonitorData.ExecuteCount++;
            ctx.MonitorData.TimeConsuming += timeConsuming;
        }

        private DispatcherSegmentContext GetOrAddCurrentTask(DispatcherSegmentContext task)
        {
            string taskType = string.Empty;
                taskType = task.MonitorData.ClassName + "_" + task.MonitorData.MethodName;
            if (_tasks.ContainsKey(taskType))
            {
                return _tasks[taskType];
            }
            _tasks[taskType] = task;
            ApmTaskWatcher.AddTask(task);
            return task;
        }

        internal void UpdateTask(DispatcherSegmentContext task)
        {
            task.MonitorData.ExecuteCount += 1;
            task.MonitorData.EndTime = DateTime.Now;

        }

        public void Flush()
        {
            try
            {
                foreach (KeyValuePair<string, DispatcherSegmentContext> row in _tasks)
                {
                    row.Value.MonitorData.Data = string.Format("ExecuteCount {0}", row.Value.MonitorData.ExecuteCount);
                    // Marks each aggregate as collector-owned, so FinishApmLog keeps the summed
                    // time instead of recomputing it.
                    row.Value.MonitorData.IsHasApmCollecter = true;
                    row.Value.MonitorData.EndTime = DateTime.Now;
                    ApmDataProcess.FinishApmLog(row.Value);
                }
                _tasks.Clear();
            }
            catch (Exception ex)
            {
            }
        }
    }
}
