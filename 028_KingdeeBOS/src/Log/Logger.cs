/*
 * Wraps one shared log4net logger and prefixes every message with a subsystem name in the form
 * "subSystem - message". The log property creates the logger on first use, and every method reuses
 * it. Info and Debug skip formatting when their level is disabled. Error always formats the
 * message and leaves level filtering to log4net. The bByLogModel overloads add a second gate on
 * the OpenLogModel configuration switch before calling the plain Info.
 */
using System;
using System.Reflection;
using System.Text;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 日志记录器
    /// </summary>
    public class Logger
    {
        private static log4net.ILog _log;

        /// <summary>
        /// The logger is named after the Logger class, because that is the declaring type of the
        /// current method here. All subsystems therefore share one logger and are told apart only
        /// by the message prefix.
        /// </summary>
        private static log4net.ILog log
        {
            get
            {
                if (_log == null)
                {
                    lock (typeof(Logger))
                    {
                        Type declaringType = MethodBase.GetCurrentMethod().DeclaringType;
                        _log = log4net.LogManager.GetLogger(declaringType);
                    }
                }
                return _log;
            }
        }

        /// <summary>
        /// Gives other code in the same assembly direct access to the shared logger.
        /// </summary>
        internal static log4net.ILog GetILog()
        {
            return log;
        }
        #region Info
        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="subSystem">日志子系统</param>
        /// <param name="message">消息</param>
        /// <param name="bByLogModel">True表示根据日记详细个性进行相应的操作 </param>
        public static void Info(string subSystem, string message, bool bByLogModel)
        {
            // Both conditions must hold: the caller asks for model-based logging and the
            // configuration has OpenLogModel turned on. Otherwise nothing is logged.
            if (bByLogModel && KDConfiguration.Current.OpenLogModel)
                Logger.Info(subSystem, message);
        }
        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="subSystem">日志子系统</param>
        /// <param name="msgFunc">生成消息的方法</param>
        /// <param name="bByLogModel">True表示根据日记详细个性进行相应的操作 </param>
        public static void Info(string subSystem, Func<string> msgFunc, bool bByLogModel)
        {
            // msgFunc runs only when both gates pass, so a costly message is never built just to
            // be discarded. The result still goes through the Info level check.
            if (bByLogModel && KDConfiguration.Current.OpenLogModel)
                Logger.Info(subSystem, msgFunc());
        }
        /// <summary>
        /// 记录信息日志
        /// </summary>
        /// <param name="subSystem">日志子系统</param>
        /// <param name="message">消息字符串</param>
        public static void Info(string subSystem, string message)
        {
            // Checking IsInfoEnabled first avoids building the prefixed string when Info is off.
            if (log.IsInfoEnabled)
            {
                log.Info(GetSubSystemMessage(subSystem, message));
            }
        }
        #endregion
        #region Error
        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="subSystem">日志子系统</param>
        /// <param name="message">消息字符串</param>
        /// <param name="ex">异常</param>
        public static void Error(string subSystem, string message)
        {
            // Unlike Info and Debug, there is no level check here, so the message is always
            // formatted and log4net decides whether to write it.
            log.Error(GetSubSystemMessage(subSystem, message));
        }

        public static void Error(string subSystem, string message, Exception ex)
        {
            log.Error(GetSubSystemMessage(subSystem, message), ex);
        }
        #endregion
        #region Debug
        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="subSystem">日志子系统</param>
        /// <param name="message">消息</param>
        public static void Debug(string subSystem, string message)
        {

            if (log.IsDebugEnabled)
            {
                log.Debug(GetSubSystemMessage(subSystem, message));
            }
        }
        #endregion
        #region Private

        private static string GetSubSystemMessage(string subSystem, string message)
        {
            var builder = new StringBuilder();
            // Example: subSystem "Mail" and message "failed" give "Mail - failed". A null
            // subSystem throws here because of the ToString call.
            builder.Append(subSystem.ToString() + " - " + message);
            return builder.ToString();
        }

        #endregion
    }
}
