/*
 * Forwards real-time warning requests to the IRealTimeWarnService obtained from ServiceFactory. It
 * can check whether warnings are enabled for a model, run warning analysis for one record, several
 * operation codes or a batch, add data to warning after an operation, and clear cached warning
 * data for one model or for all. Every method follows one pattern: it gets the service with the
 * caller's context, passes that context and its arguments through unchanged, and closes the
 * service in a finally block. The class keeps no state, so its methods need no particular call
 * order.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;

using Kingdee.BOS.Contracts.RealTimeWarn;
using Kingdee.BOS.Core.RealTimeWarn;

namespace Kingdee.BOS.ServiceHelper.RealTimeWarn
{
    /// <summary>
    /// 实时预警服务帮助类
    /// </summary>
    public class RealTimeWarnServiceHelper
    {
        /// <summary>
        /// 判断是否启用实时预警
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public static bool IsEnabledWarn(Context ctx, string strObjectTypeId)
        {
            // The service is requested anew on each call and not held in a field, so every helper
            // call pairs its own get with its own close.
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                return service.IsEnabledWarn(ctx, strObjectTypeId);
            }
            finally
            {
                // Runs after the return value has been computed and also when the service call
                // throws, so the service is closed on both paths while any exception still reaches
                // the caller.
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断是否启用实时预警
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="operationCodes"></param>
        /// <param name="operationEvent"></param> 
        /// <returns></returns>
        public static bool IsEnabledWarn(Context ctx, string strObjectTypeId, List<string> operationCodes, WarnOperationEvent operationEvent = WarnOperationEvent.After)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // A call that omits operationEvent passes WarnOperationEvent.After. The list of
                // codes goes through as is, so null or empty lists are left to the service to
                // handle.
                return service.IsEnabledWarn(ctx, strObjectTypeId, operationCodes, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断是否启用实时预警
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="operationCode"></param>
        /// <param name="operationEvent"></param> 
        /// <returns></returns>
        public static bool IsEnabledWarn(Context ctx, string strObjectTypeId, string operationCode, WarnOperationEvent operationEvent = WarnOperationEvent.After)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // Single-code form of the same check; IsEnabledWarn(ctx, id, code) behaves exactly
                // like passing WarnOperationEvent.After explicitly.
                return service.IsEnabledWarn(ctx, strObjectTypeId, operationCode, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 执行预警分析
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">模型ID</param>
        /// <param name="data">数据</param>
        /// <param name="operationCode">操作码</param>
        /// <param name="operationEvent">事件</param>
        /// <returns>执行信息</returns>
        public static WarnResult ExecuteWarn(Context ctx, string strObjectTypeId, DynamicObject data, string operationCode, WarnOperationEvent operationEvent = WarnOperationEvent.After)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // Returns one WarnResult for one record and one operation code, exactly as the
                // service produced it; this helper neither inspects nor wraps the result.
                return service.ExecuteWarn(ctx, strObjectTypeId, data, operationCode, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 执行预警分析
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">模型ID</param>
        /// <param name="data">数据</param>
        /// <param name="operationCodes">操作码，可传入多个</param>
        /// <param name="operationEvent">动作事件</param>
        /// <returns></returns>
        public static List<WarnResult> ExecuteWarn(Context ctx, string strObjectTypeId, DynamicObject data, List<string> operationCodes, WarnOperationEvent operationEvent = WarnOperationEvent.After)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // With several operation codes the service returns a list of results rather than
                // one, so all outcomes come back from a single service call.
                return service.ExecuteWarn(ctx, strObjectTypeId, data, operationCodes, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量执行预警分析
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">模型ID</param>
        /// <param name="operationCodes">操作码，可传入多个</param>
        /// <param name="operationEvent">动作事件</param>
        /// <param name="datas">数据</param>
        /// <param name="pkIds">单据主键</param>
        /// <returns></returns>
        public static List<WarnResult> ExecuteWarnBatch(Context ctx, string strObjectTypeId, DynamicObject[] datas, List<string> operationCodes, string[] pkIds, WarnOperationEvent operationEvent = WarnOperationEvent.After)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // The datas and pkIds arrays and the code list are passed unchanged. This helper
                // neither compares their lengths nor checks for null, so any pairing between
                // records and keys is decided by the service.
                return service.ExecuteWarnBatch(ctx, strObjectTypeId, datas, operationCodes, pkIds, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 操作加入预警（仅在操作接口【新增、修改、保存、保存并提交】方法完成后调用）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">模型ID</param>
        /// <param name="data">数据</param>
        /// <param name="operationCode">操作码</param>
        public static void AddToWarn(Context ctx, string strObjectTypeId, DynamicObject data, string operationCode)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // Nothing is returned, so a failure can only surface as an exception from the
                // service, which propagates after the finally block has closed it.
                service.AddToWarn(ctx, strObjectTypeId, data, operationCode);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除预警缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">模型ID</param>
        public static void ClearCache(Context ctx, string strObjectTypeId)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // Clears cached warning data for the one model given; ClearAllCache below takes no
                // model id and drops the cache for every model.
                service.ClearCache(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 清除所有执行计划缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void ClearAllCache(Context ctx)
        {
            IRealTimeWarnService service = ServiceFactory.GetService<IRealTimeWarnService>(ctx);
            try
            {
                // Only the context is passed, so what gets cleared is decided entirely by the
                // service.
                service.ClearAllCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

    }
}
