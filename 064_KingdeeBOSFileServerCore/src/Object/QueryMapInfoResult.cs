/*
 * Progress report for a long-running query job: a worker updates the counters and appends log
 * lines while a poller calls GetQueryResult for a snapshot. Only the log list is guarded by the
 * lock; each snapshot takes the lines gathered so far and leaves the live object a fresh empty
 * list, so each line is handed out once.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.FileServer.Core.Object
{
    [DataContract]
    public class QueryMapInfoResult : FileServiceResult
    {
        public QueryMapInfoResult()
        {
            this.Success = true;
            this.Message = string.Empty;
            this.WriteLogList = new List<string>();
        }

        [DataMember]
        public bool IsFinished { get; set; }

        [DataMember]
        public int Total { get; set; }

        [DataMember]
        public int Current { get; set; }

        [DataMember]
        public int SuccessCount { get; set; }

        [DataMember]
        public int ErrorCount { get; set; }

        [DataMember]
        public List<string> WriteLogList { get; set; }

        /// <summary>
        /// Appends under the lock so it cannot interleave with the list swap in GetQueryResult.
        /// </summary>
        public void AddLogMessage(string message)
        {
            lock (_lockObject)
            {
                this.WriteLogList.Add(message);
            }
        }

        public QueryMapInfoResult GetQueryResult()
        {
            QueryMapInfoResult queryResult = new QueryMapInfoResult
            {
                Success = this.Success,
                Message = this.Message,
                IsFinished = this.IsFinished,
                Total = this.Total,
                Current = this.Current,
                SuccessCount = this.SuccessCount,
                ErrorCount = this.ErrorCount
            };
            // Example: after three AddLogMessage calls the snapshot holds those three lines, and
            // the next call returns only lines added since; the count is checked again inside the
            // lock before swapping.
            if (this.WriteLogList.Count > 0)
            {
                lock (_lockObject)
                {
                    if (this.WriteLogList.Count > 0)
                    {
                        queryResult.WriteLogList = this.WriteLogList;

                        // After the swap the snapshot owns the old list and later AddLogMessage
                        // calls go to the new one.
                        this.WriteLogList = new List<string>();
                    }
                }
            }
            return queryResult;
        }

        /// <summary>
        /// 对象临界点，防止Log添加List时 线程间发生异常
        /// </summary>
        private readonly object _lockObject = new object();
    }
}
