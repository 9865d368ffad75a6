/*
 * Serves the message center: it sends messages, reads a user's message items, marks items read,
 * deletes them and updates status for cross-process messages. A synchronous send resolves
 * receivers, then hands the message to a handler picked by MessageSendHandlerFactory. The
 * asynchronous sends only queue a SendMessageMQMessageItem through the MQ sender factory. Each
 * method builds its own MessageItemReader, MessageItemWriter or MessageItemHistoryWriter from the
 * given Context, so the class keeps no state between calls. Counting a user's items first runs
 * UpdateRelateMessageViewStatus, so workflow-related items have their view status updated before
 * the count is taken.
 */
using Kingdee.BOS.App.Core.Messages;
using Kingdee.BOS.App.MessageCenter.Controller;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.App.MessageCenter.MessagePlugin;
using Kingdee.BOS.App.MessageCenter.MessageShow;
using Kingdee.BOS.App.MessageCenter.MQ;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息服务实现类
    /// </summary>
    public class MessageService : IMessageService
    {
        #region 发送消息
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sendMessageInfo">消息发送实体</param>
        /// <returns></returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageSendService.SendMessage")]
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            // This result is returned with only a message when there are no receivers, or when the
            // send call throws; otherwise the sender's own result replaces it.
            var result = new SendMessageResult();
            // The message is rejected only when both receiver sources are missing: no explicit
            // receiver ids and a blank receiver template id. Either one on its own is enough to
            // proceed.
            if (ListUtils.IsEmpty(sendMessageInfo.ReceiverIds) &&
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendMessageInfo.ReceiverTemplateId))
            {
                result.Message = ResManager.LoadKDString("接收人为空或已被禁用，无法发送消息", "002002000020490");
                return result;
            }
            // A receiver template takes precedence: its resolved ids overwrite any ReceiverIds the
            // caller set, and this change is made on the caller's sendMessageInfo object.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendMessageInfo.ReceiverTemplateId))
            {
                sendMessageInfo.ReceiverIds = SendMessageHandleHelper.GetRecevierIds(ctx, sendMessageInfo);
            }

            MessageMQProvider.Instance.GetMessageSenderFactory();
            try
            {
                //使用CRM推荐设计模式-创建型：工厂模式，克服工厂与实现之间的依赖，工厂根据实现类型创建想要的实体，调用者只需要调用工厂的方法。
                MessageSendHandlerFactory factory = MessageSendHandlerFactory.GetMessageSendHandlerFactory();
                //根据传入类型创建换缓存获取类型IMessageSendHandler
                IMessageSendHandler sender = factory.Create(ctx, sendMessageInfo);
                // The handler's result becomes the return value. Any exception from creating or
                // calling the handler is caught below instead of reaching the caller.
                result = sender.SendMessage(ctx, sendMessageInfo);
            }
            catch (Exception ex)
            {
                // After an error the caller gets the original empty result with the exception text
                // in Message, while Successful keeps its default value.
                LogHelper.Error(ex, "the message send hanlder send message call is error.");
                result.Message = string.Format("Send Message Error:{0}", ex.Message);
            }
            return result;
        }


        /// <summary>
        /// 异步单人推送
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="sendMessageInfo">消息发送实体</param>
        /// <returns></returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageSendService.AsyncSendMessage")]
        public ResultInfo AsyncSendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            ResultInfo result = new ResultInfo();
            // The empty-receiver check matches SendMessage, but the receiver template is not
            // resolved here; sendMessageInfo is queued as it is.
            if (ListUtils.IsEmpty(sendMessageInfo.ReceiverIds) && ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendMessageInfo.ReceiverTemplateId))
            {
                result.Message = "接收用户为空";
                return result;
            }
            // The message is only queued for later processing. The Context travels with the queued
            // item so that the consumer works against the same context.
            IMessageSenderFactory factory = MessageMQProvider.Instance.GetMessageSenderFactory();
            MQ.IMessageSender sender = factory.Create(ctx);
            sender.Send(new SendMessageMQMessageItem()
            {
                Context = ctx,
                ItemType = (int)MQDataType.SendMessageInfo,
                SendMessageInfo = sendMessageInfo
            });
            // Successful here means the item was handed to the queue sender, not that any receiver
            // got the message.
            result.Successful = true;
            return result;
        }
         
        #endregion

        #region 消息获取
        /// <summary>
        /// 根据用户标识获取其相关消息项,消息中心获取消息项使用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户标识</param>
        /// <param name="messageQueryInfo">消息查询实体</param>
        /// <returns>返回消息项集合</returns>
        public List<MessageItem> GetUserMessageItems(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            //深拷贝查询信息
            MessageQueryInfo newMessageQueryInfo = ObjectUtils.DeepClone(messageQueryInfo);

            // The defaults are tested on the caller's query but written to the deep clone. The
            // caller's MessageQueryInfo therefore stays unchanged across calls.
            if (ListUtils.IsEmpty(messageQueryInfo.Channels))
            {
                newMessageQueryInfo.Channels = MessageQueryUtils.GetMessageCenterValidChannels();
            }

            if (StringUtils.IsEmpty(messageQueryInfo.ViewStatus))
            {
                // An empty ViewStatus defaults to unread, so a bare query returns only unread
                // items. The count method below sets no such default.
                newMessageQueryInfo.ViewStatus = ((int)MessageViewStatus.UnRead).ToString();
            }
            var reader = new MessageItemReader(ctx);
            return reader.GetUserMessagItems(userId, newMessageQueryInfo);
        }

        /// <summary>
        /// 获取个人消息队列中消息总条数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="messageQueryInfo"></param>
        /// <returns></returns>
        public int GetUserMessagItemsCount(Context ctx, long userId, MessageQueryInfo messageQueryInfo)
        {
            //深拷贝查询信息
            MessageQueryInfo newMessageQueryInfo = ObjectUtils.DeepClone(messageQueryInfo);
            //消息中心数据项集数消息项过滤
            if (ListUtils.IsEmpty(messageQueryInfo.Channels))
            {
                newMessageQueryInfo.Channels = MessageQueryUtils.GetMessageCenterValidChannels();
            }
            // The related workflow messages have their view status updated before counting, so the
            // count reflects them. The returned ResultInfo, which is null when the feature is
            // switched off, is ignored here.
            UpdateRelateMessageViewStatus(ctx, userId);
            var reader = new MessageItemReader(ctx);
            return reader.GetUserMessagItemsCount(userId, newMessageQueryInfo);
        }

        /// <summary>
        /// 获取消息项 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public List<MessageItem> GetMessageItems(Context ctx, long[] msgIds)
        {

            MessageItemReader reader = new MessageItemReader(ctx);
            return reader.GetMessagItems(msgIds);
        }
        /// <summary>
        /// 获取消息项关键信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgIds"></param>
        /// <returns></returns>
        public List<MessageItemInfo> GetMessagItemInfos(Context ctx, long[] msgIds)
        {
            MessageItemReader reader = new MessageItemReader(ctx);
            return reader.GetMessagItemInfos(msgIds);
        }
        /// <summary>
        /// 获取消息详细实体根据消息ID
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息ID集合</param>
        /// <returns>返回消息详细集合</returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageCenterService.GetMessageItemEntityInfos")]
        public List<MessageItemEntityInfo> GetMessageItemEntityInfos(Context ctx, long[] msgIds)
        {
            MessageItemReader reader = new MessageItemReader(ctx);
            return reader.GetMessageItemEntityInfos(msgIds);
        }
        #endregion

        #region 设置消息项
        /// <summary>
        /// 设置消息项已读
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgId">消息标识</param>
        /// <returns>设置是否成功</returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageCenterService.SetMessageItemReaded")]
        public ResultInfo SetMessageItemReaded(Context ctx, long msgId)
        {
            var writer = new MessageItemWriter(ctx);
            return writer.SetMessageItemReaded(msgId);
        }

        /// <summary>
        /// 设置消息项已读
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息数组</param>
        /// <returns>设置是否成功</returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageCenterService.SetMessageItemsReaded")]
        public ResultInfo SetMessageItemsReaded(Context ctx, long[] msgIds)
        {
            var writer = new MessageItemWriter(ctx);
            // A one-element array goes to the single-item writer call; an empty array goes to the
            // batch call. A null array throws on Length.
            if (msgIds.Length == 1)
            {
                return writer.SetMessageItemReaded(msgIds.First());
            }
            return writer.SetMessageItemsReaded(msgIds);
        }
        #endregion

        #region 删除消息项
        /// <summary>
        /// 删除消息项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="msgIds">消息标识集合</param>
        /// <returns>返回删除是否成功</returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageCenterService.DeleteMessageItems")]
        public ResultInfo DeleteMessageItems(Context ctx, long[] msgIds)
        {
            var writer = new MessageItemWriter(ctx);
            // This uses the same single-versus-batch split as marking items read, here for
            // deletion through MessageItemWriter.
            if (msgIds.Length == 1)
            {
                return writer.DeleteMessageItem(msgIds.First());
            }
            return writer.DeleteMessageItems(msgIds);
        }
        #endregion

        #region 历史数据删除
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageCenterService.DeleteHistoryMessageItems")]
        public ResultInfo DeleteHistoryMessageItems(Context ctx, long[] msgIds)
        {
            // Works like DeleteMessageItems but goes through MessageItemHistoryWriter, so it acts
            // on the history store.
            var writer = new MessageItemHistoryWriter(ctx);
            if (msgIds.Length == 1)
            {
                return writer.DeleteMessageItem(msgIds.First());
            }
            return writer.DeleteMessageItems(msgIds);
        }
        #endregion

        #region 公共文本消息发送
        /// <summary>
        /// 异步即时通讯通知公共文本内容发送
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="normalTextMessageInfo">公共文本消息发送实体</param>
        /// <returns></returns>
        [Obsolete("replace with Kingdee.BOS.App.MessageCenter.MessageSendService.AsyncSendSimpleTextMessage")]
        public ResultInfo AsyncSendNormalTextMessage(Context ctx, NormalTextSendMessageInfo normalTextMessageInfo)
        {
            // The channel is forced to 1 on the caller's object before the receiver check, so even
            // a rejected message leaves it changed.
            normalTextMessageInfo.Channels = new int[] { 1 };
            normalTextMessageInfo.MessageChannel = 1;//即时通讯通知文本
            var result = new ResultInfo();
            // Only ReceiverIds is checked here; unlike SendMessage, a receiver template is not
            // accepted as an alternative.
            if (ListUtils.IsEmpty(normalTextMessageInfo.ReceiverIds))
            {
                result.Message = ResManager.LoadKDString("接收用户为空", "00226034030039704");
                return result;
            }
            //使用MQ发送消息处理请求
            IMessageSenderFactory factory = MessageMQProvider.Instance.GetMessageSenderFactory();
            MQ.IMessageSender sender = factory.Create(ctx);
            sender.Send(new SendMessageMQMessageItem()
            {
                Context = ctx,
                ItemType = (int)MQDataType.SendMessageInfo,
                SendMessageInfo = normalTextMessageInfo
            });
            result.Successful = true;
            return result;
        }
        #endregion

        #region 基础平台消息API
        /// <summary>
        /// 调用“消息发送”API
        /// </summary>
        /// <param name="ctx">上下文</param>
        public void SendSimpleMessageByBasicPlatform(Context ctx, BPMsgSourceNumber sourceNumber, List<MessageSend> msgSends)
        {
            // Passes straight through to BOSBasicPlatformMessageService, with nothing checked and
            // no result returned.
            BOSBasicPlatformMessageService.SendSimpleMessage(ctx, sourceNumber, msgSends);
        }
        #endregion  

        #region 更新相关消息项状态
        /// <summary>
        /// 更新相关信息状态
        /// </summary>
        /// <returns></returns>
        public ResultInfo UpdateRelateMessageViewStatus(Context ctx, long userId)
        {
            ResultInfo resultInfo = new ResultInfo();
            try
            {
                // The app setting "UpdateRelateMsgViewStatus" set to "off" disables the update. In
                // that case the method returns null rather than a ResultInfo, and callers must
                // allow for it.
                if (KDConfiguration.Current.GetAppSettingItemValue("UpdateRelateMsgViewStatus") == "off")
                {
                    return null;
                }
                // The writer uses the fixed source-to-table mapping built below, scoped to the
                // given user.
                RelateMessageInfoCollection relateMessageInfoCollection = CreateRelateMsgInfoCol();
                var writer = new MessageItemWriter(ctx);
                resultInfo = writer.UpdateRelateMessageViewStatus(relateMessageInfoCollection, userId);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the ResultInfo created at the top is
                // returned in that case.
                LogHelper.Error(ex, string.Format("UpdateRelateMessageViewStatus:{0}", ex.Message));
            }
            return resultInfo;
        }

        /// <summary>
        /// 构建消息实体集合
        /// </summary>
        /// <returns></returns>
        public RelateMessageInfoCollection CreateRelateMsgInfoCol()
        {
            // The collection has two fixed entries, each linking a message source id to a workflow
            // table (T_WF_ASSIGN or T_WF_MESSAGE), its key field, and the status field FSTATUS
            // compared with "1".
            return new RelateMessageInfoCollection()
            {
                 new RelateMessageInfo
                    {
                        MsgSourceID="62985cbcfb8f64",
                        RelateMsgTableName="T_WF_ASSIGN",
                        RelateField="FASSIGNID",
                        StatusField="FSTATUS",
                        Status="1"
                    },
                 new RelateMessageInfo
                    {
                        MsgSourceID="62985c47fb8f62",
                        RelateMsgTableName="T_WF_MESSAGE",
                        RelateField="FMESSAGEID",
                        StatusField="FSTATUS",
                        Status="1"
                    }
            };
        }

        #endregion
        /// <summary>
        /// 获取跨流程消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="crstatus"></param>
        /// <returns></returns>
        public List<MessageItem> GetCrossProcessMessageItems(Context ctx, CrossProcessMessageStatus crstatus)
        {
            //获取列表消息查询列表
            List<MessageItem> items = new List<MessageItem>();
            MessageItemReader reader = new MessageItemReader(ctx);
            string messionStatus = ((int)crstatus).ToString();

            // The user id comes from ctx, not from a parameter, so the list is always for the
            // context's current user, filtered by the numeric value of crstatus.
            long[] msgids = reader.GetCrossProcessMessageIds((int)ctx.UserId, messionStatus);
            IMessageCenterService mci = ServiceFactory.GetService<IMessageCenterService>(ctx);
            // Full entity details are fetched through the IMessageCenterService resolved for this
            // context, not through the local reader.
            List<MessageItemEntityInfo> msgInfos = mci.GetMessageItemEntityInfos(ctx, msgids.ToArray());
            //单据类型模板查询使用
            if (!ListUtils.IsEmpty(msgInfos))
            {
                UserMessageReceiveControllerFactory factory = new UserMessageReceiveControllerFactory();
                IUserMessageReceiveController controller = factory.Create(ctx);
                //消息内容读取
                MessageItemShowPluginHanlder handler = new MessageItemShowPluginHanlder(ctx);
                Dictionary<long, MessageTemplateInfo> dict = new Dictionary<long, MessageTemplateInfo>();
                // Template info is looked up once for the whole batch, keyed by message content
                // id, so the loop below avoids one query per message.
                dict = reader.GetMessageTemplateInfoByContentId(msgInfos);

                foreach (var msgInfo in msgInfos)
                {

                    // When no template matches, tempinfo stays null and is still passed to the
                    // red-dot builder.
                    dict.TryGetValue(msgInfo.MsgConentId, out var tempinfo);
                    MessageItem msgitem = new MessageItem()
                    {
                        Id = msgInfo.Id.ToString(),
                        Level = msgInfo.Level,
                        MessageType = msgInfo.MessageType,
                        ReceiverId = msgInfo.ReceiverId,
                        Title = msgInfo.Title,

                        SourceName = msgInfo.SourceName,
                        SourceId = msgInfo.SourceId,
                        SourceNumber = msgInfo.SourceNumber,
                    };
                    // The remind element is set only when the handler builds one; otherwise
                    // RemindElement keeps its default.
                    MessageItemRemindElement redDotElement = handler.BuildMessageItemRedDotElement(msgInfo, tempinfo);
                    if (redDotElement != null)
                    {
                        msgitem.RemindElement = redDotElement;
                    }
                    // Items the receive controller does not allow to notify are dropped, so the
                    // result can be shorter than msgInfos.
                    bool bCanNotify = controller.IsCanNotify(msgInfo);

                    if (bCanNotify)
                    {
                        items.Add(msgitem);
                    }
                }
            }
            return items;
        }

        public ResultInfo UpdateCrossProMessage(Context ctx, long[] msgIds, CrossProcessMessageStatus crstatus)
        {
            MessageItemWriter writer = new MessageItemWriter(ctx);
            string messsion = ((int)crstatus).ToString();
            // The status is passed to the writer as its integer value in string form, the same
            // encoding used when reading cross-process ids.
            ResultInfo info = writer.UpdateCrossProcessMessage(msgIds, messsion);
            return info;
        }
    }
}
