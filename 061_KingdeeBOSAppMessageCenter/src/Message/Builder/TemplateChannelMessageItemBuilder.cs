/*
 * Builds message items for every channel of a template from variable values the caller has already
 * resolved. CreateMessageItems gives the whole call one new batch id and loops over the channels.
 * For each channel it extracts the table variables and binds them to bill fields through
 * SetBusinessFieldVariables when the parser has bill metadata. It then resolves their row values
 * with the parser and feeds receivers, variables and values into a MessageItemObjectSendBuilder,
 * appending its items to one list. The constructor does not set MessageTemplateInfo, which is
 * passed to each builder as it stands.
 */
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;

using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    /// <summary>
    /// 渠道消息产生渠道
    /// 基于消息模板的单个通道
    /// 参考采购日志与MessageItemObjectSendBuilder类似，用于构造单个消息
    /// </summary>
    public class TemplateChannelMessageItemBuilder
    {
        /// <summary>
        /// 构造函数参数与MessageItemObjectSendBuilder一致
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageSendInfo"></param>
        /// <param name="templateChannelInfos"></param>
        public TemplateChannelMessageItemBuilder(Context ctx, AbstractMessageSendInfo messageSendInfo
            , List<MessageTemplateChannelInfo> templateChannelInfos)
        {
            // Context, send info and the channel list are fixed here because their setters are
            // private. MessageTemplateInfo and ObjFormMeta can be set publicly.
            this.Context = ctx;
            this.MessageSendInfo = messageSendInfo;
            this.TemplateChannelInfos = templateChannelInfos;
        }

        /// <summary>
        /// 消息上下文信息
        /// </summary>
        public Context Context
        {
            get;
            private set;
        }

        /// <summary>
        /// 渠道模板集合
        /// 因为有多个渠道
        /// </summary>
        public List<MessageTemplateChannelInfo> TemplateChannelInfos
        {
            get;
            private set;
        }

        /// <summary>
        /// 消息发送信息
        /// </summary>
        public AbstractMessageSendInfo MessageSendInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; set; }

        /// <summary>
        /// 业务单据元数据
        /// </summary>
        public FormMetadata ObjFormMeta { get; set; }

        /// <summary>
        /// 通过模板信息产生消息实体集合
        /// </summary>
        /// <param name="messageTableVariableParser"></param>
        /// <param name="messageVariableCollection"></param>
        /// <param name="messageVariableValueData"></param>
        /// <param name="messageItemData"></param>
        /// <returns></returns>
        public virtual List<MessageItemInfo> CreateMessageItems(BusinessTableMessageVariableParser messageTableVariableParser,
            MessageVariableCollection messageVariableCollection, MessageVariableValueCollection messageVariableValueData, MessageItemData messageItemData)
        {
            // The batch id is written onto the shared MessageSendInfo, so all items from this call
            // share it and a later call on the same send info replaces it. Removing the dashes
            // from the Guid text leaves 32 hex digits.
            List<MessageItemInfo> msgItemsList = new List<MessageItemInfo>();

            // 生成BatchId
            this.MessageSendInfo.BatchId = System.Guid.NewGuid().ToString().Replace("-", "");

            // An empty channel list yields an empty list, but the batch id is still assigned.
            foreach (MessageTemplateChannelInfo templateChannel in TemplateChannelInfos)
            {
                // 这里再取一遍是为了拆分出多个消息条目（MessageItemInfo）

                // 内部表变量
                MessageVariableCollection tableMsgVariables = MessageVariableHelper.GetTableMessageVariableCollection(templateChannel.GetTableMessageVariables());
                // When the parser has no bill metadata, the table variables are resolved as
                // extracted, without being bound to fields.
                if (messageTableVariableParser.BillBusinessInfo != null)
                {
                    //将所有业务字段设定为业务字段变量（带有字段FormId、ObjectTypeID之类的信息）
                    tableMsgVariables = SetBusinessFieldVariables(tableMsgVariables, messageTableVariableParser.BillBusinessInfo);
                }

                //解析内置表的增值（解析用于构建表格消息的部分）
                var tableMessageVariableValueCollection = messageTableVariableParser.GetMessageTableVariableValueCollection(tableMsgVariables, messageItemData);

                // Each channel gets its own builder. All builders share the same receivers,
                // variable collection and variable values, and only the channel and its table
                // values differ.
                MessageItemObjectSendBuilder builder = new MessageItemObjectSendBuilder(this.MessageSendInfo, this.MessageTemplateInfo, templateChannel);
                builder.SetReceviers(this.MessageSendInfo.ReceiverCollection); //设置接受者
                builder.SetMessageVariables(messageVariableCollection);

                //综合所有变量的值
                builder.SetMessageVariableValues(messageVariableValueData); // 设置消息变量值
                builder.SetMessageTableVariableValues(tableMessageVariableValueCollection);

                // The items of every channel are appended in channel order to the single list
                // returned to the caller.
                var msgItemInfos = builder.CreateMessageItems(this.Context, messageItemData);
                msgItemsList.AddRange(msgItemInfos);
            }

            return msgItemsList;
        }

        /// <summary>
        /// 将消息变量MessageVariable设置为业务字段消息变量对象BusinessFieldMessageVariable
        /// </summary>
        /// <param name="messageVariables"></param>
        /// <param name="objBusinessInfo"></param>
        /// <returns></returns>
        public MessageVariableCollection SetBusinessFieldVariables(MessageVariableCollection messageVariables, BusinessInfo objBusinessInfo)
        {
            // Builds a new collection in input order. Business variables become
            // BusinessFieldMessageVariable objects carrying the form id, the field matched by
            // FieldKey and that field's entity key, and other variables are added unchanged.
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
                    // A FieldKey unknown to the bill leaves Field null and EntityKey empty instead
                    // of failing at this point.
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
