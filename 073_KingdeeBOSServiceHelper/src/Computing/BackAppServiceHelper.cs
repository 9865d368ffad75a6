/*
 * Forwards background compute task queries and cancellation to an IBackAppService. It fetches one
 * task by string id, all tasks, or the tasks of a user id, and cancels a task by id. Each method
 * obtains the service for the Context and closes it in finally.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Computing;
using Kingdee.BOS.Contracts.Computing;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceHelper.Computing
{
    public class BackAppServiceHelper
    {
        public static SimpleComputeTask GetTask(Context ctx, string taskId)
        {
            IBackAppService bas = ServiceFactory.GetService<IBackAppService>(ctx);
            try
            {
                // taskId is passed as given, and this wrapper adds no handling for a null or empty
                // id.
                return bas.GetTask(ctx, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(bas);
            }
        }

        public static SimpleComputeTask[] GetTasks(Context ctx)
        {
            IBackAppService bas = ServiceFactory.GetService<IBackAppService>(ctx);
            try
            {
                return bas.GetTasks(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(bas);
            }
        }

        public static SimpleComputeTask[] GetTaskByUser(Context ctx, long userId)
        {
            IBackAppService bas = ServiceFactory.GetService<IBackAppService>(ctx);
            try
            {
                // userId is a long passed unchanged, and the array returned is the service's own
                // result.
                return bas.GetTaskByUser(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(bas);
            }
        }

        public static bool CancelTask(Context ctx, string taskId)
        {
            IBackAppService bas = ServiceFactory.GetService<IBackAppService>(ctx);
            try
            {
                // The bool from the service's CancelTask is returned as is, and this wrapper does
                // not look up the task first.
                return bas.CancelTask(ctx, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(bas);
            }
        }
    }
}
