/*
 * Turns a batch of business records into message items for the channels that a message template
 * offers. The template's channels are narrowed to the ones the send info selects, and their
 * variables are merged into one collection. A single TemplateChannelMessageItemBuilder is reused
 * for all records. For each record, and each data item derived from it, plain and table variable
 * values are resolved and handed to that builder, and the resulting items accumulate in one
 * collection.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.MessageCenter.Message.Builder;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Message.Builder
{
    /// <summary>
    /// 批量消息的实体信息构造类
    /// </summary>
    public class BatchObjectChannelBuilder : MessageItemObjectChannelBuilder
    {
        /// <summary>
        /// 实体对象消息生成器构造
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="objectMessageSendInfo"></param>
        /// <param name="formMeta">业务对象元数据信息</param>
        public BatchObjectChannelBuilder(Context ctx, ObjectMessageSendInfo objectMessageSendInfo, FormMetadata formMeta)
            : base(ctx, objectMessageSendInfo, formMeta)
        {
        }

        /// <summary>
        /// Returns an empty collection when no records are given; otherwise the result holds the
        /// items of all records in record order. msgTemplateInfo must be non-null whenever records
        /// are supplied, because its channels are read next.
        /// </summary>
        public MessageItemInfoChannelCollection CreateMessageItemInfoChannelCollection(DynamicObject[] objectDatas, MessageTemplateInfo msgTemplateInfo)
        {
            MessageItemInfoChannelCollection infoCollection = new MessageItemInfoChannelCollection();
            if (ListUtils.IsEmpty(objectDatas))
            {
                return infoCollection;
            }
            // 获取用户选择的消息通道
            int[] selectedChannels = ((AbstractMessageSendInfo)this.ObjectMessageSendInfo).Channels;

            var channelInfos = msgTemplateInfo.ChannelInfos;

            // When the send info selects channels, only template channels in that selection that
            // also report valid content are kept; with no selection the template's full channel
            // list is used unchanged. Example: selection {1, 3} with template channels 1, 2 and 3,
            // where channel 3 has invalid content, leaves only channel 1.
            if (!ListUtils.IsEmpty(selectedChannels))
            {
                // 去除未选择的消息通道
                channelInfos = channelInfos
                .Where(c => selectedChannels.Contains(c.MessageChannel) && c.IsValidContent)
                .ToList();
            }

            var channelBuilder = new TemplateChannelMessageItemBuilder(this.Context, ObjectMessageSendInfo, channelInfos)
            {
                MessageTemplateInfo = msgTemplateInfo,
                ObjFormMeta = ObjFormMeta
            };
            // Variables of all kept channels are merged once, before the record loop, so the same
            // collection drives value resolution for every record and every channel.
            MessageVariableCollection varCollection = new MessageVariableCollection();
            foreach (MessageTemplateChannelInfo channelInfo in channelInfos)
            {
                var tempVarCollection = channelInfo.GetMessageVariables();
                tempVarCollection = SetBusinessFieldVariables(tempVarCollection, ObjFormMeta.BusinessInfo);
                varCollection.Merge(tempVarCollection);
            }

            foreach (DynamicObject dataObject in objectDatas)
            {
                if (DynamicObjectUtils.Contains(dataObject, "id"))
                {
                    // PkId on the send info is overwritten for each record, so the steps that
                    // follow for this record see its key.
                    ObjectMessageSendInfo.PkId = ObjectUtils.GetString(dataObject["Id"]);
                }

                // One record can yield several data items; each is resolved and built
                // independently below.
                var dataCollection = this.CreateMessageDataCollection(Context, ObjFormMeta, dataObject, varCollection);
                foreach (var itemData in dataCollection)
                {
                    // 创建变量赋值器
                    var varParser = new BusinessMessageVariableParser(dataObject, ObjFormMeta);
                    // 如果当前语言区域不为空，那么就设置给变量解析器的域值格式器
                    if (varParser.FiledValueFormatter != null)
                    {
                        varParser.FiledValueFormatter.Region = this.Context.Region;
                    }

                    // 创建分录变量赋值器
                    var tableVarParser = new BusinessTableMessageVariableParser(dataObject, ObjFormMeta);

                    // 变量赋值
                    var varValues = varParser.GetMessageVariableValueCollection(varCollection, itemData);
                    var itemInfos = channelBuilder.CreateMessageItems(tableVarParser, varCollection, varValues, itemData);
                    // Data items that produce no messages are skipped rather than added to the
                    // result.
                    if (ListUtils.IsEmpty(itemInfos))
                    {
                        continue;
                    }

                    infoCollection.AddMessageItemInfos(itemInfos);
                }
            }

            return infoCollection;
        }
    }
}
