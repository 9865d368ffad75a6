/*
 * Gives callers static entry points to the cloud clearing service. Each method asks ServiceFactory
 * for an ICloudClearService proxy bound to the caller's Context, passes its arguments and the same
 * Context to the proxy method of the same name, and closes the proxy in a finally block. The class
 * has no fields, so calls share no state here, and each call opens and releases its own proxy.
 * Results and exceptions come back from the service as they are, with no checks or conversion
 * added. A typical flow saves a task to get its int id, then passes that id to the start, update
 * and lookup methods.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using Kingdee.BOS.Contracts.HealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// 云清理服务 -ServiceHelper 类。
    /// 与 云清理服务 的相关操作
    /// </summary>
    public class CloudClearServiceHelper
    {
        #region 近期清理的体积情况

        /// <summary>
        /// 服务器系统的最大容量。单位：Gb
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static Int64 GetSystemSize(Context ctx)
        {
            // The proxy is obtained before the try block. If GetService throws, there is nothing
            // to close and the finally block is never entered. Every method in this class follows
            // this order.
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns the service's Int64 result directly; the helper does no unit conversion
                // or range check.
                return cloudClearService.GetSystemSize(ctx);
            }
            finally
            {
                // Runs whether the call returns or throws, so a failing service call still
                // releases the proxy. Moving CloseService out of finally would leave the proxy
                // open on every exception.
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 服务器已经清理的容量。单位：Gb
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="param">0代表近一月，1代表近三月，2代表近一年，3代表全部</param>
        public static string GetItemStart(Context ctx,List<Int32> param)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // The period codes in param are passed on untouched. For a list {0, 3}, the
                // service receives both codes in that order. The helper does not check for unknown
                // codes, duplicates, an empty list or null. The result is a string, returned as
                // the service formats it, so any parsing into a number is left to the caller.
                return cloudClearService.GetItemStart(ctx, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Also reached after the catch rethrows, so the proxy is closed on both the
                // success path and the failure path.
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        #endregion

        /// <summary>
        /// 保存 任务实体
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns>任务内码</returns>
        public static int SaveClearingServiceTask(Context ctx, CleaningServiceTask model)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // The returned int is the task's internal id. GetClearingTaskByTaskId, StartTask,
                // UpdateTask and GetTaskInfoById each take an int task id of this kind.
                return cloudClearService.SaveClearingServiceTask(ctx, model);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 根据任务ID获取清理任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskid"></param>
        /// <returns></returns>
        public static CleaningServiceTask GetClearingTaskByTaskId(Context ctx, int taskid)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Looks up a task by the int id that SaveClearingServiceTask returns. Ids such as
                // 0 or negative values are passed through without checking, and the service
                // decides what comes back for an unknown id.
                return cloudClearService.GetClearingTaskByTaskId(ctx, taskid);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }


        /// <summary>
        /// 获取当前环境所有的服务清理项
        /// </summary>
        /// <param name="ctx"></param>
        public static List<ServiceItem> GetAllServiceItem(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Lists the clearing items of the current environment. The returned
                // List<ServiceItem> has the parameter type of ComputeServiceItemsClearResult and
                // ValidateItems, so it can be passed to them whole or filtered.
                return cloudClearService.GetAllServiceItem(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        #region 计算清理结果

        /// <summary>
        /// 计算当前环境所有清理项的结果信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<ServiceItemClearResult> ComputeAllItemClearResult(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Works on the environment's items in one service call, without the caller first
                // fetching the item list.
                return cloudClearService.ComputeAllItemClearResult(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 计算指定的服务清理项的清理后的结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceItems">服务清理项列表</param>
        public static List<ServiceItemClearResult> ComputeServiceItemsClearResult(Context ctx, List<ServiceItem> serviceItems)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // serviceItems is passed on as given, including an empty list or null. The helper
                // neither filters nor checks it, and it returns the service's result list
                // directly.
                return cloudClearService.ComputeServiceItemsClearResult(ctx, serviceItems);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }


        #endregion

        #region 检查服务清理项的结果

        /// <summary>
        /// 检查当前环境所有清理项的结果信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<ResultInfo> ValidateAllItems(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Validates in a single call; each ResultInfo in the list comes from the service
                // unchanged.
                return cloudClearService.ValidateAllItems(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 验证指定的服务清理项列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="serviceItems">服务清理项列表</param>
        public static List<ResultInfo> ValidateItems(Context ctx, List<ServiceItem> serviceItems)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Forwards items the same way as ComputeServiceItemsClearResult, but returns
                // validation ResultInfo entries instead of clear results.
                return cloudClearService.ValidateItems(ctx, serviceItems);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        #endregion

        #region 清理服务的任务

        /// <summary>
        /// 开启清理任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务Id</param>
        public static ResultInfo StartTask(Context ctx, int taskId)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Success or failure is reported through the returned ResultInfo. Service
                // exceptions still reach the caller after the proxy is closed.
                return cloudClearService.StartTask(ctx, taskId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }
        /// <summary>
        /// 更新清理任务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="taskId">任务Id</param>
        /// <param name="start">是否开启</param>
        public static ResultInfo UpdateTask(Context ctx, int taskId, bool start)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // The start flag is passed on as given, so one method serves both values of the
                // flag for the same task id.
                return cloudClearService.UpdateTask(ctx, taskId, start);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 根据任务id获取任务信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public static ClearServiceTaskInfo GetTaskInfoById(Context ctx, int taskId)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns ClearServiceTaskInfo, a different type from the CleaningServiceTask that
                // GetClearingTaskByTaskId returns, although both methods take an int task id.
                return cloudClearService.GetTaskInfoById(ctx, taskId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 开启清理任务空跑线程，请配合执行 SotpTestRunClearTask
        /// </summary>
        /// <param name="ctx">环境上下文</param>
        /// <param name="taskId">任务编码</param>
        /// <returns>返回线程Id，用来停止</returns> 
        public static ResultInfo<string> StartTestRunClearTask(Context ctx, int taskId)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Each helper call opens its own proxy, so the start call and the later stop call
                // do not share a connection. The string inside the returned ResultInfo is the only
                // link between them, and the caller must keep it for SotpTestRunClearTask.
                return cloudClearService.StartTestRunClearTask(ctx, taskId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 停止清理任务空跑线程
        /// </summary>
        /// <param name="ctx">环境上下文</param>
        /// <param name="taskThreaId">开启时返回的任务线程Id</param>
        public static void SotpTestRunClearTask(Context ctx, string taskThreaId)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns nothing, so the caller learns of a failure only if the service throws.
                cloudClearService.SotpTestRunClearTask(ctx, taskThreaId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }
        #endregion


        #region 是否已经订阅

        /// <summary>
        /// 当前账套的云清理工具服务是否已经订阅
        /// </summary>
        /// <param name="ctx">账套上下文</param>
        /// <returns></returns>
        public static ResultInfo IsSubscribed(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // The subscription outcome is inside the returned ResultInfo, which the helper
                // passes back without inspecting.
                return cloudClearService.IsSubscribed(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 数据库清理工具服务订阅
        /// </summary>
        /// <param name="ctx"></param>
        public static ResultInfo SubscribService(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // The helper does not call IsSubscribed first, so a call made when the service is
                // already subscribed still reaches the service.
                return cloudClearService.SubscribService(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 获取数据库清工具订阅消息
        /// </summary>
        /// <param name="ctx">当前会话上下文</param>
        public static ResultInfo<string> GetNeedSubscribedMessage(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns the message text wrapped in ResultInfo<string>, taken from the service
                // as is.
                return cloudClearService.GetNeedSubscribedMessage(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 获取数据库清理工具启动消息
        /// </summary>
        /// <param name="ctx">当前会话上下文</param>
        public static ResultInfo<string> GetRemindStartServiceMessage(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns the reminder as ResultInfo<string> without any handling here.
                return cloudClearService.GetRemindStartServiceMessage(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 完成订阅提升
        /// </summary>
        /// <param name="ctx"></param>
        public static void SetStartServiceMessageIsShow(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns nothing, unlike SetSubscribedMessageIsShow, which returns a ResultInfo,
                // so the caller gets no success result from this call.
                cloudClearService.SetStartServiceMessageIsShow(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 关闭订阅信息
        /// </summary>
        public static ResultInfo SetSubscribedMessageIsShow(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                return cloudClearService.SetSubscribedMessageIsShow(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 获取数据库清理工具任务执行消息
        /// </summary>
        public static ResultInfo<string> GetClearTaskMessage(Context ctx)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // Returns the task execution message; SetClearTaskMessageIsReady takes an optional
                // task id to close such a message.
                return cloudClearService.GetClearTaskMessage(ctx);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        /// <summary>
        /// 关闭当前任务消息
        /// </summary>
        /// <param name="ctx">当前会话上下文</param>
        /// <param name="taskId">需要关闭消息的任务ID</param>
        public static ResultInfo SetClearTaskMessageIsReady(Context ctx, string taskId = null)
        {
            ICloudClearService cloudClearService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudClearService>(ctx);
            try
            {
                // When taskId is omitted, null is passed on and the service decides what that
                // covers. The id is a string here, while the task methods above use int ids, so an
                // id such as 42 must be passed as "42".
                return cloudClearService.SetClearTaskMessageIsReady(ctx, taskId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudClearService);
            }
        }

        #endregion

        
    }
}
