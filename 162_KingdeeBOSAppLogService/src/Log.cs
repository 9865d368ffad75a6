// Kingdee.BOS.App.LogService (part 162): the operation log service that 063's ServiceFactory names for ILogService
// ("Kingdee.BOS.App.LogService.Log,Kingdee.BOS.App.LogService"). Entries go to T_BAS_OperateLog in the local database,
// one column for each LogObject field (as LogObject says) plus the user and time of the entry, FUSERID and FDATETIME,
// which 078's plan board reads; the table is created the first time it is missing. Members no caller reaches say so.
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.LogService
{
    /// <summary>
    /// Only WriteLog and BatchWriteLog do work; every other ILogService member throws
    /// NotSupportedException carrying NotServed.
    /// </summary>
    public class Log : ILogService
    {
        private const string TableName = "T_BAS_OperateLog";

        /// <summary>
        /// This DDL is used only when LogTable has to create the table; each column name must equal
        /// a WriteLog parameter name without its @, because LogTable builds the INSERT column list
        /// from those names, and FID is absent because LogTable adds it as the key.
        /// </summary>
        private const string Columns = "FUSERID BIGINT NOT NULL DEFAULT 0, FDATETIME DATETIME NOT NULL, FOBJECTTYPEID NVARCHAR(100), " +
            "FOPERATENAME NVARCHAR(255), FDESCRIPTION NTEXT, FPKVALUE NTEXT, FENCODEID NVARCHAR(255), FENVIRONMENT INT NOT NULL DEFAULT 0, " +
            "FSUBSYSTEMID NVARCHAR(100), FBIZORGID BIGINT NOT NULL DEFAULT 0, FTIMECONSUMING DECIMAL(23,10) NULL";

        private const string NotServed = "This log service member has no caller yet; only WriteLog and BatchWriteLog are served.";

        /// <summary>
        /// A null logObject throws NullReferenceException on its first property read, before
        /// anything is written; the user comes from ctx and the time is DateTime.Now, the server's
        /// local clock, taken at each call.
        /// </summary>
        public void WriteLog(Context ctx, LogObject logObject)
        {
            // Environment is stored as its integer value, and TimeConsuming goes in as a decimal
            // only when it has a value, otherwise as null so the column stays NULL.
            LogTable.Insert(ctx, TableName, Columns, new List<SqlParam>
            {
                new SqlParam("@FUSERID", KDDbType.Int64, ctx.UserId),
                new SqlParam("@FDATETIME", KDDbType.DateTime, DateTime.Now),
                new SqlParam("@FOBJECTTYPEID", KDDbType.String, logObject.ObjectTypeId),
                new SqlParam("@FOPERATENAME", KDDbType.String, logObject.OperateName),
                new SqlParam("@FDESCRIPTION", KDDbType.String, logObject.Description),
                new SqlParam("@FPKVALUE", KDDbType.String, logObject.pkValue),
                new SqlParam("@FENCODEID", KDDbType.String, logObject.EncodeId),
                new SqlParam("@FENVIRONMENT", KDDbType.Int32, (int)logObject.Environment),
                new SqlParam("@FSUBSYSTEMID", KDDbType.String, logObject.SubSystemId),
                new SqlParam("@FBIZORGID", KDDbType.Int64, logObject.BizOrgId),
                new SqlParam("@FTIMECONSUMING", KDDbType.Decimal, logObject.TimeConsuming.HasValue ? (object)Convert.ToDecimal(logObject.TimeConsuming.Value) : null)
            });
        }

        /// <summary>
        /// Writes the entries one at a time, each its own INSERT with its own timestamp; this
        /// method opens no transaction, so if one write throws, earlier rows stay and later ones
        /// are not written, and a null list throws at the foreach.
        /// </summary>
        public void BatchWriteLog(Context ctx, List<LogObject> logObjects)
        {
            foreach (LogObject logObject in logObjects)
            {
                this.WriteLog(ctx, logObject);
            }
        }

        public void BatchWriteLogNoCathException(Context ctx, List<LogObject> logObjects)
        {
            throw new NotSupportedException(NotServed);
        }

        public BackupResult BackupLog(Context ctx)
        {
            throw new NotSupportedException(NotServed);
        }

        public bool HasOperateLog(Context ctx, string operateName)
        {
            throw new NotSupportedException(NotServed);
        }

        public List<DynamicObject> GetLoginfo(Context ctx, bool isLogDB, string strWhere = "", string strOrderBy = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public int GetLogCount(Context ctx, bool isLogDB, string strWhere = "", string strOrderBy = "")
        {
            throw new NotSupportedException(NotServed);
        }

        public OperateLogRule GetOperateLogRule(Context ctx)
        {
            throw new NotSupportedException(NotServed);
        }
    }
}
