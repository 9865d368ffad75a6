/*
 * Checks whether message push rules are enabled for a business object, runs rule matching against
 * data packages, and clears rule caches, all through the message rule service. The overloads
 * differ in taking one operation code or a list, and one primary key or an array. Each overload
 * resolves the service and forwards its arguments unchanged, including the operationEvent default
 * of OperationEvent.End. It then closes the service in a finally block. Nothing is cached on this
 * side: ClearCache and ClearAllCache only forward to the service.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts.MessageCenter;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MessageCenter
{
    public class MessageRuleServcieHelper
    {
        #region IsEnabledRule 根据实体业务对象ID判断实体业务对象是否启动了消息推送规则
        /// <summary>
        /// 根据实体业务对象ID判断实体业务对象是否启动了消息推送规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        /// <returns></returns>
        public static bool IsEnabledRule(Context ctx, string strObjectTypeId)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                // This is the object-level check. It sends no operation code or event, unlike the
                // overloads below.
                return service.IsEnabledRule(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This checks a list of operation codes in one service call, sending OperationEvent.End
        /// when operationEvent is omitted. The service returns a single bool for the whole list.
        /// </summary>
        public static bool IsEnabledRule(Context ctx, string strObjectTypeId, List<string> operationCodes, OperationEvent operationEvent = OperationEvent.End)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                return service.IsEnabledRule(ctx, strObjectTypeId, operationCodes, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This is the single-code variant of the overload above, with the same OperationEvent.End
        /// default.
        /// </summary>
        public static bool IsEnabledRule(Context ctx, string strObjectTypeId, string operationCode, OperationEvent operationEvent = OperationEvent.End)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                return service.IsEnabledRule(ctx, strObjectTypeId, operationCode, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region ExecuteMatch 执行实体业务对象ID规则匹配
        /// <summary>
        /// 执行实体业务对象ID规则匹配
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId">业务对象表单ID</param>
        /// <param name="pkId">实体数据包ID</param>
        /// <param name="operationCode">操作code</param>
        /// <param name="operationEvent">操作功能</param>	
        /// <returns></returns>
        public static MessageMatchResult ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, string operationCode, OperationEvent operationEvent = OperationEvent.End)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                // One primary key and one operation code give one MessageMatchResult.
                return service.ExecuteRuleMatch(ctx, strObjectTypeId, pkId, operationCode, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// One primary key with several operation codes gives a list of results. How those results
        /// line up with the codes is decided by the service.
        /// </summary>
        public static List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, string pkId, List<string> operationCodes, OperationEvent operationEvent = OperationEvent.End)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                return service.ExecuteRuleMatch(ctx, strObjectTypeId, pkId, operationCodes, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Several primary keys with one operation code also return a list. The keys go as a String
        /// array in one call, so the service is acquired once for the whole batch.
        /// </summary>
        public static List<MessageMatchResult> ExecuteRuleMatch(Context ctx, string strObjectTypeId, String[] pkIds, string operationCode, OperationEvent operationEvent = OperationEvent.End)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                return service.ExecuteRuleMatch(ctx, strObjectTypeId, pkIds, operationCode, operationEvent);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region ClearCache 清除实体业务对象ID对应的缓存数据
        /// <summary>
        /// 清除实体业务对象ID对应的缓存数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        public static void ClearCache(Context ctx, string strObjectTypeId)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                // This clears cached data for one object type id. ClearAllCache below takes no id
                // at all.
                service.ClearCache(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region ClearAllCache 清除消息推送规则的所有缓存
        /// <summary>
        /// This takes no object id and forwards only the context to the service's ClearAllCache.
        /// </summary>
        public static void ClearAllCache(Context ctx)
        {
            IMessageRuleServcie service = ServiceFactory.GetService<IMessageRuleServcie>(ctx);
            try
            {
                service.ClearAllCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
