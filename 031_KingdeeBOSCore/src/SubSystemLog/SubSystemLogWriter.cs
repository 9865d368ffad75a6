/*
 * Wraps Logger calls so every message carries one fixed subsystem name and can be formatted with
 * arguments. The constructor sets SubSystem and decides once whether debug mode is on. Debug, Info
 * and Error each build their text through GetMessage and pass it to Logger. Debug messages are
 * dropped unless debug mode was enabled.
 */
using System;
using System.Diagnostics;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.SubSystemLog
{
    public class SubSystemLogWriter
    {
        public bool IsDebug
        {
            get;
            private set;
        }

        public string SubSystem
        {
            get;
            private set;
        }

        /// <summary>
        /// SubSystemLogWriter构造函数
        /// </summary>
        public SubSystemLogWriter(string subSystem) : this(subSystem, null)
        {
        }

        /// <summary>
        /// SubSystemLogWriter构造函数
        /// </summary>
        public SubSystemLogWriter(string subSystem, string isDebugConfigKey)
        {
            if (string.IsNullOrEmpty(subSystem))
            {
                throw new ArgumentNullException("the parameter subSystem is null or empty");
            }
            SubSystem = subSystem;
            //读取配置是否开启Debug模式，若未指定配置项则不开启debug模式
            if (!string.IsNullOrEmpty(isDebugConfigKey))
            {
                // The comparison is exact and case-sensitive, so only the value "true" turns debug
                // on. A missing configuration or any other value leaves IsDebug at its default of
                // false.
                if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue(isDebugConfigKey) == "true")
                {
                    IsDebug = true;
                }
            }
            else
            {
                IsDebug = false;
            }
        }

        /// <summary>
        /// 记录调试信息
        /// </summary>
        public void Debug(string msgFormat, params object[] args)
        {
            if (IsDebug)
            {
                var msg = GetMessage(msgFormat, args);
                Logger.Debug(SubSystem, msg);
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        public void Info(string msgFormat, params object[] args)
        {
            var msg = GetMessage(msgFormat, args);
            Logger.Info(SubSystem, msg);
        }

        /// <summary>
        /// 记录异常日志
        /// </summary>
        public void Error(Exception ex, string msgFormat, params object[] args)
        {
            var msg = GetMessage(msgFormat, args);
            Logger.Error(SubSystem, msg, ex);
        }

        public string GetMessage(string msgFormat, params object[] args)
        {
            string text = msgFormat;
            // Formatting is skipped when no arguments are given, so a message with literal braces
            // such as "{x}" is logged unchanged. When arguments are given, placeholders must match
            // them or String.Format throws.
            if (args != null && args.Length > 0)
            {
                text = String.Format(msgFormat, args);
            }
            return text;
        }

    }
}
