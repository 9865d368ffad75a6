// Kingdee.BOS.App.LogService (part 162): the services that 001's LogManager loads by name and hands each queued log
// entry to through their Excute(ctx, entry). Entries are stored in the log database (the writer's LogDBContext; here
// the local database of the setting KDDBConnectionString) in tables named here, created the first time they are
// missing: T_BAS_SCHEDULELOG, T_BAS_WEBAPILOG and T_BAS_PLUGINLOG, one column for each field of the entry (FTYPE and
// FRUNRESULT as the enum's number); a schedule entry, which carries no time, also gets FCREATETIME, when it is stored.
using System;
using System.Collections.Generic;
using Kingdee.BOS.LogPlatform;

namespace Kingdee.BOS.App.LogService.LogPlatform
{
    public class ScheduleLogService
    {
        public void Excute(Context ctx, ScheduleLogObject log)
        {
            LogTable.Insert(ctx.LogDBContext ?? ctx, "T_BAS_SCHEDULELOG", "FTASKID NVARCHAR(100), FTYPE INT NOT NULL DEFAULT 0, FCREATETIME DATETIME NOT NULL", new List<SqlParam>
            {
                new SqlParam("@FTASKID", KDDbType.String, log.TaskId),
                new SqlParam("@FTYPE", KDDbType.Int32, (int)log.Type),
                new SqlParam("@FCREATETIME", KDDbType.DateTime, DateTime.Now)
            });
        }
    }

    public class WebApiLogService
    {
        private const string Columns = "FCREATORID BIGINT NOT NULL DEFAULT 0, FCREATORNAME NVARCHAR(255), FOBJECTTYPEID NVARCHAR(100), FOBJECTTYPENAME NVARCHAR(255), " +
            "FBEGINTIME DATETIME, FENDTIME DATETIME, FRUNRESULT INT NOT NULL DEFAULT 0, FTRACKCODE NVARCHAR(100), FTYPE INT NOT NULL DEFAULT 0, " +
            "FSUBSYSTEMID NVARCHAR(100), FSUBSYSTEMNAME NVARCHAR(255), FOPERATIONNAME NVARCHAR(255), FOPERATIONDESC NTEXT, FMESSAGE NTEXT";

        public void Excute(Context ctx, WebApiLogObject log)
        {
            LogTable.Insert(ctx.LogDBContext ?? ctx, "T_BAS_WEBAPILOG", Columns, new List<SqlParam>
            {
                new SqlParam("@FCREATORID", KDDbType.Int64, log.CreatorId),
                new SqlParam("@FCREATORNAME", KDDbType.String, log.CreatorName),
                new SqlParam("@FOBJECTTYPEID", KDDbType.String, log.ObjectTypeId),
                new SqlParam("@FOBJECTTYPENAME", KDDbType.String, log.ObjectTypeName),
                new SqlParam("@FBEGINTIME", KDDbType.DateTime, log.BeginTime),
                new SqlParam("@FENDTIME", KDDbType.DateTime, log.EndTime),
                new SqlParam("@FRUNRESULT", KDDbType.Int32, (int)log.RunResult),
                new SqlParam("@FTRACKCODE", KDDbType.String, log.TrackCode),
                new SqlParam("@FTYPE", KDDbType.Int32, (int)log.Type),
                new SqlParam("@FSUBSYSTEMID", KDDbType.String, log.SubSystemId),
                new SqlParam("@FSUBSYSTEMNAME", KDDbType.String, log.SubSystemName),
                new SqlParam("@FOPERATIONNAME", KDDbType.String, log.OperationName),
                new SqlParam("@FOPERATIONDESC", KDDbType.String, log.OperationDesc),
                new SqlParam("@FMESSAGE", KDDbType.String, log.Message)
            });
        }
    }

    public class PlugInLogService
    {
        public void Excute(Context ctx, PlugInLogObject log)
        {
            LogTable.Insert(ctx.LogDBContext ?? ctx, "T_BAS_PLUGINLOG", "FCREATORNAME NVARCHAR(255), FCREATETIME DATETIME", new List<SqlParam>
            {
                new SqlParam("@FCREATORNAME", KDDbType.String, log.CreatorName),
                new SqlParam("@FCREATETIME", KDDbType.DateTime, log.CreateTime)
            });
        }
    }
}
