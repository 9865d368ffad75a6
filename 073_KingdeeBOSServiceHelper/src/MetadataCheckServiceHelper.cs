/*
 * Exposes the metadata self-check task to callers: start a check, stop it, poll its progress, read
 * result details and run automatic repair. Each method gets an IMetadataCheckService for the
 * context, forwards its arguments unchanged and closes the service in a finally block. The task id
 * that links the calls is produced by the service, not by this class.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BosCheck;
using Kingdee.BOS.Core.BosCheck.Dto;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// The class is not static, but all of its methods are static and it has no fields.
    /// </summary>
    public class MetadataCheckServiceHelper
    {
        /// <summary>
        /// 开始自检任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="checkSettings"></param>
        /// <returns></returns>
        public static ResponseDto BeginCheck(Context ctx, MetadataCheckSettings checkSettings)
        {
            // Closing in finally releases the service even if BeginCheck throws.
            var service = ServiceFactory.GetService<IMetadataCheckService>(ctx);
            try
            {
                return service.BeginCheck(ctx, checkSettings);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 停止自检任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static ResponseDto StopCheck(Context ctx, string taskId)
        {
            var service = ServiceFactory.GetService<IMetadataCheckService>(ctx);
            try
            {
                // Stopping goes only through the task id; the response carries the service's
                // outcome.
                return service.StopCheck(ctx, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取任务进度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <param name="checkResultTypes">检查结果状态类型值，空为查询全部</param>
        /// <returns></returns>
        public static BosCheckResultResponseDto GetTaskProgress(Context ctx, string taskId, string[] checkResultTypes = null)
        {
            var service = ServiceFactory.GetService<IMetadataCheckService>(ctx);
            try
            {
                // A null checkResultTypes is forwarded as is.
                return service.GetTaskProgress(ctx, taskId, checkResultTypes);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取自检结果详情
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">任务id</param>
        /// <param name="taskEntryId">任务分录id</param>
        /// <param name="checkResultTypes">检查结果状态类型值，空为查询全部</param>
        /// <returns></returns>
        public static BosCheckResultDetailResponseDto GetCheckResultDetail(Context ctx, string taskId, string taskEntryId = "", string[] checkResultTypes = null)
        {
            var service = ServiceFactory.GetService<IMetadataCheckService>(ctx);
            try
            {
                // The default taskEntryId and the null result-type filter are passed straight
                // through, so their meaning is decided by the service.
                return service.GetCheckResultDetail(ctx, taskId, taskEntryId, checkResultTypes);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量修复任务数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId">任务id</param>
        /// <param name="taskDetailIds">任务明细id数组，为空则修复全部可修复的明细</param>
        /// <returns></returns>
        public static AutoRepairResponseDto AutoRepair(Context ctx, string taskId, string[] taskDetailIds = null)
        {
            var service = ServiceFactory.GetService<IMetadataCheckService>(ctx);
            try
            {
                // Returns the service's repair response; a null taskDetailIds is forwarded
                // unchanged.
                return service.AutoRepair(ctx, taskId, taskDetailIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
