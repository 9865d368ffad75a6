/*
 * Base class for install log reporters that queue entries and send them from a background worker.
 * ReportInstall filters an entry by install id and level, wraps it, enqueues it and calls
 * BeginLog, which starts a worker only while none is flagged as running. The worker drains the
 * queue into batches and tries an HTTP report when HttpClientHelper says it is online. It then
 * marks each message's post status and passes the batch to the subclass's Log. The queue, the flag
 * and the singleton are static, so every subclass shares them.
 */
using Kingdee.BOS.Install.Core.WebApi;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 日志处理器抽象类
    /// </summary>
    public abstract class InstallLogAdapter : IInstallLog, IDisposable
    {
        /// <summary>
        /// 同步锁
        /// </summary>
        protected static readonly object syncLock = new object();
        /// <summary>
        /// Whichever subclass's CreateInstance runs first fills this field, and later calls from
        /// either subclass return that same object.
        /// </summary>
        protected static volatile IInstallLog logInstance;

        /// <summary>
        /// Level and batch size are read from configuration once, at construction. MCUrl is static,
        /// so constructing an instance sets the url for all instances.
        /// </summary>
        protected InstallLogAdapter(string mcUrl)
        {
            MCUrl = mcUrl;
            LogLevel = InstallLogUtil.LogLevel;
            LogPkgLength = InstallLogUtil.LogPkgLength;
        }

        protected static string MCUrl { get; set; }

        private static ConcurrentQueue<ReportInstallerArg> logQueue;
        protected ConcurrentQueue<ReportInstallerArg> LogQueue
        {
            get
            {
                if (logQueue == null)
                {
                    logQueue = new ConcurrentQueue<ReportInstallerArg>();
                }
                return logQueue;
            }
        }

        private static readonly object queueOutLock = new object();
        private static readonly object queueRollLock = new object();
        private static bool logQueueEnable = false;
        public static bool IsFinishQueue { get { return !logQueueEnable; } }

        /// <summary>
        /// 日志等级
        /// </summary>
        [System.ComponentModel.DefaultValue(1)]
        public int LogLevel
        {
            get;
            set;
        }

        /// <summary>
        /// 日志包长度
        /// </summary>
        [System.ComponentModel.DefaultValue(200)]
        public int LogPkgLength
        {
            get;
            set;
        }

        /// <summary>
        /// 输出日志
        /// </summary>
        /// <param name="log"></param>
        public void ReportInstall(InstallLog log)
        {
            if (log.InstallID == null) { return; }
            if (LogLevel == 0) { return; }
            // For example, with LogLevel 7 a WARNING entry (level 7) is queued and an INFO entry
            // (level 6) is dropped. LogLevel 0 turns reporting off entirely.
            if (log.Level < LogLevel) { return; }
            ReportInstallerArg arg = InstallLogUtil.GetReportInstallerArg(log);
            LogQueue.Enqueue(arg);
            BeginLog();
        }

        public void BeginLog()
        {
            // The check outside the lock keeps the common path lock-free. The second check inside
            // the lock stops two callers from both starting a worker.
            if (!logQueueEnable)
            {
                lock (queueRollLock)
                {
                    if (!logQueueEnable)
                    {
                        logQueueEnable = true;
                        Action action = delegate
                        {
                            Do();
                        };
                        // BeginInvoke runs the delegate on a thread pool thread, so the caller
                        // returns without waiting for the send.
                        action.BeginInvoke(null, null);
                    }
                }
            }
        }

        private void Do()
        {
            Action act = delegate
            {
                while (logQueueEnable)
                {
                    ReportInstallerArg arg = new ReportInstallerArg() { Logs = new List<InstallMsg>() };
                    // Each dequeued argument's messages are appended to the batch, and its install
                    // id overwrites the batch's id, so a batch carries the last id seen. With
                    // LogPkgLength 200, dequeuing stops once 200 or more messages have gathered.
                    while (LogQueue.Count > 0)
                    {
                        lock (InstallLogAdapter.queueOutLock)
                        {
                            ReportInstallerArg tmp;
                            LogQueue.TryDequeue(out tmp);
                            arg.InstallID = tmp.InstallID;
                            arg.Logs.AddRange(tmp.Logs.ToArray());
                            if (arg.Logs.Count >= LogPkgLength)
                            {
                                break;
                            }
                        }
                    }
                    RunTask(arg);
                    // The worker stops only after a pass leaves the queue empty. Entries added
                    // while a send is in progress are picked up by the next pass.
                    if (LogQueue.Count == 0)
                    {
                        logQueueEnable = false;
                    }
                }
            };
            act();
            return;
        }

        private void RunTask(ReportInstallerArg arg)
        {
            try
            {
                BeforeLog(arg);
                // When the service reports offline, the messages keep their existing post status
                // and still go to Log.
                if (HttpClientHelper.CheckReportOnLine())
                {
                    ReportInstallRet ret = HttpClientHelper.ReportInstall(arg);
                    if (ret.Code == "0")
                    {
                        foreach (InstallMsg msg in arg.Logs)
                        {
                            msg.IsPost = true;
                        }
                    }
                    else
                    {
                        foreach (InstallMsg msg in arg.Logs)
                        {
                            msg.IsPost = false;
                            msg.PostError = ret.Msg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A thrown exception marks every message as not posted, stores the exception text
                // on it, and still lets Log run below.
                Logger.Error("", "InstallLogAdapter.Log(To CDP) Fail", ex);
                foreach (InstallMsg msg in arg.Logs)
                {
                    msg.IsPost = false;
                    msg.PostError = "InstallLogAdapter.Log(To CDP) Fail" + ex.Message;
                }
            }
            Log(arg);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="arg"></param>
        protected abstract void Log(ReportInstallerArg arg);
        protected abstract void BeforeLog(ReportInstallerArg arg);

        public void EndLog()
        {
            Dispose();
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Clears the shared flag and queue for all subclasses. A later read of LogQueue creates a
        /// new empty queue through the lazy getter.
        /// </summary>
        public static void Close()
        {
            try
            {
                logQueueEnable = false;
                if (logQueue != null)
                {
                    for (int i = 0; i < logQueue.Count; i++)
                    {
                        ReportInstallerArg tmp;
                        logQueue.TryDequeue(out tmp);
                        if (tmp != null)
                        {
                            tmp = null;
                        }
                    }
                    logQueue = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", " installLogAdapter log queue dispose fail!", ex);
            }
        }
    }
}
