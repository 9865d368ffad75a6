/*
 * Wraps IMessageSetService operations for mass-message settings: trigger actions, the enable
 * check, the setting model, ad-message sending, deletion of related records, receiver lookups and
 * resend rules. Each static method gets a fresh service for the context, makes one call with the
 * arguments unchanged, and closes the service in a finally block, so the instance is released even
 * when the call throws. No state is kept between calls. The MessageSetModel returned by
 * GetMsgSetModel is the same type that SendAdMessage and SendAdMessageReturnResult take.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity;



namespace Kingdee.BOS.ServiceHelper.MessageSet
{
    /// <summary>
    /// 群发消息设置服务类助手类
    /// </summary>
    /// <seealso cref="Kingdee.BOS.ServiceHelper.MessageCenter" />
    public class MessageSetServiceHelper
    {
        /// <summary>
        /// 保存群发消息的触发的动作
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSetId">群发消息设置表的内码</param>
        /// <param name="operationList">群发消息对应的动作</param>
        public static void SaveMsgSetTriggerAction(Context ctx, string msgSetId, List<string> operationList)
        {
            // The operation list is passed as given; how it combines with actions already stored
            // for msgSetId is decided inside the service, not here.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                service.SaveMsgSetTriggerAction(ctx, msgSetId, operationList);
            }
            finally
            {
                // Runs on every path, including a failed save, so the service instance is always
                // released.
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取群发消息的触发的动作
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSetId">群发消息设置表的内码</param>
        public static List<string> GetMsgSetTriggerActiong(Context ctx, string msgSetId)
        {
            // Pairs with SaveMsgSetTriggerAction through the same msgSetId key; the list returned
            // comes straight from the service, with no copying or filtering here.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.GetMsgSetTriggerActiong(ctx, msgSetId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断群发消息设置表中是否启用了操作发送消息设置
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strObjectTypeId">类型标识</param>
        public static bool IsEnabledMsgSetSendMessage(Context ctx, string strObjectTypeId)
        {
            // Unlike the other methods here, this one is keyed by an object type identifier rather
            // than a setting id; the bool is the service's answer unchanged.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.IsEnabledMsgSetSendMessage(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取群发消息设置的信息（消息发送者，消息内码，消息内容等等）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgsetid">群发消息设置的内码</param>
        public static MessageSetModel GetMsgSetModel(Context ctx, string msgsetid)
        {
            // The model returned here is the input type for both ad-message send methods below, so
            // it can be handed to them directly.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.GetMsgSetModel(ctx, msgsetid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 发送动态的广告类群发消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">群发消息设置的信息</param>
        public static ResultInfo SendAdMessage(Context ctx, MessageSetModel model)
        {
            // Returns only a ResultInfo; SendAdMessageReturnResult calls a different service
            // member for the same model and returns a MessageSendResultInfo instead.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.SendAdMessage(ctx, model);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 删除群发消息相关信息（群发消息设置信息，群发消息条件设置信息，群发消息接收者信息，业务与群发消息设置的关联信息）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSetPkId">群发消息设置表的内码</param>
        /// <param name="conditionId">群发消息条件设置表的内码</param>
        /// <param name="receiverBasId">群发消息接收者表的内码</param>
        public static void DeleteMsgSetAbout(Context ctx, string msgSetPkId, string conditionId, string receiverBasId)
        {
            // All three ids go to the service in one call, so the deletion across the related
            // records is requested as a single operation rather than step by step from here.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                service.DeleteMsgSetAbout(ctx, msgSetPkId, conditionId, receiverBasId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 更新群发消息设置表的广告消息是否发送成功的标识
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgSetId">群发消息设置表的内码</param>
        /// <param name="isSendAdMsg">是否已经发送广告消息</param>
        public static void UpdateAdMsgIsSend(Context ctx, string msgSetId, string isSendAdMsg)
        {
            // The flag is a string, not a bool, so the caller must supply whatever value format
            // the service expects; nothing is converted here.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                service.UpdateAdMsgIsSend(ctx, msgSetId, isSendAdMsg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取用户ID集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">群发消息设置表的内码</param>
        /// <returns>返回基础资料ID集合对应的用户ID集合</returns>
        public static List<long> GetReceiverUserIdById(Context ctx, string Id)
        {
            // The user id list is produced by the service and returned without filtering or
            // de-duplication in this helper.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.GetReceiverUserIdById(ctx, Id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断是否选择了消息接收者
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">群发消息设置表的内码</param>
        public static bool CheckIsSelectReceiver(Context ctx, string Id)
        {
            // Takes the same setting id as GetReceiverUserIdById but returns only a yes or no
            // answer rather than the ids themselves.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.CheckIsSelectReceiver(ctx, Id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 群发消息接收者类型转换
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sendMsgInfo">发送消息抽象类</param>
        public static void SetMessageReceiver(Context ctx, AbstractMessageSendInfo sendMsgInfo)
        {
            // No value comes back, and the helper itself never touches sendMsgInfo; any conversion
            // of the receivers happens on the service side.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                service.SetMessageReceiver(ctx, sendMsgInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存消息重发规则设置
        /// </summary>
        public static ResultInfo SaveMessageResendSetting(Context ctx, MsgResendSetModel msgResendSetModel)
        {
            // Saves the whole MsgResendSetModel in one call; GetMessageResendSetting returns the
            // same model type when given a msgSetId.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.SaveMessageResendSetting(ctx, msgResendSetModel);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取消息重发规则设置
        /// </summary>
        public static MsgResendSetModel GetMessageResendSetting(Context ctx, string msgSetId)
        {
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.GetMessageResendSetting(ctx, msgSetId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更改是否启用消息重发
        /// </summary>
        public static ResultInfo UpdateMsgResendSetIsEnable(Context ctx, string msgSetId, string isEnable)
        {
            // isEnable is a string flag passed through unchanged, and the returned ResultInfo
            // reports the service's outcome.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.UpdateMsgResendSetIsEnable(ctx, msgSetId, isEnable);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 发送动态的广告类群发消息（返回发送消息返回结果）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="model">群发消息设置的信息</param>
        public static MessageSendResultInfo SendAdMessageReturnResult(Context ctx, MessageSetModel model)
        {
            // Calls the service member that reports a MessageSendResultInfo; otherwise it behaves
            // the same way as SendAdMessage.
            IMessageSetService service = ServiceFactory.GetService<IMessageSetService>(ctx);
            try
            {
                return service.SendAdMessageReturnResult(ctx, model);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
