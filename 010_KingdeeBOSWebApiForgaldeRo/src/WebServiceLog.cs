/*
 * Writes WebService error log entries through Logger.Error, optionally throwing the logged
 * exception.
 */
using System;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// WebService业务流程调用记录日志
    /// </summary>
    class WebServiceLog
    {
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="message">内容</param>
        /// <param name="throwError">是否人工抛出错误</param>
        public static void WriteLog(string title,string message,bool throwError=false)
        {
            if (title.Length == 0)
            {
                // An empty title falls back to "WebService", the same title the second overload
                // always uses.
                title = "WebService";
            }
            // A KDException is built even when it is not thrown, so the logger always receives an
            // exception object.
            Exception ex = new KDException(title, message);
            Logger.Error(title, message, ex);
            if (throwError)
            {
                // The caller receives the same exception instance that was just logged.
                throw ex;
            }
        }
        /// <summary>
        /// 记录异常日志
        /// </summary>
        /// <param name="message">内容</param>
        /// <param name="ex">异常</param>
        public static void WriteLog(string message, Exception ex)
        {
            Logger.Error("WebService", message, ex);
        }
    }
}
