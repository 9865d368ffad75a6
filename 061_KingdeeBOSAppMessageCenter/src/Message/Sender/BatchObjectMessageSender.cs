/*
 * Sends messages for a set of business-object records. SendMessage first validates the request and
 * resolves a template, taken by id or from the request. It then loads the form metadata and the
 * records by primary key and merges mandatory receivers. BatchObjectChannelBuilder turns the
 * records and template into per-channel items, which MessageChannelSendHanlder sends. Each early
 * exit returns a result whose IsSuccessed is never set; the full path sets it true, saves view
 * settings for what was sent and, for message types 3 and 5 with send-once enabled, records the
 * send.
 */
using System;
using System.Linq;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.App.MessageCenter.Message.Test;
using Kingdee.BOS.App.MessageCenter.MessageSet;
using Kingdee.BOS.App.MessageCenter.MessageTemplate;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Sender
{
    /// <summary>
    /// 消息发送处理器：需要对业务对象指定的数据集，指定消息模板进行发送消息
    /// <remarks>
    /// 适用于如下应用场景：
    /// 1. 对单据进行 暂存、提交、审核、变更等动作后（或审批流操作后），根据单据配置的工作流的消息接口，进行发送消息
    /// 2. 通过消息开发框架的API，手工指定业务对象的数据集以及消息模板，进行发送消息
    /// </remarks>
    /// </summary>
    public class BatchObjectMessageSender : IMessageSender
    {
        public Kingdee.BOS.MessageCenter.Model.MessageSendResultInfo SendMessage(Context ctx, Kingdee.BOS.MessageCenter.Model.AbstractMessageSendInfo messageSendInfo)
        {
            Kingdee.BOS.MessageCenter.Model.MessageSendResultInfo resultInfo = new Kingdee.BOS.MessageCenter.Model.MessageSendResultInfo();
            BatchObjectMessageSendInfo objMessageSendInfo = messageSendInfo as BatchObjectMessageSendInfo;
            //1. 校验必要参数：消息映射的业务对象元数据和单据数据
            if (objMessageSendInfo == null ||
                ListUtils.IsEmpty(objMessageSendInfo.PkIds) ||
                StringUtils.IsEmpty(objMessageSendInfo.ObjectTypeId))
            {
                resultInfo.Message = "the ObjectSendMessageInfo entity  or ObjectSendMessageInfo pkid or objectypeid  is null.";
                LogHelper.Debug("the ObjectSendMessageInfo entity  or ObjectSendMessageInfo pkid or objectypeid  is null." );
                return resultInfo;
            }
            // A SenderId below 1 is treated as absent and replaced by the current user; this
            // changes the caller's request object.
            if (messageSendInfo.SenderId < 1)
            {
                messageSendInfo.SenderId = ctx.UserId;
            }
            //2. 获取消息模板：指定了消息模板标识时按标识获取，否则取消息发送接口参数传过来的消息模板
            MessageTemplateInfo messageTemplateInfo = objMessageSendInfo.MessageTemplateInfo;
            // A template id on the request overrides the template object passed with it, even when
            // the lookup returns null, which then ends the send below.
            if (!StringUtils.IsEmpty(objMessageSendInfo.MessageTemplateId))
            {
                messageTemplateInfo = this.GetMessageTemplateInfo(ctx, objMessageSendInfo.MessageTemplateId);
            }
            //没有启动的消息渠道，不发送消息
            if (messageTemplateInfo == null || ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                // No template, or a template with no channels, ends the send with no message text
                // and IsSuccessed unset.
                return resultInfo;
            }
            //3. 获取业务对象的数据集
            FormMetadata billFormMetaData = this.GetBusinessFormMeta(ctx, objMessageSendInfo.ObjectTypeId);
            if (billFormMetaData == null)
            {
                resultInfo.Message = ResManager.LoadKDString("指定业务对象消息发送失败，业务对象不存在：", "00226034030040708", SubSystemType.MESSAGECENTER) + objMessageSendInfo.ObjectTypeId;
                return resultInfo;
            }
            // This converted copy is used here only for the send-once record made after sending.
            ObjectSendMessageInfo objectSendMessageInfo = SendMessageInfoUtils.Convert(objMessageSendInfo);
            //4. 设置接收人：业务对象单据的特定人员，需要转换成真实接收人（注：如果是系统通知，则无需设置接收人）
            DynamicObject[] datas = this.GetBusinessData(ctx, billFormMetaData.BusinessInfo, objMessageSendInfo.PkIds);
            //设置必传的人为接收者
            MessageSendUtils.MergeReceiver(messageSendInfo);
            // The check runs after MergeReceiver has added the required receivers, so a request
            // carrying only those still proceeds; the records have already been loaded even when
            // this exits.
            if (ListUtils.IsEmpty(messageSendInfo.ReceiverCollection))
            {
                LogHelper.Debug("the object message hanlder send message skip,because recevier id is empty.");
                resultInfo.Message = ResManager.LoadKDString("接收人为空或已被禁用，无法发送消息", "00226034030040709", SubSystemType.MESSAGECENTER);
                return resultInfo;
            }
           
            //5. 转换消息 
            BatchObjectChannelBuilder builder = new BatchObjectChannelBuilder(ctx, objMessageSendInfo, billFormMetaData);
            // The builder combines every loaded record with the template's channels into items
            // grouped by channel.
            MessageItemInfoChannelCollection mesageItemChannelInfos = builder.CreateMessageItemInfoChannelCollection(datas, messageTemplateInfo);
            //5. 处理消息：发送消息
            MessageChannelSendHanlder messageHanlder = new MessageChannelSendHanlder();
            MessageChannelSendResult messageResult = messageHanlder.SendMessageItems(ctx, mesageItemChannelInfos);
            MessageViewSetHandler viewSetHanlder = new MessageViewSetHandler();
            viewSetHanlder.SaveMessageViewSet(ctx, messageResult);
            resultInfo.MessageItemSendResults = MessageUtils.ConvertMessageItemSendResults(messageResult);
            // Set to true once the channel handler returns, whatever the individual item outcomes;
            // those are reported in MessageItemSendResults.
            resultInfo.IsSuccessed = true;
           
            //记录运营消息内容
            this.RecordSendOnceYunyingMsg(ctx, objectSendMessageInfo);
            //7. 返回消息发送的结果：
            return resultInfo;
        }
        /// <summary>
        /// 根据单据体单条记录生成消息的数据集。
        /// </summary>
        public MessageItemDataCollection CreateMessageDataCollection(Context ctx, FormMetadata billFormMetaData, DynamicObject dynamicObject, MessageVariableCollection messageVariables)
        {
            // Wraps the single record in a MessageSendData and lets a bill data generator built
            // from the form metadata resolve the given variables against it.
            IMessageItemDataGenerator dataGenerator = new BillMessageItemDataGenerator(billFormMetaData);
            return dataGenerator.CreateMessageDataCollection(ctx, new MessageSendData { Data = dynamicObject }, messageVariables);
        }
        /// <summary>
        /// 获取消息业务对象的数据记录
        /// </summary>
        public DynamicObject[] GetBusinessData(Context ctx, BusinessInfo businessInfo, object[] pkIds)
        {
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            // Records are loaded by primary key as the form's dynamic object type; what comes back
            // for ids that don't exist is up to the view service.
            DynamicObject[] datas = viewService.Load(ctx, pkIds, businessInfo.GetDynamicObjectType());
            return datas;
        }
        /// <summary>
        /// 获取消息业务对象的元数据信息
        /// </summary>
        public FormMetadata GetBusinessFormMeta(Context ctx, string strObjctTypeId)
        {
            IMetaDataService metaService = ServiceFactory.GetMetaDataService(ctx);
            // The cast yields null when the loaded metadata is not a FormMetadata, and SendMessage
            // reports that as a missing business object.
            FormMetadata form = metaService.Load(ctx, strObjctTypeId, true) as FormMetadata;
            return form;
        }
        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <param name="templateId">消息模板标识，不为空时根据此标识取消息模板。</param>
        public MessageTemplateInfo GetMessageTemplateInfo(Context ctx, string templateId)
        {
            MessageTemplateService templateService = new MessageTemplateService();
            MessageTemplateInfo messageTemplateInfo = templateService.GetMessageTemplateInfo(ctx, templateId);
            // When the "_messageCenterSendHanlderModel" setting is "test", a
            // MessageTemplateInfoTest replaces the template; the real lookup still runs first.
            if (KDConfiguration.Current != null
                && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendHanlderModel") == "test")
            {
                return new MessageTemplateInfoTest();
            }
            return messageTemplateInfo;
        }
        /// <summary>
        /// 为消息变量中的业务对字段赋值（ObjectTypeId，FieldKey，)
        /// </summary>
        public MessageVariableCollection SetBusinessFieldVariables(MessageVariableCollection messageVariables, BusinessInfo objBusinessInfo)
        {
            // Business variables are converted and bound to the field with their FieldKey, the
            // form id and that field's entity key; an unknown key leaves Field null and EntityKey
            // empty. Other variables are added as they are into the new collection.
            string strObjectTypeId = objBusinessInfo.GetForm().Id;
            MessageVariableCollection newMessageVarialbes = new MessageVariableCollection();
            foreach (MessageVariable each in messageVariables)
            {
                if (each.MessageVariableType == MessageVariableType.Business)
                {
                    BusinessFieldMessageVariable var = MessageVariableHelper.ConvertBusinessFieldVariable(each);
                    Field field = objBusinessInfo.GetField(var.FieldKey);
                    var.Field = field;
                    var.ObjectTypeId = strObjectTypeId;
                    var.EntityKey = field == null ? string.Empty : field.Entity.Key;
                    newMessageVarialbes.Add(var);
                }
                else
                {
                    newMessageVarialbes.Add(each);
                }
            }
            return newMessageVarialbes;
        }
        /// <summary>
        /// 根据工作流获取接收人转换成此次发送的接收人
        /// </summary>
        private void SetObjSendReceiverIds(Context ctx, ObjectSendMessageInfo objectSendMessageInfo, FormMetadata formMeta, DynamicObject objectData)
        {
            // For types 3 and 5 the receivers change only when the current user is among them and
            // the message setting is send-once, making that user the sole receiver; otherwise
            // ReceiverIds keeps its earlier value. All other types take the computed receivers
            // directly.
            long[] receviers = SendMessageHandleHelper.GetRecevierIds(ctx, objectSendMessageInfo, objectData, formMeta.BusinessInfo);
            //去除审批流中的变化人
            if (objectSendMessageInfo.MsgType == 3 || objectSendMessageInfo.MsgType == 5)
            {
                IMessageSetService svr = ServiceFactory.GetService<IMessageSetService>(ctx);
                MessageSetModel msgSetModel = svr.GetMsgSetModel(ctx, objectSendMessageInfo.MsgSettingId);
                if (receviers.Contains(ctx.UserId) && msgSetModel.IsSendOnce)
                {
                    objectSendMessageInfo.ReceiverIds = new[] { ctx.UserId };
                }
            }
            else
            {
                objectSendMessageInfo.ReceiverIds = receviers;
            }
        }

        /// <summary>
        /// 记录运营消息内容
        /// </summary>
        private void RecordSendOnceYunyingMsg(Context ctx, ObjectSendMessageInfo objectSendMessageInfo)
        {
            // Send-once content is recorded only for types 3 and 5 whose message setting, looked
            // up by MsgSettingId, has IsSendOnce set.
            if (objectSendMessageInfo.MsgType == 3 || objectSendMessageInfo.MsgType == 5)
            {
                IMessageSetService svr = ServiceFactory.GetService<IMessageSetService>(ctx);
                MessageSetModel msgSetModel = svr.GetMsgSetModel(ctx, objectSendMessageInfo.MsgSettingId);
                if (msgSetModel.IsSendOnce)
                {//记录运营内容日志
                    MessageSetWriter messageWriter = new MessageSetWriter(ctx);
                    messageWriter.RecordSendOnceMsg(objectSendMessageInfo);
                }
            }
        }
    }
}
