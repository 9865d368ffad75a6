using System;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Mobile.Common
{
    /// <summary>
    /// 移动端日志记录类
    /// </summary>
    public class MobileLogs
    {
        /// <summary>
        /// 是否输出调试日志
        /// </summary>
        public bool IsDebug { get; set; }

        /// <summary>
        /// 记录调试日志
        /// </summary>
        /// <param name="subSystem"></param>
        /// <param name="message"></param>
        public void DebugLog(string subSystem, string message)
        {
            // Debug messages are written only when IsDebug is true, and they are written at Info
            // level.
            if (this.IsDebug)
            {
                Logger.Info(subSystem, message);
            }
        }
        /// <summary>
        /// 记录普通日志
        /// </summary>
        /// <param name="subSystem"></param>
        /// <param name="message"></param>
        void InfoLog(string subSystem, string message)
        {
            // Has no access modifier, so it is private and cannot be called from outside this
            // class.
            Logger.Info(subSystem, message);
        }

        /// <summary>
        /// 记录错误日志
        /// </summary>
        /// <param name="subSystem"></param>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        public void ErrorLog(string subSystem, string message, Exception ex)
        {
            Logger.Error(subSystem, message, ex);
        }

        /// <summary>
        /// 静态方式记录异常
        /// </summary>
        /// <param name="subSystem"></param>
        /// <param name="message"></param>
        /// <param name="ex"></param>
        public static void Error(string subSystem, string message, Exception ex)
        {
            // Static form, so an error can be logged without a MobileLogs instance.
            Logger.Error(subSystem, message, ex);
        }
    }
}
