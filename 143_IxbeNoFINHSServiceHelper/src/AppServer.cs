// IxbeNo.FIN.HS.ServiceHelper: shared pieces of the HS helpers. The stock-costing application server's engines (costing,
// target-cost and provision calculation, history-table split, workbench check) are in no part of this tree: their
// helpers refuse with this message instead of a made-up result. Their background tasks are the platform's compute
// tasks (073 BackAppServiceHelper): progress is read and tasks cancelled there for real.
using System;
using Kingdee.BOS;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.Computing;
using IxbeNo.Core.MFG.Common;

namespace IxbeNo.FIN.HS.ServiceHelper
{
    internal static class AppServer
    {
        internal static KDBusinessException Missing(string service)
        {
            return new KDBusinessException("HS.AppServer", string.Format(ResManager.LoadKDString("存货核算应用服务“{0}”未部署，无法执行。", "143000000000001", SubSystemType.FIN), service));
        }
    }

    internal static class ComputeTasks
    {
        /// <summary>The task's progress and description (null when no such task).</summary>
        internal static TaskProgressItem Progress(Context ctx, string taskId)
        {
            if (string.IsNullOrWhiteSpace(taskId))
            {
                return null;
            }
            SimpleComputeTask task = BackAppServiceHelper.GetTask(ctx, taskId);
            if (task == null)
            {
                return null;
            }
            SimplifySimpleComputeTask simple = new SimplifySimpleComputeTask(task);
            return new TaskProgressItem { ProgressValue = simple.Progress, Message = simple.ProgressDescri };
        }

        internal static void Destroy(Context ctx, string taskId)
        {
            if (!string.IsNullOrWhiteSpace(taskId))
            {
                BackAppServiceHelper.CancelTask(ctx, taskId);
            }
        }
    }
}
