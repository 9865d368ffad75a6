/*
 * Writes install lifecycle events to a local log file through DeployServiceLogHelper and returns
 * small result objects carrying Code "0" and the install ID. Pre-install and begin reuse a
 * caller-supplied install ID or generate one from the current time; report and complete echo the
 * given ID. Times are converted with the local time zone and formatted as millisecond text before
 * logging.
 */
namespace Kingdee.BOS.DeployService
{
    using System;
    using System.Linq;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Install.Core;
    using Kingdee.BOS.JSON;

    /// <summary>
    /// 部署记录管理类
    /// </summary>
    public class PackageDeployerLogger
    {
        /// <summary>
        /// 完成安装前
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="arg">参数</param>
        /// <returns>返回安装ID</returns>
        public static object PreInstallPkg(Context mgCtx, PreInstallArg arg)
        {
            // No logging happens here; the install ID is only chosen and returned.
            var ret = new PreInstallRet
            {
                Code = "0",
                InstallID = string.IsNullOrWhiteSpace(arg.InstallID) ? GetInstallID() : arg.InstallID
            };

            return ret;
        }

        /// <summary>
        /// 开始安装包
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="arg">参数</param>
        /// <returns>返回安装结果</returns>
        public static object BeginInstallPkg(Context mgCtx, BeginInstallArg arg)
        {
            string logPath = Utility.GetLocalInstallLogPath();
            // Begin returns the same ID it logs, so when the caller sent none, the returned
            // InstallID is the one later report and complete calls must use.
            var ret = new BeginInstallRet
            {
                Code = "0",
                InstallID = string.IsNullOrWhiteSpace(arg.InstallID) ? GetInstallID() : arg.InstallID
            };

            // The whole Data payload is serialized into the message, so the file log holds the
            // full begin request.
            DeployServiceLogHelper.LogMessage(new InstallLog()
            {
                InstallID = ret.InstallID,
                LogType = "INFO",
                Title = "Do",
                Milestone = "BeginInstall",
                Message = KDObjectConverter.SerializeObject(arg.Data),
                OccurTime = GetCurrentZoneTime(arg.OccurTime),
                Invoker = arg.Invoker,
                MachineName = arg.MachineName,
                DeployItem = "",
                DCItem = "",
                DCId = "",
                GlobalDCId = ""
            }, logPath);

            return ret;
        }

        /// <summary>
        /// 报告安装进度
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="arg">参数</param>
        /// <returns>返回安装结果</returns>
        public static object ReportInstall(Context mgCtx, ReportInstallerArg arg)
        {
            string logPath = Utility.GetLocalInstallLogPath();
            var ret = new ReportInstallRet
            {
                Code = "0",
                InstallID = arg.InstallID
            };
            // One log entry is written per message, in order. Null DeployItem, DCItem, DCId,
            // GlobalDCId, Milestone and SourceNo become empty strings; Type, Title, Message,
            // Invoker and MachineName pass through as received.
            foreach (InstallMsg log in arg.Logs)
            {
                DeployServiceLogHelper.LogMessage(new InstallLog()
                {
                    InstallID = arg.InstallID,
                    LogType = log.Type,
                    Title = log.Title,
                    Message = log.Message,
                    OccurTime = GetCurrentZoneTime(log.OccurTime),
                    Invoker = log.Invoker,
                    MachineName = log.MachineName,
                    DeployItem = log.DeployItem == null ? "" : log.DeployItem,
                    DCItem = log.DCItem == null ? "" : log.DCItem,
                    DCId = log.DCId == null ? "" : log.DCId,
                    GlobalDCId = log.GlobalDCId == null ? "" : log.GlobalDCId,
                    Milestone = log.Milestone == null ? "" : log.Milestone,
                    SourceNo = log.SourceNo == null ? "" : log.SourceNo,
                    SourceStartType = log.SourceStartType,
                    IsPost = log.IsPost,
                    PostError = log.PostError
                }, logPath);
            }

            return ret;
        }

        /// <summary>
        /// 完成安装包
        /// </summary>
        /// <param name="mgCtx">平台上下文</param>
        /// <param name="arg">参数</param>
        /// <returns>返回安装结果</returns>
        public static object CompleteInstallPkg(Context mgCtx, CompleteInstallArg arg)
        {
            string logPath = Utility.GetLocalInstallLogPath();
            var ret = new CompleteInstallRet
            {
                Code = "0",
                InstallID = arg.InstallID
            };

            DeployServiceLogHelper.LogMessage(new InstallLog()
            {
                InstallID = arg.InstallID,
                LogType = "INFO",
                Title = "Do",
                Milestone = "CompleteInstall",
                Message = "",
                OccurTime = GetCurrentZoneTime(arg.OccurTime),
                Invoker = arg.Invoker,
                MachineName = arg.MachineName,
                DeployItem = "",
                DCItem = "",
                DCId = "",
                GlobalDCId = ""
            }, logPath);
            return ret;
        }

        private static string GetCurrentZoneTime(DateTime dt)
        {
            // TimeZone.ToLocalTime returns Local values unchanged and converts other kinds to
            // local time. The result is text formatted as year-month-day
            // hour:minute:second.milliseconds.
            return TimeZone.CurrentTimeZone.ToLocalTime(dt).ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        private static string GetInstallID()
        {
            // Prefixes "OL" to a timestamp of the current local time with no milliseconds, so two
            // IDs generated within the same second are equal.
            return "OL" + DateTime.Now.ToString("yyyyMMddHHmmsss");
        }

        /// <summary>
        /// 获取ID
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="key">key</param>
        /// <returns>ID</returns>
        internal static long GenrateId(Context ctx, string key)
        {
            SequenceReader sequenceReader = new SequenceReader(ctx);
            // Requests a single value from the sequence named by key and returns the first
            // element; First throws if the reader returns none.
            return sequenceReader.GetSequence<long>(key, 1).First();
        }
    }
}
