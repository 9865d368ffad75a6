/*
 * Exposes the unified-process operations as static calls: to-do and copy messages, process status
 * changes, callback registration, drafts and purchase checks. Each method obtains an
 * IYZJUnifiedProcessService from ServiceFactory for the given Context, forwards the context and
 * request data unchanged, and returns the service's UnifiedProcessResult<T>. No state is kept
 * between calls. Every method gets its own service instance and releases it with
 * ServiceFactory.CloseService in a finally block, whether the call returns or throws. Callers
 * choose T, which must be a reference type with a public parameterless constructor.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.VelvaliaAccess;
using Kingdee.BOS.Msg.UnifiedProcessModel;


namespace Kingdee.BOS.ServiceHelper.VelvaLia
{
    public static class QUAVOVANUnifiedProcessServiceHelper
    {

        /// <summary>
        /// 根据实体模型传入初始化数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="initData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> InitModelData<T>(Context ctx, InitData initData) where T : class, new()
        {
            // The service is requested per call with the caller's Context; this class keeps no
            // instance between calls.
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The service's result is returned as is; an exception from the service reaches
                // the caller after the finally block has run.
                return service.InitModelData<T>(ctx, initData);
            }
            finally
            {
                // Runs whether the call returns or throws, so each GetService here is paired with
                // exactly one CloseService; keep that pairing if the call is changed.
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送待办/已办消息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="toDoData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> SendToDoMsg<T>(Context ctx, ToDoData toDoData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                return service.SendToDoMsg<T>(ctx, toDoData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送抄送给个人
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="copyData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> CopyMsg<T>(Context ctx, CopyData copyData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The same Context goes to both GetService and the call itself, so the service
                // runs under the caller's context.
                return service.CopyMsg<T>(ctx, copyData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除待办|已办
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="delToDoData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> DelTodoMsg<T>(Context ctx, ChangeToDoDataStatusData delToDoData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // DelTodoMsg and ChangeTodoStatusToHandled take the same ChangeToDoDataStatusData
                // type, so the operation depends only on which helper is called.
                return service.DelTodoMsg<T>(ctx, delToDoData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 待办改已办
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="changeToDoToHandledData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> ChangeTodoStatusToHandled<T>(Context ctx, ChangeToDoDataStatusData changeToDoToHandledData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // Same pattern as the helpers above: the request object is forwarded untouched and
                // the service is closed in the finally.
                return service.ChangeTodoStatusToHandled<T>(ctx, changeToDoToHandledData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 抄送改已阅
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="copyData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> ChangeCopyDataToReaded<T>(Context ctx, ChangeCopyDataStatusData copyData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The ChangeCopyDataStatusData request is handed straight to the service; no
                // fields are read or adjusted in this helper.
                return service.ChangeCopyDataToReaded<T>(ctx, copyData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新流程状态为已删除
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> ChangeProssToDeleted<T>(Context ctx, ChangeProcessDataStatusData processData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // ChangeProssToDeleted, ChangeProssToCompleted and ChangeProcessToReset all take a
                // ChangeProcessDataStatusData; each helper name matches the service method it
                // forwards to.
                return service.ChangeProssToDeleted<T>(ctx, processData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新流程审批通过
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> ChangeProssToCompleted<T>(Context ctx, ChangeProcessDataStatusData processData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // Only the service method differs from ChangeProssToDeleted; the same request type
                // and close-in-finally pattern apply.
                return service.ChangeProssToCompleted<T>(ctx, processData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 恢复业务的审批进度
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="processData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> ChangeProcessToReset<T>(Context ctx, ChangeProcessDataStatusData processData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // Forwards to ChangeProcessToReset with the request unchanged; the result type is
                // chosen by the caller's T.
                return service.ChangeProcessToReset<T>(ctx, processData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 注册回调
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="registData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> RegistCallBack<T>(Context ctx, RegisterCallBackData registData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The RegisterCallBackData is forwarded as given; any result the service reports
                // comes back through the UnifiedProcessResult<T>.
                return service.RegistCallBack<T>(ctx, registData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }



        /// <summary>
        /// 保存草稿
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="draftData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> SaveDraft<T>(Context ctx, DraftSaveData draftData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The DraftSaveData is forwarded unchanged, and the service instance is released
                // even if saving throws.
                return service.SaveDraft<T>(ctx, draftData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 通过ActivityId处理待办
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="dealToDoByActivityIdData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> DealToDoByActivityId<T>(Context ctx, DealToDoByActivityIdData dealToDoByActivityIdData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // The request object carries whatever identifies the to-do; this helper reads none
                // of its fields.
                return service.DealToDoByActivityId<T>(ctx, dealToDoByActivityIdData);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 购买检测 传入模块信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ctx"></param>
        /// <param name="baseData"></param>
        /// <returns></returns>
        public static UnifiedProcessResult<T> CheckPurchase<T>(Context ctx, UnifiedProcessBaseData baseData) where T : class, new()
        {
            var service = ServiceFactory.GetService<IYZJUnifiedProcessService>(ctx);
            try
            {
                // UnifiedProcessBaseData is the request type here, not a derived data class; it is
                // passed on without inspection.
                return service.CheckPurchase<T>(ctx, baseData);
            }
            finally
            {
                // Last release point in the class; each helper closes its own instance, so none is
                // shared across methods.
                ServiceFactory.CloseService(service);
            }
        }

    }
}
