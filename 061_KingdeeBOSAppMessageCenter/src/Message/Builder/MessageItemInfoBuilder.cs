/*
 * Builds message items by fanning a send description out over an array of receiver ids. The base
 * class stores receiver ids, template variables and preset variable values through setters, and
 * returns no items. The two derived builders add a template and one of its channels, and create
 * one item per id for that channel. The notice variant uses preset values as given. The object
 * variant first loads the business object's form metadata and, when no values were preset,
 * resolves them from the record inside the supplied item data.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    /// <summary>
    /// （已淘汰不启用）消息数据项构造器
    /// </summary>
    [Obsolete]
    public class MessageItemInfoBuilder
    {
        /// <summary>
        /// 构造消息发送信息
        /// </summary>
        public SendMessageInfo SendMessageInfo { get; private set; }

        /// <summary>
        /// 获取或设置消息数据接收者Id
        /// </summary>
        public long[] ReceivderIds
        {
            get;
            set;
        }

        /// <summary>
        /// 获取或设置消息模板变量集合
        /// </summary>
        public MessageVariableCollection MessageVariables { get; private set; }


        /// <summary>
        /// 消息模板变量实际赋值内容对象
        /// </summary>
        public MessageVariableValueCollection MessageVariableValueCollection { get; private set; }

        /// <summary>
        /// 构造消息数据构造器
        /// </summary>
        /// <param name="sendMessageInfo"></param>
        public MessageItemInfoBuilder(SendMessageInfo sendMessageInfo)
        {
            this.SendMessageInfo = sendMessageInfo;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        public virtual List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            // The base implementation yields no items; the derived builders below override it.
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            return messageItemInfos;
        }

        /// <summary>
        /// 设置消息数据接收者
        /// </summary>
        /// <param name="receivderIds"></param>
        public void SetReceviers(long[] receivderIds)
        {
            this.ReceivderIds = receivderIds;
        }

        /// <summary>
        /// 设置模板变量类实例
        /// </summary>
        /// <param name="messageVariables"></param>
        public void SetMessageVariables(MessageVariableCollection messageVariables)
        {
            this.MessageVariables = messageVariables;
        }

        /// <summary>
        /// 设置模板变量的值(仅包含信息模板变量)
        /// </summary>
        /// <param name="messageVariableValueCollection"></param>
        public void SetMessageVariableValues(MessageVariableValueCollection messageVariableValueCollection)
        {
            this.MessageVariableValueCollection = messageVariableValueCollection;
        }
    }

    /// <summary>
    /// （已淘汰不启用）通知消息构造消息数据项构造器
    /// </summary>
    [Obsolete]
    public class NoticeMessageItemInfoBuilder : MessageItemInfoBuilder
    {
        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; private set; }
        /// <summary>
        /// 消息渠道模板
        /// </summary>
        public MessageTemplateChannelInfo TemplateChannelInfo { get; private set; }

        /// <summary>
        /// 构造消息数据构造器
        /// </summary>
        /// <param name="sendMessageInfo">消息发送实体</param>
        /// <param name="messageTemplateInfo">消息模板信息</param>
        /// <param name="templateChannelInfo">消息渠道模板</param>
        public NoticeMessageItemInfoBuilder(SendMessageInfo sendMessageInfo, MessageTemplateInfo messageTemplateInfo, MessageTemplateChannelInfo templateChannelInfo)
            : base(sendMessageInfo)
        {
            this.MessageTemplateInfo = messageTemplateInfo;
            this.TemplateChannelInfo = templateChannelInfo;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        public override List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            // No receiver ids means no items; this check comes first, so nothing else is prepared
            // in that case.
            if (ListUtils.IsEmpty(this.ReceivderIds))
            {
                return messageItemInfos;
            }

            #region 获取消息数据
            var varValues = this.MessageVariableValueCollection;
            // Missing preset values are replaced by an empty collection, so every item's Data is
            // non-null but carries no variable values.
            if (varValues == null)
            {
                varValues = new MessageVariableValueCollection();
            }
            #endregion

            // One item per id in array order. A duplicated id produces a duplicate item, and no id
            // is filtered out, including 0.
            foreach (var id in this.ReceivderIds)
            {
                // ObjectTypeId is left empty. Channel and template come from the constructor
                // arguments, and reading MessageTemplateInfo.Id requires the template to be
                // non-null.
                messageItemInfos.Add(new MessageItemInfo()
                {
                    Data = varValues,
                    MessageTemplateInfo = this.MessageTemplateInfo,
                    MsgTemplateId = this.MessageTemplateInfo.Id,
                    MsgType = this.SendMessageInfo.MsgType,
                    ReceiverId = id,
                    ObjectTypeId = string.Empty,
                    Id = 0,
                    MessageTemplateChannelInfo = this.TemplateChannelInfo,
                    MessageChannel = TemplateChannelInfo.MessageChannel,
                    MsgLevel = this.SendMessageInfo.Level,
                    MsgSettingId = this.SendMessageInfo.MsgSettingId,
                    SenderId = this.SendMessageInfo.SenderId,
                    TopClass = this.SendMessageInfo.TopClass,
                    SubSystem = this.SendMessageInfo.SubSystem,
                    HandleTag = this.SendMessageInfo.HandleTag,
                    MsgLinkId = this.SendMessageInfo.LinkPKId
                });
            }

            return messageItemInfos;
        }
    }

    /// <summary>
    /// （已淘汰不启用）工作流通知消息构造消息数据项构造器 可以被 ObjectMessageItemInfoBuilder 所替换
    /// </summary>
    [Obsolete]
    public class ObjectMessageItemInfoBuilder : MessageItemInfoBuilder
    {
        /// <summary>
        /// 消息模板信息
        /// </summary>
        public MessageTemplateInfo MessageTemplateInfo { get; private set; }
        /// <summary>
        /// 消息渠道模板
        /// </summary>
        public MessageTemplateChannelInfo TemplateChannelInfo { get; private set; }

        /// <summary>
        /// 构造消息数据构造器
        /// </summary>
        /// <param name="sendMessageInfo">消息发送实体</param>
        /// <param name="messageTemplateInfo">消息模板信息</param>
        /// <param name="templateChannelInfo">消息渠道模板</param>
        public ObjectMessageItemInfoBuilder(SendMessageInfo sendMessageInfo, MessageTemplateInfo messageTemplateInfo, MessageTemplateChannelInfo templateChannelInfo)
            : base(sendMessageInfo)
        {
            this.MessageTemplateInfo = messageTemplateInfo;
            this.TemplateChannelInfo = templateChannelInfo;
        }

        /// <summary>
        /// 创建消息数据项
        /// </summary>
        public override List<MessageItemInfo> CreateMessageItems(Context ctx, Kingdee.BOS.BusinessEntity.MessageCenter.MessageItemData messageItemData)
        {
            // Form metadata for the send info's object type is loaded first, on every call. When
            // the load does not return a FormMetadata, formMetadata is null and SubSystem falls
            // back to the send info's value below.
            FormMetadata formMetadata = ServiceFactory.GetMetaDataService(ctx).Load(ctx, SendMessageInfo.ObjectTypeId, true) as FormMetadata;
            List<MessageItemInfo> messageItemInfos = new List<MessageItemInfo>();
            var varValues = this.MessageVariableValueCollection;
            // Only when no values were preset are they resolved from the record.
            // messageItemData.Data is treated as the business record, and this.MessageVariables
            // lists the variables to fill, so SetMessageVariables must have been called on this
            // path.
            if (varValues == null)
            {
                // 创建变量赋值器
                var varParser = new BusinessMessageVariableParser(messageItemData.Data as DynamicObject, formMetadata);
                // 如果当前语言区域不为空，那么就设置给变量解析器的域值格式器
                if (varParser.FiledValueFormatter != null)
                {
                    // The context's region is handed to the field formatter so that field values
                    // are formatted for that region.
                    varParser.FiledValueFormatter.Region = ctx.Region;
                }

                // 变量赋值
                varValues = varParser.GetMessageVariableValueCollection(this.MessageVariables, messageItemData);

            }

            // Receivers are checked only after values are resolved, so the metadata load and
            // variable parsing still run when there are no receiver ids.
            if (ListUtils.IsEmpty(this.ReceivderIds))
            {
                return messageItemInfos;
            }
            foreach (var id in this.ReceivderIds)
            {
                // Every item receives the same resolved values. ObjectTypeId comes from the send
                // info cast to ObjectSendMessageInfo, and SubSystem prefers the loaded metadata's
                // SubSystemId.
                messageItemInfos.Add(new MessageItemInfo()
                {
                    Data = varValues,
                    MessageTemplateInfo = this.MessageTemplateInfo,
                    MessageTemplateChannelInfo = this.TemplateChannelInfo,
                    MsgTemplateId = this.MessageTemplateInfo.Id,
                    MsgType = this.SendMessageInfo.MsgType,
                    ReceiverId = id,
                    ObjectTypeId = ((ObjectSendMessageInfo)this.SendMessageInfo as ObjectSendMessageInfo).ObjectTypeId,
                    Id = 0,
                    MessageChannel = TemplateChannelInfo.MessageChannel,
                    MsgLevel = this.SendMessageInfo.Level,
                    MsgSettingId = this.SendMessageInfo.MsgSettingId,
                    SenderId = this.SendMessageInfo.SenderId,
                    SubSystem = formMetadata == null ? this.SendMessageInfo.SubSystem : formMetadata.SubSystemId,
                    TopClass = this.SendMessageInfo.TopClass,
                    HandleTag = this.SendMessageInfo.HandleTag,
                    MsgLinkId = this.SendMessageInfo.LinkPKId
                });
            }
            return messageItemInfos;
        }
    }
}
