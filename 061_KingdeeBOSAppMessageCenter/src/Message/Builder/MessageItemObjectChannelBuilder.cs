/*
 * Builds per-channel message items for one business document. It first keeps only the template
 * channels chosen in the send info and collects their variables, with business fields bound to the
 * form metadata. It then splits the document into message data items, and for each item and each
 * channel resolves plain and table variable values and passes them to a send builder. The context,
 * send info and form metadata are set once in the constructor and shared by every call.
 * SetBusinessFieldVariables must run on a variable collection before it is parsed, because it
 * attaches the Field, form id and entity key the parsers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core;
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
    /// UI表环境消息构造执行类
    /// </summary>
    public class MessageItemObjectChannelBuilder
    {
        /// <summary>
        /// Supplies the selected channels and the receivers, and is given a fresh BatchId for each
        /// data item during CreateMessageItemInfoChannelCollection.
        /// </summary>
        public ObjectMessageSendInfo ObjectMessageSendInfo;
        /// <summary>
        /// UI表元数据
        /// </summary>
        public FormMetadata ObjFormMeta;

        /// <summary>
        /// 调用上下文
        /// </summary>
        public Kingdee.BOS.Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo
        {
            get;
            set;
        }

        public MessageItemObjectChannelBuilder(Kingdee.BOS.Context ctx, ObjectMessageSendInfo objectMessageSendInfo, FormMetadata formMeta)
        {
            this.Context = ctx;
            this.ObjectMessageSendInfo = objectMessageSendInfo;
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
        /// 根据动态模型构建消息的集合
        /// </summary>
        /// <param name="objectData">单据对象实体</param>
        public MessageItemInfoChannelCollection CreateMessageItemInfoChannelCollection(DynamicObject objectData, MessageTemplateInfo msgTemplateInfo, long[] recevierIds)
        {

            // An empty or missing channel selection means no filtering at all, so every template
            // channel is used, including ones whose IsValidContent is false; only a non-empty
            // selection also drops channels without valid content.
            var selectedChannels = ObjectMessageSendInfo.Channels;

            MessageItemInfoChannelCollection channelinfos = new MessageItemInfoChannelCollection();

            var templateChannnels = msgTemplateInfo.ChannelInfos;
            if (!ListUtils.IsEmpty(selectedChannels))
            {
                templateChannnels = templateChannnels.Where(c => selectedChannels.Contains(c.MessageChannel) && c.IsValidContent).ToList();
            }
            // Plain variables of all kept channels are merged into one collection, so one parse
            // per data item serves every channel.
            MessageVariableCollection allMessageVariables = new MessageVariableCollection();
            foreach (var channelInfo in templateChannnels)
            {
                MessageVariableCollection messageVariables = channelInfo.GetMessageVariables();
                messageVariables = this.SetBusinessFieldVariables(messageVariables, this.ObjFormMeta.BusinessInfo);
                allMessageVariables.Merge(messageVariables);
            }

            // The generator may split the document into several data items; each one produces its
            // own round of message items below.
            MessageItemDataCollection messageItemDatas = CreateMessageDataCollection(this.Context, ObjFormMeta, objectData, allMessageVariables);


            foreach (MessageItemData messageItemDataInfo in messageItemDatas)
            {
                // A new parser is built per data item; its formatter, when present, takes the
                // caller's region so formatted field values follow that region.
                BusinessMessageVariableParser langBusinessMessageVariableParser = new BusinessMessageVariableParser(objectData, ObjFormMeta);
                if (langBusinessMessageVariableParser.FiledValueFormatter != null)
                {
                    langBusinessMessageVariableParser.FiledValueFormatter.Region = Context.Region;
                }
                MessageVariableValueCollection messageVariableValues = langBusinessMessageVariableParser.GetMessageVariableValueCollection(allMessageVariables, messageItemDataInfo);
                // A hyphen-free GUID string (32 hex characters) is written before the channel
                // loop, so every send builder created for this data item gets send info carrying
                // the same batch id, and the next data item gets a new one.
                this.ObjectMessageSendInfo.BatchId = Guid.NewGuid().ToString().Replace("-", "");
                foreach (MessageTemplateChannelInfo messageTemplateChannelInfo in templateChannnels)
                {
                    // Unlike plain variables, table variables are read and bound per channel and
                    // parsed against this channel's own table definitions.
                    MessageVariableCollection tableMessageVariables = MessageVariableHelper.GetTableMessageVariableCollection(messageTemplateChannelInfo.GetTableMessageVariables());
                    tableMessageVariables = this.SetBusinessFieldVariables(tableMessageVariables, this.ObjFormMeta.BusinessInfo);
                    BusinessTableMessageVariableParser tableMessageVariableParser = new BusinessTableMessageVariableParser(objectData, ObjFormMeta);

                    DataTableKeyValueCollection tableMessageVariableValues = tableMessageVariableParser.GetMessageTableVariableValueCollection(tableMessageVariables, messageItemDataInfo);

                    // The builder is given the merged variables of all channels, not only this
                    // channel's, together with the values parsed from them.
                    MessageItemObjectSendBuilder messageItemObjectBuilder = new MessageItemObjectSendBuilder(this.ObjectMessageSendInfo, msgTemplateInfo, messageTemplateChannelInfo);
                    messageItemObjectBuilder.SetReceviers(ObjectMessageSendInfo.ReceiverCollection);
                    messageItemObjectBuilder.SetMessageVariables(allMessageVariables);
                    messageItemObjectBuilder.SetMessageVariableValues(messageVariableValues);
                    messageItemObjectBuilder.SetMessageTableVariableValues(tableMessageVariableValues);
                    List<MessageItemInfo> messageItems = messageItemObjectBuilder.CreateMessageItems(Context, messageItemDataInfo);
                    // Channels that yield no items add nothing to the result, so an empty
                    // collection comes back when no channel produces a message.
                    if (!ListUtils.IsEmpty(messageItems))
                    {
                        channelinfos.AddMessageItemInfos(messageItems);
                    }
                }
            }
            return channelinfos;
        }

        /// <summary>
        /// 根据单据动态对象创建消息明细
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="billFormMetaData">单据数据对象</param>
        /// <param name="dynamicObject">动态实体</param>
        /// <param name="messageVariables">消息变量</param>
        public MessageItemDataCollection CreateMessageDataCollection(Kingdee.BOS.Context ctx, FormMetadata billFormMetaData, DynamicObject dynamicObject, MessageVariableCollection messageVariables)
        {
            // Wraps the document in a MessageSendData and lets the bill generator decide how many
            // data items it yields for these variables.
            IMessageItemDataGenerator generator = new BillMessageItemDataGenerator(billFormMetaData);

            return generator.CreateMessageDataCollection(ctx, new MessageSendData() { Data = dynamicObject }, messageVariables);
        }

        /// <summary>
        /// 创建消息变量
        /// </summary>
        /// <param name="messageVariables">消息变量</param>
        /// <param name="objBusinessInfo">元数据业务对象</param>
        /// <returns></returns>
        public MessageVariableCollection SetBusinessFieldVariables(MessageVariableCollection messageVariables, BusinessInfo objBusinessInfo)
        {
            // Returns a new collection in the same order: non-business variables are copied over
            // as they are, and business ones are converted and bound to this form. If a FieldKey
            // is not found in the form, Field stays null and EntityKey becomes an empty string
            // rather than raising an error.
            string objectTypeId = objBusinessInfo.GetForm().Id;
            MessageVariableCollection lstMessageVariables = new MessageVariableCollection();
            foreach (MessageVariable messageVariable in messageVariables)
            {
                if (messageVariable.MessageVariableType == MessageVariableType.Business)
                {
                    BusinessFieldMessageVariable businessFieldVariable = MessageVariableHelper.ConvertBusinessFieldVariable(messageVariable);
                    Field field = objBusinessInfo.GetField(businessFieldVariable.FieldKey);
                    businessFieldVariable.Field = field;
                    businessFieldVariable.ObjectTypeId = objectTypeId;
                    businessFieldVariable.EntityKey = field != null ? field.Entity.Key : string.Empty;
                    lstMessageVariables.Add(businessFieldVariable);
                }
                else
                {
                    lstMessageVariables.Add(messageVariable);
                }
            }
            return lstMessageVariables;
        }
    }
}
