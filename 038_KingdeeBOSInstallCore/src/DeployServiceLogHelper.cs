/*
 * Two static ways to record an install log entry. ReportInstall fills in defaults, the machine
 * name, the current time, the invoker DeployService and a numeric level. It then hands the entry
 * to the shared adapter singleton for queued reporting. LogMessage instead appends the entry as
 * one serialized line to a per-install file on disk. Both methods catch every exception and only
 * write it to the error log.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using System;
using System.IO;
using System.Linq;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 部署服务日志记录帮助类
    /// </summary>
    public class DeployServiceLogHelper
    {
        public static void ReportInstall(Context ctx, InstallLogArg log)
        {
                try
                {
                    // Entries whose install id is null or contains the text ReImport anywhere are
                    // dropped. An empty id still passes.
                    if (log.InstallID == null || log.InstallID.IndexOf("ReImport") >= 0) return;
                    log.LogType = string.IsNullOrWhiteSpace(log.LogType) ? "INFO" : log.LogType;
                    log.Title = string.IsNullOrEmpty(log.Title) ? "Do" : log.Title;
                    log.MachineName = Environment.MachineName;
                    log.OccurTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                    log.Invoker = "DeployService";
                    // InstallLogAdapter.ReportInstall compares this level with its configured
                    // LogLevel. ERROR gives 10, WARNING gives 7, and any other type, including
                    // custom ones, gives 6.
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
                    // The singleton field lives in InstallLogAdapter and is shared with
                    // K3ManagerLogHelper. If that type was created first, this call returns it,
                    // and the empty url here is ignored.
                    MCLogHelper.CreateInstance(string.Empty).ReportInstall(log);
                }
                catch (Exception ex)
                {
                    Logger.Error("", "DeployServiceLogHelper.ReportInstall", ex);
                }
        }

        /// <summary>
        /// 记录log消息
        /// </summary>
        /// <param name="log"></param>
        /// <param name="dirPath"></param>
        public static void LogMessage(InstallLog log, string dirPath = null)
        {
                try
                {
                    if (string.IsNullOrWhiteSpace(dirPath))
                    {
                        // For a base directory of C:\App\Bin\, the trailing backslash is trimmed
                        // and cutting at the last remaining one gives C:\App. The folder then
                        // becomes C:\App\CommonFileServer\InstallLog.
                        string baseDirectory = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');
                        int tmp = baseDirectory.LastIndexOf("\\");
                        if (tmp != -1)
                        {
                            string path = baseDirectory.Substring(0, tmp);
                            dirPath = Path.Combine(path, @"CommonFileServer\InstallLog");
                        }
                        else
                        {
                            Logger.Error("", "Log Install Message Fail! (Get BaseDirectory Error)", null);
                            return;
                        }
                    }
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }

                    // Each install id has its own CPL_<id>.kdil file, so repeated calls for one
                    // install add lines to the same file.
                    string file = Path.Combine(dirPath, string.Format("CPL_{0}.kdil", log.InstallID));
                    FileStream fs;
                    if (File.Exists(file))
                    {
                        fs = File.Open(file, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                    }
                    else
                    {
                        fs = File.Open(file, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite);
                    }

                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        // PostTime is stamped just before serializing, so each line records when
                        // it reached the disk.
                        log.PostTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        writer.WriteLine(KDObjectConverter.SerializeObject(log));
                        writer.Flush();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", "Log Install Message Fail!", ex);
                }
        }
    }
}
