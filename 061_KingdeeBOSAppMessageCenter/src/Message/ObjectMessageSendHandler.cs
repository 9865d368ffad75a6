/*
 * Sends a message about one stored business object. SendMessage validates the request, then loads
 * the template, the object's form metadata and its record. It resolves receivers, builds
 * per-channel message items and hands them to MessageChannelSendHanlder. For send-once settings of
 * types 3 and 5, receivers may be narrowed to the current user, and the send is recorded
 * afterwards. The other public methods are helpers that load metadata, data and templates or
 * prepare variables.
 */
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.App.MessageCenter.MQ;
using Kingdee.BOS.App.MessageCenter.Notify;
using Kingdee.BOS.App.MessageCenter.Task;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System.Linq;
using System;
using System.Linq.Expressions;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.MessageCenter.Model;
using System.Reflection;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// SendMessageInfo 控制器
    /// </summary>
    public class ObjectMessageSendHandler : IMessageSendHandler
    {
        public SendMessageResult SendMessage(Context ctx, SendMessageInfo sendMessageInfo)
        {
            SendMessageResult result = new SendMessageResult();
            ObjectSendMessageInfo objSendMessageInfo = sendMessageInfo as ObjectSendMessageInfo;
            // The request must be an ObjectSendMessageInfo with both a primary key and an object
            // type id. Otherwise a result that is not marked successful is returned, and only a
            // debug log is written.
            if (objSendMessageInfo == null
                || StringUtils.IsEmpty(objSendMessageInfo.PkId)
                || StringUtils.IsEmpty(sendMessageInfo.ObjectTypeId))
            {
                result.Message = "the ObjectSendMessageInfo entity  or ObjectSendMessageInfo pkid or objectypeid  is null.";
                LogHelper.Debug(result.Message);
                return result;
            }
            // A sender id of zero or below means no sender was given, so the calling user becomes
            // the sender.
            if (sendMessageInfo.SenderId < 1)
            {
                sendMessageInfo.SenderId = ctx.UserId;
            }
            MessageTemplateInfo msgTemplate = GetMessageTemplateInfo(ctx, objSendMessageInfo.MessageTemplateId);
            // A missing template, or a template with no channels, ends the send silently, with no
            // Message text in the result.
            if (msgTemplate == null)
            {
                return result;
            }
            //判断是否有消息模板渠道
            if (ListUtils.IsEmpty(msgTemplate.ChannelInfos))
            {
                return result;
            }

            //单据模型
            FormMetadata objBusinessFormMeta = GetBusinessFormMeta(ctx, objSendMessageInfo.ObjectTypeId);
            if (objBusinessFormMeta == null)
            {
                result.Message = ResManager.LoadKDString("指定业务对象消息发送失败，业务对象不存在：", "00226034030040708", Kingdee.BOS.Resource.SubSystemType.MESSAGECENTER) + sendMessageInfo.ObjectTypeId;
                return result;
            }

            // The record is loaded through the view service with the form's dynamic object type.
            // It feeds both receiver resolution and message building.
            DynamicObject objectData = GetBusinessData(ctx, objBusinessFormMeta.BusinessInfo, objSendMessageInfo.PkId);

            SetObjSendReceiverIds(ctx, objSendMessageInfo, objBusinessFormMeta, objectData);
            // ReceiverIds is checked only after SetObjSendReceiverIds, because that method may
            // replace the caller's list or leave it as it was. An empty result stops the send with
            // a localized message.
            if (objSendMessageInfo.ReceiverIds == null || objSendMessageInfo.ReceiverIds.Length <= 0)
            {
                LogHelper.Debug("the object message hanlder send message skip,because recevier id is empty.");
                result.Message = ResManager.LoadKDString("接收人为空或已被禁用，无法发送消息", "00226034030040709", Kingdee.BOS.Resource.SubSystemType.MESSAGECENTER);
                return result;
            }

            //创建消息
            ObjectMessageItemInfoChannelBuilder builder = new ObjectMessageItemInfoChannelBuilder(ctx, objSendMessageInfo, objBusinessFormMeta);
            // The builder combines the record, the template and the receivers into
            // channel-specific items. These are sent as one collection, and the outcome is
            // converted back into per-item results.
            MessageItemInfoChannelCollection messageItemInfoChannelCollection = builder.CreateMessageItemInfoChannelCollection(objectData, msgTemplate, objSendMessageInfo.ReceiverIds);
            
            MessageChannelSendHanlder messageChannelSendHanlder = new MessageChannelSendHanlder();
            MessageChannelSendResult messageItemInfoChannelResult = messageChannelSendHanlder.SendMessageItems(ctx, messageItemInfoChannelCollection);
            result.SendMessageItemResults = MessageUtils.ConvertSendMessageItemResults(messageItemInfoChannelResult);

            // Success here means the collection was handed off; the per-item outcomes are in
            // SendMessageItemResults.
            result.IsSuccessed = true;

            // Recording runs only after sending, so any early return leaves no send-once record.
            RecordSendOnceYunyingMsg(ctx, objSendMessageInfo);

            return result;
        }

        public MessageItemDataCollection CreateMessageDataCollection(Context ctx, FormMetadata billFormMetaData, DynamicObject dynamicObject, MessageVariableCollection messageVariables)
        {
            //根据单据数据创建消息数据
            IMessageItemDataGenerator dataGenerator = new BillMessageItemDataGenerator(billFormMetaData);
            // Wraps the given record as message data through BillMessageItemDataGenerator, so a
            // null record yields an empty collection.
            return dataGenerator.CreateMessageDataCollection(ctx, new MessageSendData() { Data = dynamicObject }, messageVariables);
        }

        public DynamicObject GetBusinessData(Context ctx, BusinessInfo businessInfo, object pkId)
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            DynamicObject dataObject = viewService.LoadSingle(ctx, pkId, businessInfo.GetDynamicObjectType());

            return dataObject;
        }

        public FormMetadata GetBusinessFormMeta(Context ctx, string strObjctTypeId)
        {
            IMetaDataService formMetaDataService = ServiceFactory.GetMetaDataService(ctx);
            return formMetaDataService.Load(ctx, strObjctTypeId, true) as FormMetadata;

        }

        /// <summary>
        /// The real template is fetched first. When the app setting selects test mode, that result
        /// is discarded and a MessageTemplateInfoTest is returned instead.
        /// </summary>
        public MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string templateId)
        {
            MessageTemplateService svc = new MessageTemplateService();
            MessageTemplateInfo templateInfo = svc.GetMessageTemplateInfo(ctx, templateId);

            //给单元测试用。1.单元测试用config项配置一下。2.单元测试dll中加入MessageTemplateInfoTest类
            if (KDConfiguration.Current != null 
                && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendHanlderModel") == "test")
            {
                return new Test.MessageTemplateInfoTest();
            }

            return templateInfo;
        }

        /// <summary>
        /// Returns a new collection in which each business variable becomes a
        /// BusinessFieldMessageVariable carrying its resolved Field, the form id and the field's
        /// entity key. Other variables are copied across unchanged. An unknown field key leaves
        /// Field null and EntityKey empty, which later makes IsExistsEntityKey ignore that
        /// variable.
        /// </summary>
        public MessageVariableCollection SetBusinessFieldVariables(MessageVariableCollection messageVariables, BusinessInfo objBusinessInfo)
        {
            string objectTypeId = objBusinessInfo.GetForm().Id;
            MessageVariableCollection newMessageVariableCollection = new MessageVariableCollection();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                if (messageVariable.MessageVariableType == MessageVariableType.Business)
                {
                    BusinessFieldMessageVariable messageVariableField = MessageVariableHelper.ConvertBusinessFieldVariable(messageVariable);
                    Field field = objBusinessInfo.GetField(messageVariableField.FieldKey);

                    messageVariableField.Field = field;
                    messageVariableField.ObjectTypeId = objectTypeId;
                    messageVariableField.EntityKey = (field != null) ? field.Entity.Key : string.Empty;

                    newMessageVariableCollection.Add(messageVariableField);
                }
                else
                {
                    newMessageVariableCollection.Add(messageVariable);
                }
            }

            return newMessageVariableCollection;
        }

        /// <summary>
        /// For types 3 and 5, ReceiverIds is overwritten only when the resolved receivers include
        /// the current user and the setting is send-once. In that case the current user becomes the
        /// single receiver. Every other type 3 or 5 case keeps the incoming ReceiverIds, and all
        /// other types take the resolved list as it is. Example: resolved ids 7 and 9, current user
        /// 9, send-once set, gives ReceiverIds 9.
        /// </summary>
        private void SetObjSendReceiverIds(Context ctx, ObjectSendMessageInfo objectSendMessageInfo, FormMetadata formMeta, DynamicObject objectData)
        {
            long[] receviverIds = SendMessageHandleHelper.GetRecevierIds(ctx, objectSendMessageInfo, objectData, formMeta.BusinessInfo);
            //1用户消息 3 运营中心过期消息 5 运营中心队列消息
            if (objectSendMessageInfo.MsgType == 3 || objectSendMessageInfo.MsgType == 5)
            {
                IMessageSetService msgSetSvr = ServiceFactory.GetService<IMessageSetService>(ctx);
                MessageSetModel msgSetModel = msgSetSvr.GetMsgSetModel(ctx, objectSendMessageInfo.MsgSettingId);
                if (receviverIds.Contains(ctx.UserId) && msgSetModel.IsSendOnce)
                {
                    objectSendMessageInfo.ReceiverIds = new long[] { ctx.UserId };
                }
            }
            else
            {
                objectSendMessageInfo.ReceiverIds = receviverIds;
            }
        }

        /// <summary>
        /// Loads the message setting a second time. For send-once settings of types 3 and 5, it
        /// writes a record through MessageSetWriter, even when ReceiverIds was not narrowed to the
        /// current user.
        /// </summary>
        private void RecordSendOnceYunyingMsg(Context ctx, ObjectSendMessageInfo objectSendMessageInfo)
        {
            //1用户消息 3 运营中心过期消息 5 运营中心队列消息
            if (objectSendMessageInfo.MsgType == 3 || objectSendMessageInfo.MsgType == 5)
            {
                IMessageSetService msgSetSvr = ServiceFactory.GetService<IMessageSetService>(ctx);
                MessageSetModel msgSetModel = msgSetSvr.GetMsgSetModel(ctx, objectSendMessageInfo.MsgSettingId);
                if (msgSetModel.IsSendOnce)
                {
                    MessageSet.MessageSetWriter writer = new MessageSet.MessageSetWriter(ctx);
                    writer.RecordSendOnceMsg(objectSendMessageInfo);
                }
            }
        }
    }
}
