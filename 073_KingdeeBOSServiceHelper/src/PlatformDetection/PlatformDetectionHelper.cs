/*
 * Starts a platform detection task and later fetches its result by task id. The detection service
 * is resolved through ServiceFactory.GetDectionTaskService rather than the generic GetService, and
 * it is closed in finally after each call.
 */
namespace Kingdee.BOS.ServiceHelper.PlatformDetection
{
    /// <summary>
    /// <para>功能描述: 平台检测帮助类</para>
    /// </summary>
    public class PlatformDetectionHelper
    {
        /// <summary>
        /// 开始平台检测
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="projectId">开发项目ID</param>
        /// <returns></returns>
        public static Kingdee.BOS.PlatformDetection.Contracts.IDectionTaskModel StartTask(Kingdee.BOS.Context ctx, Kingdee.BOS.Core.DynamicForm.IDynamicFormView view, string projectId) {
            Kingdee.BOS.Contracts.IDectionTaskService service = Kingdee.BOS.Contracts.ServiceFactory.GetDectionTaskService(ctx);
            try {
                // The context, view, and project id are forwarded together; since each call gets a
                // fresh service, nothing links this call to a later GetTaskResult except the task
                // id string the caller passes.
                return service.StartTask(ctx, view, projectId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取检测任务结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">检测任务ID</param>
        /// <returns></returns>
        public static Kingdee.BOS.PlatformDetection.Contracts.IDectionTaskModel GetTaskResult(Kingdee.BOS.Context ctx, string taskId) {
            Kingdee.BOS.Contracts.IDectionTaskService service = Kingdee.BOS.Contracts.ServiceFactory.GetDectionTaskService(ctx);
            try {
                // The task model is returned as the service reports it for that id; an unknown or
                // unfinished task id is handled by the service, not here.
                return service.GetTaskResult(ctx, taskId);
            }
            finally {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(service);
            }
        }
    }
}
