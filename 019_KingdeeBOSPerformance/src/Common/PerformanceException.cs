/*
 * Exception type for failures while collecting performance data, plus one reporting point that
 * writes such failures as a trace warning instead of throwing.
 */
using System;
using System.Diagnostics;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 性能采集过程中的异常
    /// </summary>
    [Serializable]
    public class PerformanceException : Exception
    {
        public PerformanceException(string message)
            : base(message)
        {
        }

        public PerformanceException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// 性能采集异常的统一出口：采集失败只记录到跟踪日志，不影响业务请求
    /// </summary>
    public static class PerformanceExceptionManager
    {
        public static void Raise(PerformanceException ex)
        {
            // The exception's full text, including its stack trace, goes into the warning.
            Trace.TraceWarning("Kingdee.BOS.Performance: {0}", ex);
        }
    }
}
