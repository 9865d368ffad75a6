using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.LogPlatform;
using Xunit;

// Needs a ProjectReference to 162_KingdeeBOSAppLogService (the log services LogManager loads by name).
namespace Enterprise.Tests
{
    public class P001_LogTests
    {
        [Fact]
        public void WebApiLogsPassTheSettingsDefaultsBeforeReachingTheLogService()
        {
            FreshDomain.Run(WriteWebApiLogs);
        }

        [Fact]
        public void AScheduleErrorEntryIsStoredInTheLogDatabase()
        {
            FreshDomain.Run(WriteScheduleLog);
        }

        private static void WriteWebApiLogs()
        {
            Context ctx = LogWriterContext();
            string run = Guid.NewGuid().ToString("N").Substring(0, 12);
            // Web API logging is off by default: a business entry is dropped, an error entry is always kept.
            LogManager.WriteWebApiLog(ctx, new WebApiLogObject { Type = WebApiLogType.Business, TrackCode = run + "-business" });
            LogManager.WriteWebApiLog(ctx, new WebApiLogObject { Type = WebApiLogType.Error, TrackCode = run + "-error", Message = "refused" });
            // No log database yet: nothing is written.
            LogManager.WriteWebApiLog(new Context(), new WebApiLogObject { Type = WebApiLogType.Error, TrackCode = run + "-no-db" });

            // The queue hands entries on one by one in order, so once the error entry is stored the business one would be too.
            List<string> codes = WaitForRows(ctx, "T_BAS_WEBAPILOG", "FTRACKCODE", "FTRACKCODE", run);
            if (string.Join(",", codes) != run + "-error") throw new Exception("stored: " + string.Join(",", codes));
        }

        private static void WriteScheduleLog()
        {
            Context ctx = LogWriterContext();
            string task = "P001-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            LogManager.WriteScheduleLog(ctx, new ScheduleLogObject { Type = ScheduleLogType.Error, TaskId = task });

            List<string> types = WaitForRows(ctx, "T_BAS_SCHEDULELOG", "FTYPE", "FTASKID", task);
            if (string.Join(",", types) != ((int)ScheduleLogType.Error).ToString()) throw new Exception("stored: " + string.Join(",", types));
        }

        private static Context LogWriterContext()
        {
            // Under Mono the first touch of System.Web swaps this domain's configuration system and drops appSettings (see P010).
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            return new Context { UserName = "p001", LogDBContext = new Context() };
        }

        /// <summary>The column of the table's rows whose key starts with the run's mark, once there are any (10 s at most).</summary>
        private static List<string> WaitForRows(Context ctx, string table, string column, string key, string run)
        {
            string sql = string.Format("SELECT {0} FROM {1} WHERE {2} LIKE @run", column, table, key);
            for (int i = 0; i < 100; i++)
            {
                if (DBUtils.IsExistTable(ctx, table))
                {
                    List<string> rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text, new SqlParam("@run", KDDbType.String, run + "%"))
                        .Select(r => Convert.ToString(r[0])).ToList();
                    if (rows.Count > 0) return rows;
                }
                Thread.Sleep(100);
            }
            throw new Exception("no entry reached " + table);
        }
    }
}
