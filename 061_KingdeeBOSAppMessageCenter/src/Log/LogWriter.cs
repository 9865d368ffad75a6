/*
 * Wraps Kingdee.BOS.Log.Logger under a fixed tag, formats messages, and gates debug output on an
 * app setting that is read once at construction.
 */
using Kingdee.BOS.Log;
using System;

namespace Kingdee.BOS.App.MessageCenter.Log
{
    /// <summary>
    /// 日志记录
    /// </summary>
    public class LogWriter
    {
        public bool IsDebug { get; private set; }

        public string LogTag { get; private set; }

        public LogWriter(string logTag, string debugConfigKey)
        {
            LogTag = logTag;
            if (KDConfiguration.Current != null)
            {
                // Only the exact, case-sensitive value "on" enables debug. A missing configuration
                // leaves IsDebug false for the writer's whole lifetime.
                if (KDConfiguration.Current.GetAppSettingItemValue(debugConfigKey) == "on")
                {
                    IsDebug = true;
                }
            }
        }

        public void Debug(string msgFormat, params Object[] args)
        {
            if (this.IsDebug)
            {
                string msg = GetMessage(msgFormat, args);
                Kingdee.BOS.Log.Logger.Debug(LogTag, msg);
            }
        }

        public void Info(string msgFormat, params Object[] args)
        {
            string msg = GetMessage(msgFormat, args);
            Kingdee.BOS.Log.Logger.Info(LogTag, msg);
        }

        public void Error(Exception ex, string msgFormat, params Object[] args)
        {
            string msg = GetMessage(msgFormat, args);
            Kingdee.BOS.Log.Logger.Error(LogTag, msg, ex);
        }

        /// <summary>
        /// With no args the text is returned as is, so braces in it are left unparsed. With args,
        /// string.Format applies; for example, ("{0} sent", 5) gives "5 sent".
        /// </summary>
        public string GetMessage(string msgFormat, params Object[] args)
        {
            string msg = msgFormat;
            if (args != null && args.Length > 0)
            {
                msg = string.Format(msgFormat, args);
            }
            return msg;
        }




    }
}
