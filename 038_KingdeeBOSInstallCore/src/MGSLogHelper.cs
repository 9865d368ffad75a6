/*
 * Stamps an install log with default title and type, the machine name and the current time, then
 * hands it to the K3ManagerLogHelper singleton for the given url. The overload taking isMCProxy
 * also sets the invoker to MCProxy or BizProxy first.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 管控服务日志记录帮助类
    /// </summary>
    public class MGSLogHelper
    {
        private static void InternalReportInstall(InstallLogArg log, string mcUrl)
        {
                try
                {
                    // Level is not set here, so the adapter filters the entry by whatever Level
                    // the caller gave it.
                    if (log.InstallID == null || mcUrl == null) return;
                    log.Title = string.IsNullOrWhiteSpace(log.Title) ? "Do" : log.Title;
                    log.LogType = string.IsNullOrWhiteSpace(log.LogType) ? "INFO" : log.LogType;
                    log.MachineName = System.Environment.MachineName;
                    log.OccurTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    // If an adapter already exists, this url is ignored and that existing adapter
                    // receives the log.
                    K3ManagerLogHelper.CreateInstance(mcUrl).ReportInstall(log);
                }
                catch (Exception ex)
                {
                    Logger.Error("", "MGSLogHelper.InternalReportInstall Fail", ex);
                }
        }

        public static void ReportInstall(InstallLogArg log, string mcUrl)
        {
            InternalReportInstall(log, mcUrl);
        }

        public static void ReportInstall(InstallLogArg log, string mcUrl, bool isMCProxy)
        {
            log.Invoker = isMCProxy ? "MCProxy" : "BizProxy"; 
            InternalReportInstall(log, mcUrl);
        }
    }
}
