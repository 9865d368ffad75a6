/*
 * Sends a message about one stored business record. SendMessage checks the request, picks the
 * template and loads the form metadata and the record's data. It then merges receivers, builds
 * per-channel message items, dispatches them and saves the message view. It finishes with a
 * send-once record for some message types. The public helpers load metadata, data and templates,
 * and SendMessage calls the last three. SenderId on the incoming request is filled in when unset,
 * and MergeReceiver runs on the request itself.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    /// <summary>
    /// 业务对象消息发送
    /// </summary>
    public class ObjectMessageSender: IMessageSender
    {     /// <summary>
          /// 发送消息
          /// </summary>
          /// <param name="ctx">上下文</param>
          /// <param name="messageSendInfo">消息对象</param>
          /// <returns>消息发送结果</returns>
        public MessageSendResultInfo SendMessage(Context ctx, AbstractMessageSendInfo messageSendInfo)
        {
            // The result starts empty; every early return hands it back with IsSuccessed never set
            // here, and sometimes with no Message either.
            var messageResult = new MessageSendResultInfo();
            var objectMessageSendInfo = messageSendInfo as ObjectMessageSendInfo;
            // A request of another send-info type fails the `as` cast and lands here. So does a
            // request without a record key or business object type id, because both are needed to
            // load the record.
            if (objectMessageSendInfo == null
                || StringUtils.IsEmpty(objectMessageSendInfo.PkId) /* 业务对象主键 */
                || StringUtils.IsEmpty(objectMessageSendInfo.ObjectTypeId) /* 业务对象 */)
            {
                messageResult.Message = "the ObjectSendMessageInfo entity  or ObjectSendMessageInfo pkid or objectypeid  is null.";
                LogHelper.Debug("the ObjectSendMessageInfo entity  or ObjectSendMessageInfo pkid or objectypeid  is null.");
                return messageResult;
            }
            // Any sender id below 1, for example 0 on a request that never set it, is replaced by
            // the current user's id.
            if (messageSendInfo.SenderId < 1)
            {
                messageSendInfo.SenderId = ctx.UserId;
            }
            var messageTemplateInfo = objectMessageSendInfo.MessageTemplateInfo;
            // An explicit template id wins over any template object already on the request, which
            // is only used when the id is empty.
            if (!StringUtils.IsEmpty(objectMessageSendInfo.MessageTemplateId))
            {
                messageTemplateInfo = GetMessageTemplateInfo(ctx, objectMessageSendInfo.MessageTemplateId);
            }
            if (messageTemplateInfo == null)
            {
                return messageResult;
            }
            // A template with no channel information has nothing to send through, so the method
            // returns without a message.
            if (ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                //没有设置通道信息
                return messageResult;
            }
            // The `as` cast in GetBusinessFormMeta gives null for metadata that is not form
            // metadata, so that case also takes the failure branch below.
            var formMetadata = GetBusinessFormMeta(ctx, objectMessageSendInfo.ObjectTypeId);
            if (formMetadata == null)
            {
                messageResult.Message = ResManager.LoadKDString("指定业务对象消息发送失败，业务对象不存在：", "00226034030040708", SubSystemType.BASE) + objectMessageSendInfo.ObjectTypeId;
                return messageResult;
            }
            // The converted copy is taken here, before receivers are merged, and is used only at
            // the end for send-once recording.
            var sendMessageInfo = SendMessageInfoUtils.Convert(objectMessageSendInfo);
            //1.构造业务对象MessageItemDataCollection
            var dynamicObject = GetBusinessData(ctx, formMetadata.BusinessInfo, objectMessageSendInfo.PkId);
            //2.addrefeiver
            MessageSendUtils.MergeReceiver(messageSendInfo);
            // Receivers are checked after MergeReceiver, so the check sees the merged collection
            // rather than the raw ReceiverIds.
            if (ListUtils.IsEmpty(messageSendInfo.ReceiverCollection))
            {
                LogHelper.Debug("the object message hanlder send message skip,because recevier id is empty.");
                messageResult.Message = ResManager.LoadKDString("接收人为空或已被禁用，无法发送消息", "00226034030040709", SubSystemType.BASE);
                return messageResult;
            }
            var messageItemStrategy = new MessageItemObjectChannelBuilder(ctx, objectMessageSendInfo, formMetadata);
            // The builder uses the loaded record, the chosen template and the request's
            // ReceiverIds to produce the items for every configured channel.
            var messageItemCollection = messageItemStrategy.CreateMessageItemInfoChannelCollection(dynamicObject, messageTemplateInfo,
                objectMessageSendInfo.ReceiverIds);
            //3.调用消息发送…，返回MessageItemResultCollection
            var sendHandler = new MessageChannelSendHanlder();
            // Send results feed both the view-set save and the returned per-item results, so the
            // steps below must run after this call.
            var sendResult = sendHandler.SendMessageItems(ctx, messageItemCollection);
            //4.记录消息视图..
            var messageViewSetHandler = new MessageViewSetHandler();
            messageViewSetHandler.SaveMessageViewSet(ctx, sendResult);
            //构造返回
            messageResult.MessageItemSendResults = MessageUtils.ConvertMessageItemSendResults(sendResult);
            // IsSuccessed is set whatever the per-item outcomes were; each item's outcome is
            // reported through MessageItemSendResults.
            messageResult.IsSuccessed = true;

            // This runs only after a full send, so none of the early returns record a send-once
            // message.
            RecordSendOnceYunyingMsg(ctx, sendMessageInfo);
            return messageResult;
        }

        /// <summary>
        /// 创建 MessageItemDataCollection
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billFormMetaData"></param>
        /// <param name="dynamicObject"></param>
        /// <param name="messageVariables"></param>
        /// <returns></returns>
        public MessageItemDataCollection CreateMessageDataCollection(
            Context ctx, FormMetadata billFormMetaData, DynamicObject dynamicObject, MessageVariableCollection messageVariables)
        {
            // Wraps the record in a MessageSendData and lets the bill generator build the variable
            // data from the form metadata and the given variables.
            IMessageItemDataGenerator messageItemDataGenerator = new BillMessageItemDataGenerator(billFormMetaData);
            return messageItemDataGenerator.CreateMessageDataCollection(ctx, new MessageSendData()
            {
                Data = dynamicObject
            }, messageVariables);
        }
        /// <summary>
        /// 获取业务对象的主数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo"></param>
        /// <param name="pkId"></param>
        /// <returns></returns>
        public DynamicObject GetBusinessData(Context ctx, BusinessInfo businessInfo, object pkId)
        {
            // Loads one record by primary key, using the dynamic object type taken from the
            // business info to shape the result.
            var  viewService=ServiceFactory.GetViewService(ctx);
            var dynamicObject = viewService.LoadSingle(ctx, pkId, businessInfo.GetDynamicObjectType());
            return dynamicObject;
        }


        /// <summary>
        /// 获取业务对象的元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjctTypeId"></param>
        /// <returns></returns>
        public FormMetadata GetBusinessFormMeta(Context ctx, string strObjctTypeId)
        {
            var metaDataCervice=ServiceFactory.GetMetaDataService(ctx);
            // The `as` cast turns metadata of any other kind into null, which SendMessage reports
            // as a missing business object.
            var formMetadata=metaDataCervice.Load(ctx, strObjctTypeId, true) as FormMetadata;
            return formMetadata;
        }
        /// <summary>
        /// 获取消息模板信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string templateId)
        {
            var messageTemplateService = new MessageTemplate.MessageTemplateService();
            var messageTemplateInfo = messageTemplateService.GetMessageTemplateInfo(ctx, templateId);
            // When the app setting reads "test", the template loaded above is replaced by a test
            // template. If there is no configuration, or the setting has any other value, the
            // loaded template is returned.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendHanlderModel") == "test")
               return new Message.Test.MessageTemplateInfoTest();
            return messageTemplateInfo;
        }
        #region 运营消息需求接口

        private void RecordSendOnceYunyingMsg(Context ctx, ObjectSendMessageInfo objectSendMessageInfo)
        {
            // Only message types 3 and 5 are checked against their message setting; any other type
            // returns at once.
            if (objectSendMessageInfo.MsgType == 3 || objectSendMessageInfo.MsgType == 5)
            {
                var messageSetService = ServiceFactory.GetService<IMessageSetService>(ctx);
                Kingdee.BOS.Core.MessageCenter.Messageset.MessageSetModel msgSetModel = messageSetService.GetMsgSetModel(ctx, objectSendMessageInfo.MsgSettingId);
                // The setting is looked up by MsgSettingId, and the writer records the send only
                // when the setting is marked send-once.
                if (msgSetModel.IsSendOnce)
                {
                    MessageSetWriter messageSetWriter = new MessageSetWriter(ctx);
                    messageSetWriter.RecordSendOnceMsg(objectSendMessageInfo);
                }
            }
        }
        #endregion
    }
}
