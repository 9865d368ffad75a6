using Kingdee.BOS;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 任务进度服务: the progress of a long-running task, by its id (registered in IxbeNo.MFG.Contracts'
    /// MFGServiceFactory; implemented by IxbeNo.MFG.App.TaskProgressService).
    /// </summary>
    public interface ITaskProgressService
    {
        TaskProgressItem GetTaskProgress(Context ctx, string taskId);

        /// <summary>Starts the progress record of a task (022 TaskProxyService before it runs the task).</summary>
        TaskProgressItem RegisterTaskProgress(Context ctx, string taskId);

        /// <summary>Drops the progress record of a finished task (022 TaskProgressService).</summary>
        void DeregisterTaskProgress(Context ctx, string taskId);

        void SetTaskProgressMessage(Context ctx, string taskId, string message);

        void SetTaskProgressValue(Context ctx, string taskId, int progressValue);
    }

    /// <summary>
    /// 任务代理服务 (registered in MFGServiceFactory; implemented by IxbeNo.MFG.App.TaskProxyService).
    /// </summary>
    public interface ITaskProxyService
    {
        /// <summary>Runs the task (its class, method and parameters) with its progress registered (022 TaskProxyService).</summary>
        void StartTask(Context ctx, TaskProxyItem taskItem);
    }
}
