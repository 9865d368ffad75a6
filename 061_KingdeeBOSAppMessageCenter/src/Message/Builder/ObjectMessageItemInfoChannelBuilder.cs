/*
 * Turns one business object record and a message template into message items for several channels.
 * CreateMessageItemInfoChannelCollection narrows the template's channels to those chosen in
 * ObjectSendMessageInfo. It merges their variables after SetBusinessFieldVariables binds
 * business-field variables to form fields, then asks CreateMessageDataCollection to split the
 * record into message data items. For each data item it resolves variable values with
 * BusinessMessageVariableParser, runs an ObjectMessageItemInfoBuilder per channel and gathers the
 * results. ObjFormMeta and ObjectSendMessageInfo come from the constructor and are dereferenced by
 * that method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    /// <summary>
    /// 业务对象消息项builder
    /// </summary>
    [Obsolete]
    public class ObjectMessageItemInfoChannelBuilder
    {
        /// <summary>
        /// 上下文
        /// </summary>
        public Context ctx { get; set; }

        /// <summary>
        /// 对象化发送消息信息
        /// </summary>
        public ObjectSendMessageInfo ObjectSendMessageInfo;

        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; set; }

        /// <summary>
        /// 对象元数据
        /// </summary>
        public FormMetadata ObjFormMeta;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectSendMessageInfo"></param>
        /// <param name="formMeta"></param>
        public ObjectMessageItemInfoChannelBuilder(Context ctx,
            ObjectSendMessageInfo objectSendMessageInfo,
            FormMetadata formMeta)
        {
            this.ctx = ctx;
            this.ObjectSendMessageInfo = objectSendMessageInfo;
            this.ObjFormMeta = formMeta;
        }

        /// <summary>
        /// 设置消息模板信息
        /// </summary>
        /// <param name="messageTemplateInfo"></param>
        public void SetMessageTemplateInfo(MessageTemplateInfo messageTemplateInfo)
        {
            this.MessageTemplateInfo = messageTemplateInfo;
        }

        /// <summary>
        /// 根据给定的截面、消息模板、消息数据和接收者信息创建消息渠道项集合
        /// </summary>
        /// <param name="objectData"></param>
        /// <param name="msgTemplateInfo"></param>
        /// <param name="recevierIds"></param>
        /// <returns></returns>
        public MessageItemInfoChannelCollection CreateMessageItemInfoChannelCollection(DynamicObject objectData,
            MessageTemplateInfo msgTemplateInfo, long[] recevierIds)
        {
            MessageItemInfoChannelCollection msgItemInfoChannelCollection = new MessageItemInfoChannelCollection();

            // When Channels is empty, every template channel is kept as it is. Only when channels
            // are selected does the filter also drop channels whose IsValidContent is false. For
            // example, Channels {1,3} against template channels 1, 2 and 3 keeps 1 and 3, provided
            // their content is valid.
            int[] selectedChannels = this.ObjectSendMessageInfo.Channels;
            List<MessageTemplateChannelInfo> templateChannelInfos = msgTemplateInfo.ChannelInfos;

            if (!selectedChannels.IsEmpty())
            {
                templateChannelInfos = templateChannelInfos
                    .Where(c => selectedChannels.Contains(c.MessageChannel) && c.IsValidContent)
                    .ToList();
            }

            // One merged collection is built from all kept channels and later given to every
            // channel's builder, so each channel's builder also receives the variables of the
            // other channels.
            MessageVariableCollection templateMessageVariables = new MessageVariableCollection();
            foreach (var channelInfo in templateChannelInfos)
            {
                // 这里获取包含了多个系统变量（如消息状态变量）
                MessageVariableCollection msgVariablecollection = channelInfo.GetMessageVariables();

                //将所有业务字段设定为业务字段变量（带有字段FormId、ObjectTypeID之类的信息）
                msgVariablecollection = SetBusinessFieldVariables(msgVariablecollection, this.ObjFormMeta.BusinessInfo);
                templateMessageVariables.Merge(msgVariablecollection);
            }

            // 提取出的模板中需要的消息信息（仅含Key）
            //下面这句就是创建消息格式（仅含formId和Key）
            var messageDataCollection = this.CreateMessageDataCollection(this.ctx, this.ObjFormMeta, objectData, templateMessageVariables);
            // Items are produced per data item and per channel. Two data items and three kept
            // channels give six CreateMessageItems calls, each adding to the same result
            // collection.
            foreach (MessageItemData msgItemData in messageDataCollection)
            {
                // A new parser is created per data item, so its sub-entry cache does not carry
                // over between items. The formatter gets the context region before any values are
                // read.
                BusinessMessageVariableParser messageVariableParser = new BusinessMessageVariableParser(objectData, this.ObjFormMeta);

                // 单据体多明细消息构造，需要获取到行集合进行处理
                if (messageVariableParser.FiledValueFormatter != null)
                {
                    // 仅用于格式化 如日期、人员等字段值
                    messageVariableParser.FiledValueFormatter.Region = this.ctx.Region;
                }

                // 获取到模板变量和模板变量值（模板的消息格式（即DY中的结构））
                MessageVariableValueCollection messageVariableValueCollection = messageVariableParser.GetMessageVariableValueCollection(templateMessageVariables, msgItemData);

                foreach (var channelInfo in templateChannelInfos)
                {
                    // 这个构造器：用来拼装和配置消息实体（姓名、时间格式、标题名、标题数据、消息类型、状态、按钮以及那些是接受人）
                    //配置滞后期消息体基本信息
                    ObjectMessageItemInfoBuilder msgItemInfoBuilder = new ObjectMessageItemInfoBuilder(this.ObjectSendMessageInfo, msgTemplateInfo, channelInfo);

                    //用于单个消息额收件人配置
                    msgItemInfoBuilder.SetReceviers(recevierIds.ToArray());
                    //设置模板消息变量（将消息变量分为了业务表字段 问他变量表字段 模板消息变量  系统消息变量）
                    msgItemInfoBuilder.SetMessageVariables(templateMessageVariables);
                    //设置模板消息变量的值（传入模板的消息变量值集合messageVariableValueCollection）
                    msgItemInfoBuilder.SetMessageVariableValues(messageVariableValueCollection);

                    //创建消息列表（返回消息列表，反映到DB的消息表MessageItem）
                    var msgItemInfos = msgItemInfoBuilder.CreateMessageItems(ctx, msgItemData);
                    // Empty results are skipped, so the collection only receives non-empty item
                    // lists.
                    if (!msgItemInfos.IsEmpty())
                    {
                        msgItemInfoChannelCollection.AddMessageItemInfos(msgItemInfos);
                    }
                }
            }

            return msgItemInfoChannelCollection;
        }

        /// <summary>
        /// Wraps the record as the Data of a MessageSendData and lets a
        /// BillMessageItemDataGenerator built from the form metadata produce the message data items
        /// for the given variables.
        /// </summary>
        public MessageItemDataCollection CreateMessageDataCollection(Context ctx, FormMetadata billFormMetaData, DynamicObject dynamicObject, MessageVariableCollection messageVariables)
        {
            IMessageItemDataGenerator gernator = new BillMessageItemDataGenerator(billFormMetaData);
            return gernator.CreateMessageDataCollection(ctx, new MessageSendData()
            {
                Data = dynamicObject
            }, messageVariables);
        }

        /// <summary>
        /// 将消息变量MessageVariable设置为业务字段消息变量对象BusinessFieldMessageVariable
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <param name="objBusinessInfo"></param>
        /// <returns></returns>
        public MessageVariableCollection SetBusinessFieldVariables(MessageVariableCollection messageVariables, BusinessInfo objBusinessInfo)
        {
            // Returns a new collection in the same order. Business variables are replaced by
            // converted BusinessFieldMessageVariable objects that carry the form id and the field
            // found by FieldKey. Every other variable is passed through unchanged.
            string formId = objBusinessInfo.GetForm().Id;
            //消息变量集合
            MessageVariableCollection bizMsgVariableCollection = new MessageVariableCollection();
            foreach (MessageVariable variable in messageVariables)
            {
                //处理业务字段变量
                if (variable.MessageVariableType == MessageVariableType.Business)
                {
                    BusinessFieldMessageVariable bizVariable = MessageVariableHelper.ConvertBusinessFieldVariable(variable);
                    Field field = objBusinessInfo.GetField(bizVariable.FieldKey);
                    bizVariable.Field = field;
                    bizVariable.ObjectTypeId = formId;
                    // When FieldKey matches no field, Field stays null and EntityKey is empty. The
                    // parser's GetEntryEntityBusinessMessageVariableValues then returns without
                    // adding a value for that variable.
                    bizVariable.EntityKey = field == null ? string.Empty : field.Entity.Key;
                    bizMsgVariableCollection.Add(bizVariable);
                }
                else
                {
                    bizMsgVariableCollection.Add(variable);
                }
            }
            return bizMsgVariableCollection;
        }
    }
}
