// IxbeNo.FIN.HS.ServiceHelper: the HS helpers that start a background computation and follow it (target cost, provision,
// cost calculation, history-table split, workbench check): starting refuses (engine not in the tree, see AppServer);
// progress and cancel go to the platform's compute tasks.
using System;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.Common;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;

namespace IxbeNo.FIN.HS.ServiceHelper
{
    public static partial class CostMonitorServiceHelper
    {
        /// <summary>Starts the target-cost calculation; gives its compute id.</summary>
        public static string TargetCostCal(Context ctx, TargetCostCalParameters calParameters)
        {
            throw AppServer.Missing("CostMonitorService.TargetCostCal");
        }

        public static TaskProgressItem GetTaskProgressValue(Context ctx, string computeId)
        {
            return ComputeTasks.Progress(ctx, computeId);
        }
    }

    public static partial class ProvisionPrepareCalServiceHelper
    {
        /// <summary>Starts the provision calculation; gives its compute id.</summary>
        public static string ProvisionPrepareCal(Context ctx, ProvisionPrepareParam calParameters)
        {
            throw AppServer.Missing("ProvisionPrepareCalService.ProvisionPrepareCal");
        }

        public static TaskProgressItem GetTaskProgressValue(Context ctx, string computeId)
        {
            return ComputeTasks.Progress(ctx, computeId);
        }

        public static void DestroyTaskItem(Context ctx, string computeId)
        {
            ComputeTasks.Destroy(ctx, computeId);
        }
    }

    public static partial class CostCalServiceHelper
    {
        /// <summary>Starts the cost calculation; gives its compute id.</summary>
        public static string CostCalExecute(Context ctx, CalOption calOption)
        {
            throw AppServer.Missing("CostCalService.CostCalExecute");
        }

        /// <summary>Progress of the calculation task (the service type names the engine that runs it; the task is looked up by id).</summary>
        public static TaskProgressItem GetScheduleProgress(Context ctx, CalServiceType serviceType, string computeId)
        {
            return ComputeTasks.Progress(ctx, computeId);
        }
    }
}

namespace IxbeNo.FIN.ServiceHelper
{
    using IxbeNo.FIN.HS.ServiceHelper;

    public static partial class SpliteHistoryTableServiceHelper
    {
        /// <summary>Starts splitting the costing history tables; gives its compute id.</summary>
        public static string SplitePrepare(Context ctx, OperateOption option)
        {
            throw AppServer.Missing("SpliteHistoryTableService.SplitePrepare");
        }

        public static TaskProgressItem GetTaskProgressValue(Context ctx, string computeId)
        {
            return ComputeTasks.Progress(ctx, computeId);
        }

        public static void DestroyTaskItem(Context ctx, string computeId)
        {
            ComputeTasks.Destroy(ctx, computeId);
        }
    }

    public static partial class WorkbenchVerifyServiceHelper
    {
        /// <summary>Starts the workbench scheme's checks of the accounting dimension; gives the task id (the previous one is passed in).</summary>
        public static string ExecuteWorkbenchPrepare(Context ctx, long workbenchSchemeId, long acctgId, long orgId, OperateOption option, string taskId)
        {
            throw AppServer.Missing("WorkbenchVerifyService.ExecuteWorkbenchPrepare");
        }

        public static TaskProgressItem GetTaskProgressValue(Context ctx, string taskId)
        {
            return ComputeTasks.Progress(ctx, taskId);
        }

        public static void DestroyTaskItem(Context ctx, string taskId)
        {
            ComputeTasks.Destroy(ctx, taskId);
        }
    }
}
