/*
 * Turns exceptions into text. GetExceptionErrorInfo wraps any exception that is not a KDException
 * in a new KDException carrying its message and the isWriteLog flag, so both kinds are formatted
 * through GetErrorInfo. GetExceptionStackTrace returns the full stack trace only when the
 * configured StackTraceLevel is exactly 100, and otherwise returns just the message.
 */
using System;

namespace Kingdee.BOS.Util
{
    public static class ExceptionUtils
    {
        public static string GetExceptionErrorInfo(Exception ex, bool isWriteLog = true)
        {
            KDException kdex = ex as KDException;
            if (kdex != null)
            {
                return kdex.GetErrorInfo();
            }
            else
            {
                kdex = new KDException("#######", ex.Message, ex,isWriteLog);
                return kdex.GetErrorInfo();
            }
        }

        public static string GetExceptionStackTrace(this Exception ex)
        {
            if (ex == null)
            {
                return null;
            }
            bool stackTraceAll = false;
            if (KDConfiguration.Current != null)
            {
                stackTraceAll = KDConfiguration.Current.StackTraceLevel == 100;
            }
            if (stackTraceAll)
            {
                return ex.StackTrace;
            }
            return ex.Message;
        }
    }
}
