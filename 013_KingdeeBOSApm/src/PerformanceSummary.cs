/*
 * Summary data for display: a list of per-operation rows giving the operation and request ids, the
 * start time, normal and consumed time, and a SQL count, with SQLMax and MethodRepeatCount held as
 * strings.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm
{
    [Serializable()]
    public class PerformanceSummary
    {
        public List<PerformanceSummaryOperate> OperateSummarys { get; set; }
    }

    [Serializable()]
    public class PerformanceSummaryOperate
    {
        public long OperateId { get; set; }

        public string OperateName { get; set; }

        public string RequestId { get; set; }

        public DateTime BeginTime { get; set; }

        public double NormalTime { get; set; }

        public double TimeConsuming { get; set; }

        public int SQLCount { get; set; }

        public string SQLMax { get; set; }

        public string MethodRepeatCount { get; set; }
    }
}
