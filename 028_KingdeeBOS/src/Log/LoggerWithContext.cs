/*
 * Routes context-aware log calls either to the default log4net logger or, when a request belongs
 * to a tenant on a non-management site, to a per-database logger that writes into host,
 * application and data-center folders. LoggerWithContext prefixes each message with its subsystem
 * and asks LogSelector for an ILogWithContext, and LogSelector picks LogByHost or LogByDefault
 * from the context and the configuration. LogByHost gets its logger from LogByHostInit, which
 * looks the tenant up in a management-center service by reflection and builds a rolling-file date
 * pattern from the tenant's host and data center. DynamicCreateLogger then builds a separate
 * log4net repository for that logger. Created loggers are cached in one shared concurrent
 * dictionary, and each failure along the way falls back to the default Logger.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Log;
using Kingdee.BOS.Log.MutipleDirectoryLog;
using Kingdee.BOS.Util;
using log4net;

namespace Kingdee.BOS.Log
{
    /// <summary>
    /// 记录日志
    /// </summary>
    public static class LoggerWithContext
    {
        public static void InitLog()
        {
            // The management site skips this warm-up. Only the alletra sub-site, matched ignoring
            // case, creates the default logger here, and any failure is swallowed so logging setup
            // cannot stop the caller.
            if (KDConfiguration.Current.IsManagementSite)
            {
                return;
            }

            try
            {
                string appName = LogHelper.GetSubWebSiteName();
                if (appName.ToLower() == "alletra")
                {
                    Logger.GetILog();
                }
            }
            catch
            {
                // ignore ex
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystem">指定子系统</param>
        /// <param name="message">日志的详情</param>
        /// <param name="bByLogModel">是否指定模式才打印</param>
        public static void Info(Context ctx, string subSystem, string message, bool bByLogModel)
        {
            // Both the caller's flag and the OpenLogModel setting must be true; otherwise nothing
            // is written.
            if (bByLogModel && KDConfiguration.Current.OpenLogModel)
            {
                string msg = GetSubSystemMessage(subSystem, message);
                LogSelector.Current.GetIlogByContext(ctx).Info(ctx, msg);
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="subSystem">指定子系统</param>
        /// <param name="msgFunc"></param>
        /// <param name="bByLogModel"></param>
        public static void Info(Context ctx, string subSystem, Func<string> msgFunc, bool bByLogModel)
        {
            // The message function runs only when both conditions hold, so building an expensive
            // message is skipped while log mode is off.
            if (bByLogModel && KDConfiguration.Current.OpenLogModel)
            {
                string msg = GetSubSystemMessage(subSystem, msgFunc());
                LogSelector.Current.GetIlogByContext(ctx).Info(ctx, msg);
            }
        }

        /// <summary>
        /// 输出运行流程跟踪信息，如用户在此时间点的表单操作操作等。
        /// </summary>
        /// <param name="ctx">当前用户请求上下文</param>
        /// <param name="subSystem">指定子系统</param>
        /// <param name="message">输出内容</param>
        public static void Info(Context ctx, string subSystem, string message)
        {
            string msg = GetSubSystemMessage(subSystem, message);
            LogSelector.Current.GetIlogByContext(ctx).Info(ctx, msg);
        }

        /// <summary>
        /// 记录系统功能 报错性质日志（如，查询客户信息时，数据库报错等）。
        /// </summary>
        /// <param name="ctx">当前用户请求上下文</param>
        /// <param name="subSystem">指定子系统</param>
        /// <param name="message">错误信息</param>
        /// <param name="ex">异常信息</param>
        public static void Error(Context ctx, string subSystem, string message)
        {
            // Delegates with a null exception, so only the prefixed message is logged.
            Error(ctx, subSystem, message, null);
        }

        public static void Error(Context ctx, string subSystem, string message, Exception ex)
        {
            string msg = GetSubSystemMessage(subSystem, message);
            LogSelector.Current.GetIlogByContext(ctx).Error(ctx, msg, ex);
        }

        /// <summary>
        /// 输出有业务意义的信息。如当用户执行删除操作后，记录 ‘客户A’被用户“张三”删除
        /// </summary>
        /// <param name="ctx">当前用户请求上下文</param>
        /// <param name="subSystem">指定子系统</param>
        /// <param name="message">输出内容</param>
        public static void Debug(Context ctx, string subSystem, string message)
        {
            string msg = GetSubSystemMessage(subSystem, message);
            LogSelector.Current.GetIlogByContext(ctx).Debug(ctx, msg);
        }

        private static string GetSubSystemMessage(string subSystem, string message)
        {
            // For subsystem "BAS" and message "saved", the logged text is "BAS - saved".
            return subSystem.ToString() + " - " + message;
        }
    }
}

namespace Kingdee.BOS.Log.MutipleDirectoryLog
{
    /// <summary>
    /// Builds a log4net logger in its own named repository, whose root has one rolling file
    /// appender copied from the web.config appender when that appender exists.
    /// </summary>
    internal class DynamicCreateLogger
    {
        private const string ROLLING_FILE_APPENDER_NAME_DEFAULT = "rolling";
        /// <summary>
        /// 引用web.config内的日志配置节（如存在则使用该配置项里的日志配置）
        /// </summary>
        private const string WEB_CONFIG_APPENDER_NAME = "RollingLogFileAppender";
        /// <summary>
        /// Default base path of the log file; the date pattern passed in by the caller supplies the
        /// rest of the path.
        /// </summary>
        private const string LOG_DIRECTORY_TOP_LEVEL = @"App_Data\Log\";

        internal static log4net.ILog CreateILog(string logKey, string partFolderName, log4net.Core.Level logLevel, string file = "")
        {
            // A new repository per logKey keeps each tenant's appender and level apart from the
            // default repository. The cache and lock in GetOrAddILog keep this call to one per
            // key.
            log4net.Repository.ILoggerRepository logRepository = LogManager.CreateRepository(logKey);

            log4net.Repository.Hierarchy.Hierarchy hierarchy = (log4net.Repository.Hierarchy.Hierarchy)logRepository;
            hierarchy.Root.Additivity = false;

            if (string.IsNullOrEmpty(file))
            {
                file = LOG_DIRECTORY_TOP_LEVEL;
            }

            // The site's configured appender settings are preferred; defaults are built only when
            // no RollingFileAppender with that name is configured.
            log4net.Appender.IAppender iLogAppender = GetConfigRollingAppender(logKey, partFolderName, file);
            if (iLogAppender == null)
            {
                iLogAppender = CreateDefaultRollingAppender(logKey, partFolderName, file);
            }

            hierarchy.Root.AddAppender(iLogAppender);
            // The caller passes the default root level, so per-tenant loggers filter the same way
            // the default log does.
            hierarchy.Root.Level = logLevel;

			log4net.Config.BasicConfigurator.Configure(logRepository);

            // The logger name equals the repository name, so each key gets a logger named after
            // itself.
            log4net.ILog iLog = LogManager.GetLogger(logKey, logKey);

            return iLog;
        }

        /// <summary>
        /// Clones the configured appender's append mode, backup count, rolling style, size limit,
        /// static-name flag and conversion pattern, but sets its own file, date pattern and locking
        /// so the clone writes to this key's path.
        /// </summary>
        private static log4net.Appender.IAppender GetConfigRollingAppender(string logKey, string partFolderName, string file)
        {
            log4net.Appender.RollingFileAppender rollingLogFileAppender = GetAppenderByName(WEB_CONFIG_APPENDER_NAME);

            if (rollingLogFileAppender == null)
            {
                return rollingLogFileAppender;
            }

            // 复制数据
            log4net.Layout.PatternLayout layOut = new log4net.Layout.PatternLayout();
            layOut.ConversionPattern = (rollingLogFileAppender.Layout as log4net.Layout.PatternLayout).ConversionPattern;
            layOut.ActivateOptions();

            log4net.Appender.RollingFileAppender rollingFileAppender = new log4net.Appender.RollingFileAppender();
            rollingFileAppender.Name = GetRollingFileAppenderName(logKey);

            rollingFileAppender.File = file;

            rollingFileAppender.AppendToFile = rollingLogFileAppender.AppendToFile;
            rollingFileAppender.MaxSizeRollBackups = rollingLogFileAppender.MaxSizeRollBackups;
            rollingFileAppender.RollingStyle = rollingLogFileAppender.RollingStyle;
            rollingFileAppender.MaximumFileSize = rollingLogFileAppender.MaximumFileSize;
            rollingFileAppender.Layout = layOut;
            rollingFileAppender.StaticLogFileName = rollingLogFileAppender.StaticLogFileName;
            rollingFileAppender.DatePattern = partFolderName;

            // Minimal locking opens the file only for each write, so several loggers or processes
            // can append to the same file.
            rollingFileAppender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();

            rollingFileAppender.ActivateOptions();

            return rollingFileAppender;
        }

        /// <summary>
        /// Searches the default repository. Returns null when no appender has that name or when the
        /// appender found is not a RollingFileAppender.
        /// </summary>
        private static log4net.Appender.RollingFileAppender GetAppenderByName(string logName)
        {
            log4net.Repository.ILoggerRepository loggerRepository = LogManager.GetRepository();
            log4net.Appender.IAppender appender = loggerRepository.GetAppenders().FirstOrDefault(p => (p.Name == logName));

            if (appender == null)
            {
                return null;
            }

            log4net.Appender.RollingFileAppender appenICast = appender as log4net.Appender.RollingFileAppender;
            return appenICast;
        }

        private static log4net.Appender.IAppender CreateDefaultRollingAppender(string logKey, string partFolderName, string file)
        {
            // A threshold of All leaves filtering to the repository root level set in CreateILog.
            log4net.Core.Level logHeir = log4net.Core.Level.All;

            log4net.Layout.PatternLayout layOut = new log4net.Layout.PatternLayout(@"%date [%thread] %-5logger %-5level - %message%newline");

            layOut.ActivateOptions();

            string rollingfileName = GetRollingFileAppenderName(logKey);

            log4net.Appender.RollingFileAppender rollingFileAppender = new log4net.Appender.RollingFileAppender();
            rollingFileAppender.Name = rollingfileName;

            rollingFileAppender.Threshold = logHeir;
            rollingFileAppender.AppendToFile = true;

            rollingFileAppender.LockingModel = new log4net.Appender.FileAppender.MinimalLock();

            // With a non-static file name and date rolling, log4net appends the formatted date
            // pattern to the base path. The pattern therefore decides the folder and file name,
            // and a new file starts when the formatted date changes.
            rollingFileAppender.StaticLogFileName = false;
            rollingFileAppender.RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Date;
            rollingFileAppender.DatePattern = partFolderName;
            rollingFileAppender.Layout = layOut;

            rollingFileAppender.File = file;

            rollingFileAppender.MaxSizeRollBackups = 7;
            rollingFileAppender.MaximumFileSize = "10M";

            rollingFileAppender.ActivateOptions();
            return rollingFileAppender;
        }

        private static string GetRollingFileAppenderName(string logKey)
        {
            // For logKey "42" the appender is named "rolling42".
            return string.Format("{0}{1}", ROLLING_FILE_APPENDER_NAME_DEFAULT, logKey);
        }

        private static string GetPartFolderName(string partFolderName)
        {
            if (string.IsNullOrEmpty(partFolderName))
            {
                return string.Empty;
            }

            if (partFolderName.EndsWith(@"\"))
            {
                return partFolderName;
            }

            return partFolderName + @"\";
        }
    }

    /// <summary>
    /// Writes through the default Logger's log4net logger and checks each level's enabled flag
    /// before writing.
    /// </summary>
    public class LogByDefault : ILogWithContext
    {
        public void Debug(Context ctx, string content)
        {
            var iLog = GetILog();
            if (iLog.IsDebugEnabled)
            {
                iLog.Debug(content);
            }
        }

        public void Info(Context ctx, string content)
        {
            var iLog = GetILog();
            if (iLog.IsInfoEnabled)
            {
                iLog.Info(content);
            }
        }

        public void Error(Context ctx, string content, Exception ex)
        {
            var iLog = GetILog();
            if (iLog.IsErrorEnabled)
            {
                iLog.Error(content, ex);
            }
        }

        private log4net.ILog GetILog()
        {
            return Logger.GetILog();
        }
    }

    /// <summary>
    /// Writes to the logger that LogByHostInit resolves for the context's database, which is the
    /// default logger when no tenant logger could be built.
    /// </summary>
    public class LogByHost : ILogWithContext
    {
        public void Debug(Context ctx, string content)
        {
            var log = GetILog(ctx);
            log.Debug(content);
        }

        public void Info(Context ctx, string content)
        {
            var log = GetILog(ctx);
            log.Info(content);
        }

        public void Error(Context ctx, string content, Exception ex)
        {
            var log = GetILog(ctx);
            log.Error(content, ex);
        }

        private log4net.ILog GetILog(Context ctx)
        {
            return LogByHostInit.GetILog(ctx);
        }
    }

    internal static class LogByHostInit
    {
        /// <summary>
        /// Pre-creates a logger for each tenant the service returns when asked with an empty
        /// database id. Tenants whose folder pattern comes out empty are logged and skipped, and
        /// the loggers here are keyed by the tenant's DataCenterId.
        /// </summary>
        internal static void InitAllLog()
        {
            List<ClientMcInfo> infos = LogHelper.GetTenantInfos(string.Empty);
            foreach (ClientMcInfo info in infos)
            {
                string partFolderName = GetPartFolderName(info);
                if (string.IsNullOrEmpty(partFolderName))
                {
                    Logger.Info("BAS", "InitAllLog partFolderName is empty " + JsonUtil.Serialize(info, true));
                    continue;
                }

                GetOrAddILog(info.DataCenterId, partFolderName);
            }
        }

        /// <summary>
        /// Returns the cached logger when one exists for the context's database key; otherwise it
        /// looks up the tenant and builds a logger.
        /// </summary>
        internal static log4net.ILog GetILog(Context ctx)
        {
            log4net.ILog retILog = null;
            string logKey = LogHelper.GetlogCahceKeyByCtx(ctx);
            if (s_logsCache.TryGetValue(logKey, out retILog))
            {
                return retILog;
            }

            ClientMcInfo mcInfo = null;
            try
            {
                // Only the first tenant record returned for this database is used.
                mcInfo = LogHelper.GetTenantInfos(ctx.DBId).FirstOrDefault();
            }
            catch (Exception ex)
            {
                // When the lookup fails, the default logger is cached under this key, so later
                // calls for the same database skip the service call and keep using the default
                // log.
                retILog = Logger.GetILog();
                s_logsCache[logKey] = retILog;
                Logger.Error("BAS", "LogByHostInit.GetILog dbid = " + ctx.DBId, ex);
                return retILog;
            }

            // On success, InitOneIlog has already cached the new logger through GetOrAddILog.
            retILog = InitOneIlog(ctx, mcInfo);

            if (retILog == null)
            {
                retILog = Logger.GetILog();
                s_logsCache[logKey] = retILog;
            }

            return retILog;
        }

        /// <summary>
        /// Returns null, which makes GetILog cache the default logger, in any of these cases: the
        /// tenant is missing, its Number differs from ctx.TenantId, its folder pattern is empty, or
        /// a step throws.
        /// </summary>
        private static log4net.ILog InitOneIlog(Context ctx, ClientMcInfo tenant)
        {
            try
            {
                if (tenant == null)
                {
                    Logger.Info("BAS", string.Format("InitOneIlog tenant == null ctx.tenantId = {0}， ctx.Dbid = {1}", ctx.TenantId, ctx.DBId));
                    return null;
                }

                if (ctx.TenantId != tenant.Number)
                {
                    Logger.Info("BAS", "ctx.TenantId != tenant.Number " + JsonUtil.Serialize(tenant, true));
                    return null;
                }

                string partFolderName = GetPartFolderName(tenant);
                if (string.IsNullOrEmpty(partFolderName))
                {
                    Logger.Info("BAS", "partFolderName is empty " + JsonUtil.Serialize(tenant, true));
                    return null;
                }

                return GetOrAddILog(LogHelper.GetlogCahceKeyByCtx(ctx), partFolderName);
            }
            catch (Exception ex)
            {
                Logger.Error("BAS", string.Format("InitOneIlog LogByHostInit InitOneIlog ctx.tenantId = {0}, ctx.dbid = {1} " + JsonUtil.Serialize(tenant, true), ctx.TenantId, ctx.DBId), ex);
                return null;
            }
        }

        /// <summary>
        /// Double-checked locking. The unlocked check serves the common cached case, and the
        /// recheck inside the lock stops two threads from both creating a repository for the same
        /// key.
        /// </summary>
        private static log4net.ILog GetOrAddILog(string logKey, string partFolderName)
        {
            if (s_logsCache.Keys.Contains(logKey))
            {
                return s_logsCache[logKey];
            }

            lock (s_obj)
            {
                if (s_logsCache.Keys.Contains(logKey))
                {
                    return s_logsCache[logKey];
                }

                // Each new logger takes the level of the default logger's root, read at the moment
                // it is created.
                log4net.Core.Level logLvl = GetRootLoggerLevel();

                log4net.ILog curLog = DynamicCreateLogger.CreateILog(logKey, partFolderName, logLvl);
                if (curLog == null)
                {
                    Logger.Info("BAS", "GetOrAddILog curLog == null " + logKey);
                    curLog = Logger.GetILog();
                }

                s_logsCache[logKey] = curLog;
                return curLog;
            }
        }

        /// <summary>
        /// Unwraps the default logger to its log4net Hierarchy and returns the root level. Returns
        /// Debug when a step of the unwrapping does not yield the expected type or when the root
        /// has no level.
        /// </summary>
        private static log4net.Core.Level GetRootLoggerLevel()
        {
            log4net.Core.Level defLvl = log4net.Core.Level.Debug;

            log4net.ILog iLog = Logger.GetILog();
            var logWrapper = iLog as log4net.Core.LoggerWrapperImpl;
            if (logWrapper == null)
            {
                return defLvl;
            }

            var logger = logWrapper.Logger as log4net.Repository.Hierarchy.Logger;
            if (logger == null)
            {
                return defLvl;
            }

            var repos = logger.Repository as log4net.Repository.Hierarchy.Hierarchy;
            if (repos == null)
            {
                return defLvl;
            }

            // 防止null.
            if (repos.Root != null && repos.Root.Level != null)
            {
                defLvl = repos.Root.Level;
            }

            return defLvl;
        }

        /// <summary>
        /// Builds a log4net date pattern whose quoted part is literal text. For host "h1",
        /// application "app" and data center "dc1" it returns yyyy-MM-dd/'h1/app/dc1/Cloud.log', so
        /// with the base App_Data\Log\ each day's file lands in a date folder followed by host,
        /// application and data-center folders. Any part that is empty after cleaning makes the
        /// result an empty string.
        /// </summary>
        private static string GetPartFolderName(ClientMcInfo tenant)
        {
            string logtimeFmt = @"yyyy-MM-dd";

            // Cleaning comes first because a quote or slash left in a name would end the literal
            // section or add extra folders.
            string host = LogHelper.ClearDirectoryNameSepcialChar(tenant.Host);
            if (string.IsNullOrEmpty(host))
            {
                Logger.Info("BAS", "GetPartFolderName host  is empty " + JsonUtil.Serialize(tenant, true));
                return string.Empty;
            }

            string appName = LogHelper.ClearDirectoryNameSepcialChar(LogHelper.GetSubWebSiteName());
            if (string.IsNullOrEmpty(appName))
            {
                Logger.Info("BAS", "GetPartFolderName appName  is empty " + JsonUtil.Serialize(tenant, true));
                return string.Empty;
            }

            string dc = LogHelper.ClearDirectoryNameSepcialChar(tenant.DataCenterName);
            if (string.IsNullOrEmpty(dc))
            {
                Logger.Info("BAS", "GetPartFolderName dataCenterName  is empty " + JsonUtil.Serialize(tenant, true));
                return string.Empty;
            }

            string retPartFolder = $@"{logtimeFmt}/'{host}/{appName}/{dc}/Cloud.log'";

            return retPartFolder;
        }

        /// <summary>
        /// Shared across threads and keyed by the database-id string from GetlogCahceKeyByCtx, or
        /// by DataCenterId when filled from InitAllLog. Entries are never removed.
        /// </summary>
        private static ConcurrentDictionary<string, log4net.ILog> s_logsCache = new ConcurrentDictionary<string, log4net.ILog>();
        /// <summary>
        /// Lock that guards logger creation in GetOrAddILog.
        /// </summary>
        private static object s_obj = new object();
    }

    public class LogByTenantId : ILogWithContext
    {
        public void Debug(Context ctx, string content)
        {
            var log = GetILog(ctx);
            if (log.IsDebugEnabled)
            {
                log.Debug(content);
            }
        }

        public void Info(Context ctx, string content)
        {
            var log = GetILog(ctx);
            if (log.IsInfoEnabled)
            {
                log.Info(content);
            }
        }

        public void Error(Context ctx, string content, Exception ex)
        {
            var log = GetILog(ctx);
            if (log.IsErrorEnabled)
            {
                log.Error(content, ex);
            }
        }

        private log4net.ILog GetILog(Context ctx)
        {
            return null;
        }
    }

    internal static class LogHelper
    {
        /// <summary>
        /// Returns an empty list when the proxy type cannot be resolved. Otherwise it creates the
        /// proxy, points its HostURL at the management site and invokes GetMCTenantInfos with the
        /// database id. The result is cast with as, so a return value of another type yields null.
        /// </summary>
        internal static List<ClientMcInfo> GetTenantInfos(string dbId)
        {
            // 因为平台层无法直接引用MC层的代码，因此用反射的方式调用
            Type mcServProx = TypesContainer.GetOrRegister("Kingdee.BOS.MC.ServiceFacade.PelvaRa.ManagementCenterServiceProxy,Kingdee.BOS.MC.ServiceFacade.PelvaRa");
            if (mcServProx == null)
            {
                Logger.Error("BAS", "Kingdee.BOS.MC.ServiceFacade.PelvaRa.ManagementCenterServiceProxy failed to  Create Instance.", null);
                return new List<ClientMcInfo>();
            }
            object instance = Activator.CreateInstance(mcServProx);
            mcServProx.GetProperty("HostURL").SetValue(instance, KDConfiguration.Current.ManagementSiteUrl, null);
            var method = mcServProx.GetMethod("GetMCTenantInfos");
            var result = method.Invoke(instance, new object[] { dbId });
            List<ClientMcInfo> retMCInfos = result as List<ClientMcInfo>;
            return retMCInfos;
        }

        internal static string ClearDirectoryNameSepcialChar(string directoryName)
        {
            if (string.IsNullOrEmpty(directoryName))
            {
                return directoryName;
            }

            // Strips every listed character; for example, "my host:80" becomes "myhost80".
            string[] specialChars = { "\"", "*", "<", ">", "?", @"\", "|", "/", ":", " ", "'", "‘" };

            foreach (string c in specialChars)
            {
                directoryName = directoryName.Replace(c, string.Empty);
            }

            return directoryName;
        }

        internal static string GetCurrentDomainFriendlyName()
        {
            if (AppDomain.CurrentDomain == null)
            {
                return string.Empty;
            }

            return AppDomain.CurrentDomain.FriendlyName;
        }

        internal static string GetSubWebSiteName()
        {
            if (System.Web.Hosting.HostingEnvironment.ApplicationHost == null)
            {
                Logger.Info("BSA", @"System.Web.Hosting.HostingEnvironment.ApplicationHost == null");
                return string.Empty;
            }

            string visPath = System.Web.Hosting.HostingEnvironment.ApplicationHost.GetVirtualPath();
            if (string.IsNullOrEmpty(visPath))
            {
                return string.Empty;
            }

            // e.g. virtual path "/alletra" gives "alletra". The site root "/" gives an empty name,
            // which makes GetPartFolderName return empty.
            return visPath.Replace("/", string.Empty);
        }

        /// <summary>
        /// The cache key is just the DBId as a string, so all contexts on one database share one
        /// logger.
        /// </summary>
        internal static string GetlogCahceKeyByCtx(Context ctx)
        {
            return string.Format("{0}", ctx.DBId);
        }
    }

    /// <summary>
    /// Process-wide singleton that holds one instance of each log writer, created in the static
    /// constructor.
    /// </summary>
    internal class LogSelector
    {
        private static LogSelector _current;
        internal static LogSelector Current
        {
            get
            {
                return _current;
            }
        }

        static LogSelector()
        {
            _current = new LogSelector();
        }

        private ConcurrentDictionary<LogType, ILogWithContext> m_allLogs = new ConcurrentDictionary<LogType, ILogWithContext>();
        
        public LogSelector()
        {
            m_allLogs[LogType.HostLog] = new LogByHost();
            m_allLogs[LogType.DefalutLog] = new LogByDefault();
        }

        /// <summary>
        /// The host log is chosen only when the context has a tenant id, the configuration and its
        /// common section exist, host-folder logging is not closed and the site is not the
        /// management site. Every other case uses the default log.
        /// </summary>
        internal ILogWithContext GetIlogByContext(Context ctx)
        {
            if (ctx == null || string.IsNullOrEmpty(ctx.TenantId))
            {
                return m_allLogs[LogType.DefalutLog];
            }

            if (KDConfiguration.Current == null || KDConfiguration.Current.CommonConfiguration == null)
            {
                return m_allLogs[LogType.DefalutLog];
            }

            if (KDConfiguration.Current.CloseLogOfHostFolderFlg)
            {
                return m_allLogs[LogType.DefalutLog];
            }

            if (KDConfiguration.Current.IsManagementSite)
            {
                return m_allLogs[LogType.DefalutLog];
            }

            return m_allLogs[LogType.HostLog];
        }

        private enum LogType
        {
            TenantLog = 1,

            DefalutLog,

            HostLog
        }
    }
}
