/*
 * Stamps an install log with default type and title, the machine name, the current time, the
 * invoker MCStub and a level derived from its type. It then passes the entry to the shared adapter
 * singleton. A null install id is ignored, and any exception is only logged.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;

namespace Kingdee.BOS.Install.Core
{
    public class MCStubLogHelper
    {
        /// <summary>
        /// 上报日志
        /// </summary>
        /// <param name="log"></param>
        public static void ReportInstall(InstallLog log)
        {
                try
                {
                    if (log.InstallID == null) return;
                    log.LogType = string.IsNullOrWhiteSpace(log.LogType) ? "INFO" : log.LogType;
                    log.Title = string.IsNullOrEmpty(log.Title) ? "Do" : log.Title;
                    log.MachineName = Environment.MachineName;
                    log.OccurTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    log.Invoker = "MCStub";
                    // ERROR maps to 10, WARNING to 7 and anything else to 6. The adapter compares
                    // these values with its LogLevel.
                    if (log.LogType == "ERROR")
                    {
                        log.Level = 10;
                    }
                    else if (log.LogType == "WARNING")
                    {
                        log.Level = 7;
                    }
                    else
                    {
                        log.Level = 6;
                    }
                    MCLogHelper.CreateInstance("").ReportInstall(log);
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MCStubLogHelper.ReportInstall", ex);
                }
        }
    }
}
