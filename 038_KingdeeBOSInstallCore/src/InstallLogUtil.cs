/*
 * Reads install logging settings and converts log entries into the report format. Each setting is
 * looked up first in the common configuration's app settings and then in the application's own app
 * settings, with a built-in default when neither has it. The application setting is consulted only
 * while the value still equals that default. The two GetReportInstallerArg overloads build a
 * one-message ReportInstallerArg, and GetLogType maps MsgType to the type strings the report
 * helpers compare.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 动态库统一日志格式
    /// </summary>
    public class InstallLogUtil
    {
        /// <summary>
        /// 广播日志级别
        /// 1：调试，0：关闭
        /// 默认输出，不区分级别
        /// </summary>
        public static int LogLevel
        {
            get
            {
                // Starts at the default 1. The adapter drops entries whose level is below this
                // value, so 1 passes entries of level 1 and above, and 0 turns reporting off.
                int logLevel = 1;
                string logLevelKey = "InstallLogLevel";
                // A null anywhere in the configuration chain skips the common lookup. Inside it, a
                // missing key keeps the default, and a non-numeric value is swallowed by the empty
                // catch, which also keeps the default.
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[logLevelKey] != null)
                        {
                            // For example, a value of 7 lets only WARNING (7) and ERROR (10)
                            // entries past the adapter's level check.
                            logLevel = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[logLevelKey].Value);
                        }
                    }
                    catch { }
                }
                // The application config is read only while the value still equals the default, so
                // a common setting of exactly 1 defers to it. Common 5 gives 5; common 1 or absent
                // with application 3 gives 3; neither gives 1. A non-numeric application value
                // makes int.Parse throw out of the getter.
                if (logLevel == 1)
                {
                    string o = ConfigurationManager.AppSettings[logLevelKey];
                    if (o != null)
                    {
                        return int.Parse(o);
                    }
                    return 1;
                }
                return logLevel;
            }
        }

        /// <summary>
        /// 广播日志包长度
        /// </summary>
        public static int LogPkgLength
        {
            get
            {
                // Batch size for InstallLogAdapter's worker, using the same two-source lookup as
                // LogLevel with default 200. Common 50 gives 50, while common 200 defers to the
                // application value.
                int logPkgLength = 200;
                string logPkgLengthKey = "LogPkgLength";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[logPkgLengthKey] != null)
                        {
                            logPkgLength = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[logPkgLengthKey].Value);
                        }
                    }
                    catch { }
                }
                if (logPkgLength == 200)
                {
                    string o = ConfigurationManager.AppSettings[logPkgLengthKey];
                    if (o != null)
                    {
                        // A non-numeric application value throws here instead of falling back to
                        // 200.
                        return int.Parse(o);
                    }
                    return 200;
                }
                return logPkgLength;
            }
        }

        /// <summary>
        /// 是否使用队列日志
        /// </summary>
        public static bool IsUseQueue
        {
            get
            {
                // Only the exact lowercase text true counts as true, so True or 1 read as false.
                bool isUseQueueLog = true;
                string isUseQueueLogKey = "UseQueueLog";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isUseQueueLogKey] != null)
                        {
                            isUseQueueLog = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isUseQueueLogKey].Value == "true";
                        }
                    }
                    catch { }
                }
                // For defaults of true, the application config is read only when the common
                // configuration says true or is missing; a false there is kept.
                if (isUseQueueLog)
                {
                    string o = ConfigurationManager.AppSettings[isUseQueueLogKey];
                    if (o != null)
                    {
                        // For example, common absent with application True returns false, because
                        // the comparison is case sensitive.
                        return o == "true";
                    }
                    return true;
                }
                return isUseQueueLog;
            }
        }

        /// <summary>
        /// Defaults to false, with the lookup mirrored. Common true wins outright; otherwise an
        /// application value decides when present, else the result is false.
        /// </summary>
        public static bool IsCalcRunTime
        {
            get
            {
                bool isCalcRunTime = false;
                string isCalcRunTimekey = "IsCalcRunTime";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isCalcRunTimekey] != null)
                        {
                            isCalcRunTime = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isCalcRunTimekey].Value == "true";
                        }
                    }
                    catch { }
                }
                if (!isCalcRunTime)
                {
                    string o = ConfigurationManager.AppSettings[isCalcRunTimekey];
                    if (o != null)
                    {
                        return o == "true";
                    }
                    return false;
                }
                return isCalcRunTime;
            }
        }

        /// <summary>
        /// Same false-default lookup as IsCalcRunTime, under the key IsShowPkgInfo.
        /// </summary>
        public static bool IsShowPkgInfo
        {
            get
            {
                bool isShowPkgInfo = false;
                string isShowPkgInfokey = "IsShowPkgInfo";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isShowPkgInfokey] != null)
                        {
                            isShowPkgInfo = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isShowPkgInfokey].Value == "true";
                        }
                    }
                    catch { }
                }
                if (!isShowPkgInfo)
                {
                    string o = ConfigurationManager.AppSettings[isShowPkgInfokey];
                    if (o != null)
                    {
                        return o == "true";
                    }
                    return false;
                }
                return isShowPkgInfo;
            }
        }

        /// <summary>
        /// Defaults to true and is read by the MCLogHelper constructor to decide whether its Log
        /// calls the stub. Common false wins outright; otherwise an application value decides when
        /// present.
        /// </summary>
        public static bool IsReflectLog
        {
            get
            {
                bool isReflectLog = true;
                string isReflectLogKey = "IsReflectLog";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isReflectLogKey] != null)
                        {
                            isReflectLog = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isReflectLogKey].Value == "true";
                        }
                    }
                    catch { }
                }
                if (isReflectLog)
                {
                    string o = ConfigurationManager.AppSettings[isReflectLogKey];
                    if (o != null)
                    {
                        return o == "true";
                    }
                    return true;
                }
                return isReflectLog;
            }
        }

        /// <summary>
        /// Same true-default lookup as IsReflectLog, under the key IsWebAPILog.
        /// </summary>
        public static bool IsWebAPILog
        {
            get
            {
                bool isWebAPILog = true;
                string isWebAPILogKey = "IsWebAPILog";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isWebAPILogKey] != null)
                        {
                            isWebAPILog = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[isWebAPILogKey].Value == "true";
                        }
                    }
                    catch { }
                }
                if (isWebAPILog)
                {
                    string o = ConfigurationManager.AppSettings[isWebAPILogKey];
                    if (o != null)
                    {
                        return o == "true";
                    }
                    return true;
                }
                return isWebAPILog;
            }
        }

        /// <summary>
        /// 广播日志处理延时 S
        /// </summary>
        public static int ProcessLogDelay
        {
            get
            {
                // Defaults to 10, which its summary gives in seconds. A common value other than 10
                // is returned directly, while 10 or absent defers to the application setting.
                int processLogDelay = 10;
                string processLogDelayKey = "ProcessLogDelay";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[processLogDelayKey] != null)
                        {
                            processLogDelay = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[processLogDelayKey].Value);
                        }
                    }
                    catch { }
                }
                if (processLogDelay == 10)
                {
                    string o = ConfigurationManager.AppSettings[processLogDelayKey];
                    if (o != null)
                    {
                        return int.Parse(o);
                    }
                    return 10;
                }
                return processLogDelay;
            }
        }

        /// <summary>
        /// 队列日志模式下：队列处理超时时间 S
        /// </summary>
        public static int QueueRollTimeOut
        {
            get
            {
                // Defaults to 30. A common value of 30 defers to the application setting, and any
                // other parsed common value is returned as is.
                int rollTimeOut = 30;
                string rollTimeOutKey = "QueueRollTimeOut";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[rollTimeOutKey] != null)
                        {
                            rollTimeOut = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[rollTimeOutKey].Value);
                        }
                    }
                    catch { }
                }
                if (rollTimeOut == 30)
                {
                    string o = ConfigurationManager.AppSettings[rollTimeOutKey];
                    if (o != null)
                    {
                        return int.Parse(o);
                    }
                    return 30;
                }
                return rollTimeOut;
            }
        }

        /// <summary>
        /// 发送接口重试次数
        /// </summary>
        public static int RetryCount
        {
            get
            {
                // Defaults to 3. K3ManagerLogHelper reads it at the start of each retry round, and
                // when its round count reaches this value it stops retrying.
                int retryCount = 3;
                string retryCountKey = "RetryCount";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[retryCountKey] != null)
                        {
                            retryCount = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[retryCountKey].Value);
                        }
                    }
                    catch { }
                }
                if (retryCount == 3)
                {
                    string o = ConfigurationManager.AppSettings[retryCountKey];
                    if (o != null)
                    {
                        return int.Parse(o);
                    }
                    return 3;
                }
                return retryCount;
            }
        }

        /// <summary>
        /// 发送接口重试时间间隔 S
        /// </summary>
        public static int RetryInterval
        {
            get
            {
                // Defaults to 120. K3ManagerLogHelper multiplies it by 1000 and sleeps that long
                // before each retry round, so 120 means a 120000 ms wait.
                int retryInterval = 120;
                string retryIntervalKey = "RetryInterval";
                if (KDConfiguration.Current != null && KDConfiguration.Current.CommonConfiguration != null && KDConfiguration.Current.CommonConfiguration.AppSettings != null)
                {
                    try
                    {
                        if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[retryIntervalKey] != null)
                        {
                            retryInterval = int.Parse(KDConfiguration.Current.CommonConfiguration.AppSettings.Settings[retryIntervalKey].Value);
                        }
                    }
                    catch { }
                }
                if (retryInterval == 120)
                {
                    string o = ConfigurationManager.AppSettings[retryIntervalKey];
                    if (o != null)
                    {
                        return int.Parse(o);
                    }
                    return 120;
                }
                return retryInterval;
            }
        }

        /// <summary>
        /// 获取日志类型
        /// </summary>
        /// <param name="msgType"></param>
        /// <returns></returns>
        public static string GetLogType(MsgType msgType)
        {
            // MsgType values with no case of their own fall back to INFO, the same as Info.
            switch (msgType)
            {
                case MsgType.Error:
                    return "ERROR";
                case MsgType.Info:
                    return "INFO";
                case MsgType.Warning:
                    return "WARNING";
                default:
                    return "INFO";
            }
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="installID"></param>
        /// <param name="msg"></param>
        /// <param name="type"></param>
        /// <param name="group"></param>
        /// <returns></returns>
        public static ReportInstallerArg GetReportInstallerArg(string installID, string msg, string type, string group)
        {
            // Wraps one message in a batch. Only message, type and title are set, so invoker,
            // time, data-center and post fields keep their defaults.
            return new ReportInstallerArg
            {
                InstallID = installID,
                Logs = new List<InstallMsg>
                {
                    new InstallMsg
                    {
                        Message = msg,
                        Type = type,
                        Title = group
                    }
                }
            };
        }

        /// <summary>
        /// 组装数据结构
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static ReportInstallerArg GetReportInstallerArg(InstallLog arg)
        {
            // Optional text fields are normalized from null or whitespace to an empty string.
            // Message, Type, Title, Invoker, IsPost and the source fields are copied unchanged.
            ReportInstallerArg obj = new ReportInstallerArg();
            obj.InstallID = arg.InstallID;
            obj.Logs = new List<InstallMsg>();
            // OccurTime is parsed back from the string the report helpers stamp in yyyy-MM-dd
            // HH:mm:ss.fff form. A null or unparsable value makes DateTime.Parse throw to the
            // caller.
            obj.Logs.Add(new InstallMsg
            {
                Message = arg.Message,
                Type = arg.LogType,
                Title = arg.Title,
                Invoker = arg.Invoker,
                OccurTime = DateTime.Parse(arg.OccurTime),
                DCItem = string.IsNullOrWhiteSpace(arg.DCItem) ? "" : arg.DCItem,
                DCId = string.IsNullOrWhiteSpace(arg.DCId) ? "" : arg.DCId,
                GlobalDCId = string.IsNullOrWhiteSpace(arg.GlobalDCId) ? "" : arg.GlobalDCId,
                DeployItem = string.IsNullOrWhiteSpace(arg.DeployItem) ? "" : arg.DeployItem,
                MachineName = string.IsNullOrWhiteSpace(arg.MachineName) ? "" : arg.MachineName,
                Milestone = string.IsNullOrWhiteSpace(arg.Milestone) ? "" : arg.Milestone,
                IsPost = arg.IsPost,
                PostError = string.IsNullOrWhiteSpace(arg.PostError) ? "" : arg.PostError,
                SourceNo = arg.SourceNo,
                SourceStartType = arg.SourceStartType
            });
            return obj;
        }
    }
}
