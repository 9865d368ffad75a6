/*
 * Static entry points for the cleanup feature: computing how much space could be freed, starting
 * cleanup tasks, saving task and item settings, paging through task runs, and reading or setting
 * the light-app authorised user. Every method follows the same pattern, getting an ICleanupService
 * for the Context, forwarding its arguments, rethrowing any exception from the catch block and
 * closing the service in finally. No state is kept between calls, so starting a task and later
 * reading its result or details are separate service calls that this class does not link.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.HealthCenter;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// THIS SDK接口
    /// </summary>
    public class CleanupServiceHelper
    {
        /// <summary>
        /// 获取清理空间的计算结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="computeTaskId"></param>
        /// <returns></returns>
        public static ComputeSizeResult GetCleaningComputeSizeResult(Context ctx, string computeTaskId = "")
        {
            // The service is acquired before the try, so a failure inside GetService is not caught
            // here and there is nothing for the finally to close.
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // An omitted computeTaskId reaches the service as the default value, and the
                // service alone decides which result that selects.
                return service.GetCleaningComputeSizeResult(ctx, computeTaskId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the service on success and on the rethrow path alike, since finally runs
                // after the catch.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 开启计算
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<string> StartComputeSizeTask(Context ctx)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Starts the computation and returns the service's ResultInfo<string> without
                // reading its contents.
                return service.StartComputeSizeTask(ctx);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public static ResultInfo<int> StartClearServiceTask(Context ctx, long userId, Dictionary<string, object> parameters)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // The parameters dictionary is passed on with no check or copy made here, together
                // with userId.
                return service.StartClearServiceTask(ctx, userId, parameters);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取清理设置的记录数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static CleanupSetting GetClearSetting(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Returns the service's CleanupSetting for userId as is, with no fallback here if
                // the user has none.
                return service.GetClearSetting(ctx, userId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 任务参数设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static ResultInfo SaveTaskParameterSetting(Context ctx, long userId, string id, string val)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Takes the same userId, id and val shape as SaveCleanupItemSetting but calls a
                // different service method, so the two are not interchangeable.
                return service.SaveTaskParameterSetting(ctx, userId, id, val);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存清理服务项设置
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static ResultInfo SaveCleanupItemSetting(Context ctx, long userId, string id, string val)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // id and val are plain strings forwarded unchanged; any parsing of val is left to
                // the service.
                return service.SaveCleanupItemSetting(ctx, userId, id, val);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取任务详情页面信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<ClearServiceTaskLAppResult> GetTaskDetailInfo(Context ctx, int taskId)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // taskId is an int here, while the compute task id above is a string; no check is
                // made on its value.
                return service.GetTaskDetailInfo(ctx, taskId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取任务执行分页信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startRow"></param>
        /// <param name="count"></param>
        /// <param name="isRunEnd"></param>
        /// <returns></returns>
        public static List<ClearServiceTaskLAppResult> GetTaskPageList(Context ctx, int startRow, int count, bool isRunEnd)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // startRow and count are forwarded as given, so zero, negative or oversized values
                // reach the service unchecked; isRunEnd is passed through as well.
                return service.GetTaskPageList(ctx, startRow, count, isRunEnd);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取开始的任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<ClearServiceTaskLAppResult> GetStartServiceTask(Context ctx)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Takes only the Context, so which task is returned is decided by the service from
                // that context.
                return service.GetStartServiceTask(ctx);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取轻应用授权的用户信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<string> GetLightAppAuthUserInfo(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Reads the authorised user info for userId; SetLightAuthAppUser below is the
                // matching write and takes the same arguments.
                return service.GetLightAppAuthUserInfo(ctx, userId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新轻应用授权
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo SetLightAuthAppUser(Context ctx, long userId)
        {
            var service = ServiceFactory.GetService<ICleanupService>(ctx);
            try
            {
                // Returns the plain ResultInfo from the service; this method does not re-read the
                // user info afterward.
                return service.SetLightAuthAppUser(ctx, userId);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
