/*
 * Supplies what a message detail page needs to show the message's table: the column descriptions
 * and the data rows. Both are read through MessageItemReader using the message's content id. The
 * columns come from the template channel that matches the message channel, and the rows come from
 * the data stored for that channel.
 */
using System;
using System.Linq;
using System.Text;
using Kingdee.BOS.MessageCenter.Contracts;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.MessageCenter.Message;

namespace Kingdee.BOS.App.MessageCenter
{
    /// <summary>
    /// 消息内容服务
    /// </summary>
    public class MessageContentService : IMessageContentService
    {
        /// <summary>
        /// 获取消息变量显示信息，用于在详情页面显示
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo"></param>
        /// <returns></returns>
        public MessageVariableDisplayInfoCollection GetMessageVariableDisplayInfoCollection(Context ctx, MessageItemEntityInfo messageItemEntityInfo)
        {
            MessageVariableDisplayInfoCollection variableInfoCollection = new MessageVariableDisplayInfoCollection();
            MessageItemReader msgItemReader = new MessageItemReader(ctx);
            MessageTemplateInfo msgTemplateInfo = msgItemReader.GetMessageTemplateInfo(messageItemEntityInfo.MsgConentId, messageItemEntityInfo.MsgTempResultId);
            // A missing template, or one with no channels, gives an empty collection rather than
            // null, so callers can always enumerate the result.
            if (msgTemplateInfo == null || ListUtils.IsEmpty(msgTemplateInfo.ChannelInfos))
            {
                return variableInfoCollection;
            }

            BusinessInfo tempBill = null;
            var tempFromId = msgTemplateInfo.ObjectTypeId;
            // When the template names an object type, its form metadata is loaded so that columns
            // can take their captions from the business fields. If the load yields no form
            // metadata, the variables keep their own names.
            if (!StringUtils.IsEmpty(tempFromId))
            {
                var metdataService = Kingdee.BOS.Contracts.ServiceFactory.GetMetaDataService(ctx);
                var formMeta = metdataService.Load(ctx, tempFromId, true) as FormMetadata;
                if (formMeta != null)
                {
                    tempBill = formMeta.BusinessInfo;
                }
            }
            //消息只会有一个通知渠道
            MessageTemplateChannelInfo channelInfo = msgTemplateInfo.ChannelInfos.FirstOrDefault(c => c.MessageChannel == messageItemEntityInfo.MessageChannel);
            // Only the first channel matching the message channel is used; if none matches, the
            // result is also an empty collection.
            if (channelInfo == null)
            {
                return variableInfoCollection;
            }

            MessageVariableCollection tableMessageVariables = channelInfo.GetTableMessageVariables();
            foreach (MessageVariable messageVariable in tableMessageVariables)
            {
                var displayInfo = MessageVariableDisplayInfo.Convert(messageVariable);
                variableInfoCollection.Add(displayInfo);

                if (tempBill != null)
                {
                    //栏目名称改成对应字段的名称
                    var field = tempBill.GetField(messageVariable.FieldKey);
                    // A field found on the form replaces the column name, marks decimal fields
                    // through IsDecimal and is attached to the display info.
                    if (field != null)
                    {
                        displayInfo.Name = field.Name.ToString();
                        if (field is DecimalField)
                        {
                            displayInfo.IsDecimal = true;
                        }
                        displayInfo.Field = field;
                    }
                }
            }
            return variableInfoCollection;
        }

        /// <summary>
        /// 获取消息业务数据，主要用于消息详情的表格数据显示
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo"></param>
        /// <returns></returns>
        public DataTableKeyValueCollection GetMessageDataTableCollection(Context ctx, MessageItemEntityInfo messageItemEntityInfo)
        {
            MessageItemReader msgItemReaderSer = new MessageItemReader(ctx);
            // Rows are looked up by content id together with channel, so each channel's data is
            // read separately.
            DataTableKeyValueCollection dataKeyValueCol = msgItemReaderSer.GetDataTableKeyValueCollection(messageItemEntityInfo.MsgConentId, messageItemEntityInfo.MessageChannel);
            return dataKeyValueCol;
        }
    }
}
