/*
 * Wraps the workflow message service for message boxes: changing status, moving messages between
 * boxes, restoring from trash, resolving the bill behind a message, sending messages and reading
 * display settings. Every method gets the message service for the given context from
 * ServiceFactory, makes a single call with the same arguments, and closes the service in finally,
 * so a thrown exception still releases it. Nothing is cached or shared between calls, so the
 * methods need no particular order.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Msg;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 消息服务帮助类
    /// </summary>
    public static class MessageServiceHelper
    {
        /// <summary>
        /// 更新消息状态
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="messageIds">消息Id数组</param>
        /// <param name="boxType">消息盒子类型</param>
        /// <param name="status">消息状态</param>
        /// <returns></returns>
        public static int UpdateMessageStatus(Context ctx, string[] messageIds, BoxType boxType, int status)
        {
            // Getting the service sits outside the try, so if that step throws, CloseService is
            // never reached and nothing is closed.
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // The service's int result is returned untouched, and status is forwarded as a raw
                // int with no range check here.
                return svc.UpdateMessageStatus(ctx, messageIds, boxType, status);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 将剪切消息后，粘贴到别的消息盒子
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="messageIds">消息Id数组</param>
        /// <param name="fromBoxType">源头盒子</param>
        /// <param name="toBoxType">目标盒子</param>
        /// <returns></returns>
        public static void MoveMessageBetweenBox(Context ctx, IEnumerable<string> messageIds, BoxType fromBoxType, BoxType toBoxType)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // messageIds is handed over as the same IEnumerable without being enumerated here,
                // so any deferred query behind it runs inside the service call, not in this
                // helper.
                svc.MoveMessageBetweenBox(ctx, messageIds, fromBoxType, toBoxType);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 从回收站恢复消息
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="messageIds">消息Id数组</param>
        /// <returns></returns>
        public static void RestoreMessageFromTrash(Context ctx, IEnumerable<string> messageIds)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                svc.RestoreMessageFromTrash(ctx, messageIds);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 通过消息Id和盒子类型获取单据编码和单据标识
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="messageId">消息Id</param>
        /// <param name="boxType">盒子类型</param>
        /// <param name="formId">单据编码</param>
        /// <param name="keyValue">单据标识</param>
        /// <returns></returns>
        public static void GetFormIdAndKeyValue(Context ctx, string messageId, BoxType boxType, out string formId, out string keyValue)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // The out values are written by the service call. Because finally runs only after
                // that call returns, formId and keyValue are already set when the service is
                // closed. If the call throws, the caller never receives them.
                svc.GetFormIdAndKeyValue(ctx, messageId, boxType, out formId, out keyValue);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据消息数据动态对象发送消息
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="messageSend">对象消息动态对象</param>
        /// <returns></returns>
        public static void SendMessage(Context ctx, DynamicObject messageSend)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // This path takes the message as a DynamicObject, while
                // SendSimpleMessageByBasicPlatform below takes typed MessageSend objects instead.
                svc.SendMessage(ctx, messageSend);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取是否显示消息类型集合
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <returns></returns>
        public static IList<MessageSetting> GetIsTabShow(Context ctx)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // The settings list is passed through as the service returns it, with no caching,
                // so each call reaches the service again.
                return svc.GetIsTabShow(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取是否自动清除选择行
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <returns></returns>
        public static bool GetIsClearSelectedRow(Context ctx)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                return svc.GetIsClearSelectedRow(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 删除广播打开的消息
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <returns></returns>
        public static void DeleteMsgInBroadCastMsg(Context ctx, string pkValue)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // pkValue is forwarded as given, with no empty or null check before the delete.
                svc.DeleteMsgInBroadCastMsg(ctx, pkValue);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 手动刷一次工作流日志
        /// </summary>
        /// <param name="ctx"></param>
        public static void FlushWfLog(Context ctx)
        {
            var svc = ServiceFactory.GetMessageService(ctx);
            try
            {
                // Only the context is passed, so what gets flushed is decided by the service for
                // that context.
                svc.FlushWfLog(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>基础消息中已读的消息ID，并把对应工作流消息置为已读</summary>
        public static List<string> GetReadedMsgIdInBaseMsgAndUpdateWfMsg(Context ctx, List<string> messageIds)
        {
            IMessageService service = ServiceFactory.GetMessageService(ctx);
            try
            {
                // Both the read and the update named in the summary happen inside the one service
                // call, and this helper adds no transaction or retry around it.
                return service.GetReadedMsgIdInBaseMsgAndUpdateWfMsg(ctx, messageIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>当前用户该消息盒子的全部移动消息置为该状态</summary>
        public static void UpdateAllMobileMessageStatus(Context ctx, Kingdee.BOS.Workflow.Model.BoxType boxType, int status)
        {
            IMessageService service = ServiceFactory.GetMessageService(ctx);
            try
            {
                // No message ids are passed, so the set of messages affected is chosen by the
                // service from ctx and boxType alone.
                service.UpdateAllMobileMessageStatus(ctx, boxType, status);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>经基础平台发送消息</summary>
        public static void SendSimpleMessageByBasicPlatform(Context ctx, Kingdee.BOS.Core.Msg.BPMsgSourceNumber sourceNumber, List<Kingdee.BOS.Core.Msg.MessageSend> messages)
        {
            IMessageService service = ServiceFactory.GetMessageService(ctx);
            try
            {
                // sourceNumber and the messages list are forwarded together in one call, and the
                // list is not checked for null or emptiness here.
                service.SendSimpleMessageByBasicPlatform(ctx, sourceNumber, messages);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
