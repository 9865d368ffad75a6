using System;
using Kingdee.BOS;

namespace Kingdee.BOS.Log
{
    public class Log : ILog
    {
        public Log()
        {
            this._logLevel = LogLevel.Info;
        }

        public void LoadConfig(ILogConfig cfg)
        {
            // The source must be registered to the custom log before writing, and a blank
            // cfg.Source falls back to "AlleTra". CreateEventSource needs administrative rights.
            this._eventLog = new System.Diagnostics.EventLog("AlleTra");
            String logSource = string.IsNullOrWhiteSpace(cfg.Source) ? "AlleTra" : cfg.Source;
            if (!System.Diagnostics.EventLog.SourceExists(logSource))
            {
                System.Diagnostics.EventLog.CreateEventSource(logSource, "AlleTra");
            }
            this._eventLog.Source = logSource;
            // The log is capped at 4096 KB, and old entries are overwritten once it is full.
            this._eventLog.MaximumKilobytes = 4096;
            this._eventLog.ModifyOverflowPolicy(System.Diagnostics.OverflowAction.OverwriteAsNeeded, 7);
        }

        private LogLevel _logLevel;
        private System.Diagnostics.EventLog _eventLog;

        /// <summary>
        /// 普通信息
        /// </summary>
        /// <param name="text"></param>
        public void Info(string text)
        {
            // LoadConfig must run first, since _eventLog stays null until then.
            if (_logLevel >= LogLevel.Info)
            {
                this._eventLog.WriteEntry(text, System.Diagnostics.EventLogEntryType.Information);
            }
        }

        /// <summary>
        /// 记录字符串型的错误信息
        /// </summary>
        /// <param name="text"></param>
        public void Error(string text)
        {
            if (_logLevel >= LogLevel.Error)
            {
                this._eventLog.WriteEntry(text, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// 记录系统异常
        /// </summary>
        /// <param name="error"></param>
        public void Error(Exception error)
        {
            if (_logLevel >= LogLevel.Error)
            {
                this._eventLog.WriteEntry(error.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }
        }
    }
}
