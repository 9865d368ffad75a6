/*
 * Workflow service named LogService, for writing action event execution logs, test-run logs, log
 * files and WfLog entries.
 */
using Kingdee.BOS.Core.Msg;

namespace Kingdee.BOS.Workflow.Providers
{
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Workflow;

    [WorkflowService("LogService")]
    public interface ILogService : IWorkflowService
    {
        void WriteActionEventExecuteLog(Context ctx, string actInstId, int actionEventId, string log);
        /// <summary>
        /// Default argument values, such as this table name and isAsync, are compiled into each
        /// caller, so changing them requires callers to be rebuilt.
        /// </summary>
        void WriteTestActionEventExecuteLog(Context ctx, string actInstId, int actionEventId, string log, string logTableName = "t_WF_TestActionEventLog");
        void WriteLoggerFile(Context ctx, string mothedName, int logSeq, string infoMessage);
        void WriteLog(Context ctx, WfLog info, bool isAsync = false);
    }
}
