/*
 * Stores the display content for message-center messages and then signals that they are ready.
 * Items are grouped by MessageCenterUtils.GroupByData, and each group yields one content row built
 * from its first item. That row carries the title and content after simple-text template merging,
 * variable replacement and truncation, and the group's items have their Title (and for one operate
 * type, Content) rewritten from the same values. All rows are written in one call before
 * MessageNotifyHandler is given the groups.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.DependencyInjection;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.App.MessageCenter.Data;

namespace Kingdee.BOS.App.MessageCenter.Channel
{
   /// <summary>
   /// 消息中心渠道
   /// </summary>
   public class MessageCenterChannel : IMessageChannel
    {
        public MessageSendResult SendMessage(Context ctx, MessageItemInfo messageItem)
        {
            var the_sendResult = this.SendMessage(ctx, new List<MessageItemInfo> { messageItem }).FirstOrDefault();
            return the_sendResult;
        }

        /// <summary>
        /// No per-item results are added to the returned collection, so the single-item overload
        /// above returns null from FirstOrDefault.
        /// </summary>
        public MessageSendResultCollection SendMessage(Context ctx, List<MessageItemInfo> messageItems)
        {
            MessageSendResultCollection the_sendResultCollection = new MessageSendResultCollection();

            the_sendResultCollection.IsSuccessed = true;

            // 2052 is used when the context has no user locale. The locale is only applied when
            // wrapping merged template content in a LocaleValue.
            int userLocale = 2052;//中文
            if (ctx.UserLocale != null)
            {

                userLocale = ctx.UserLocale.LCID;

            }

            //消息分组,转传递task对应
            var groupedList = MessageCenterUtils.GroupByData(messageItems);
            List<MessageItemContentInfo_L> messageItemContentInfo_Ls = new List<MessageItemContentInfo_L>();
            foreach (var groupItem in groupedList)
            {
                var the_messageItem = groupItem.MessageItemInfos.FirstOrDefault();
                //模板
                var the_messageTemplateInfo = the_messageItem.MessageTemplateInfo;
                //渠道模板
                var the_templateChannelInfo = the_messageItem.MessageTemplateChannelInfo;

                LocaleValue the_title = the_messageItem.Title;
                // Content falls back to the title when the first item has no content.
                LocaleValue the_content = the_messageItem.Title;
                if (the_messageItem.Content != null)
                {
                    the_content = the_messageItem.Content;
                }
                if (the_templateChannelInfo != null && the_templateChannelInfo is SimpleTextTemplateChannelInfo)
                {

                    //消息中心渠道
                    var the_messageCenterChannelInfo = the_templateChannelInfo as SimpleTextTemplateChannelInfo;
                    if (the_messageCenterChannelInfo.IsMergeContent)
                    {
                        the_content = new LocaleValue(the_messageCenterChannelInfo.MergeContent, userLocale);
                    }
                    //替换消息变量
                    the_title = MessageVariableHelper.ReplaceByMessageVariableValue(the_title, groupItem.Data);

                    the_content = MessageVariableHelper.ReplaceByMessageVariableValue(the_content, groupItem.Data);
                    // The link is stored under "_ThirdLink" on the first item's Data only, and
                    // only when that Data is not null.
                    if (!StringUtils.IsEmpty(the_messageCenterChannelInfo.LinkUrl) && the_messageItem.Data != null)
                    {
                        the_messageItem.Data.Set("_ThirdLink", the_messageCenterChannelInfo.LinkUrl);
                    }
                }

                // Caps are applied after variable replacement, so the 500 and 2000 limits count
                // the final text.
                the_title = MessageUtils.SubString(the_title, 500);
                the_content = MessageUtils.SubString(the_content, 2000);
                var the_messageItemContentInfo_L = new MessageItemContentInfo_L
                {
                    DataId = the_messageItem.MsgContentId,
                    Content = the_content,
                    Title = the_title
                };
                
                //合并通知卡片的title和content到消息推送,改为内容消息化时使用title原信息；
                foreach (var messageItem in groupItem.MessageItemInfos)
                {
                     
                    // Every item in the group gets the group content as its Title. Only
                    // operate-type 6 with valid content gets both Content and Title from the group
                    // values.
                    messageItem.Title = the_content;
                    if (the_templateChannelInfo is OperateMessageTemplateChannelInfo && the_templateChannelInfo.IsValidContent)
                    {
                        var the_operateChannelInfo = the_templateChannelInfo as OperateMessageTemplateChannelInfo;
                        if (the_operateChannelInfo.OperateNewsType == 6)
                        {
                            messageItem.Content = the_content;
                            messageItem.Title = the_title;
                        }

                    }
                    
                }

               

                messageItemContentInfo_Ls.Add(the_messageItemContentInfo_L);
            }
            //写入消息详细内容
            var the_messageCenterWriter = new MessageItemWriter(ctx);
            // Content rows are written before the notification below, so any handler reacting to
            // it can find the stored content.
            the_messageCenterWriter.AddMessageItemContentInfo_Ls(messageItemContentInfo_Ls);

            LogHelper.Debug("MessageCenterChannel SendMessage IsSuccessed and AddMessageItemContentInfo", null);

            //发送前通知需要发送消息（目前主要给单据转消息使用）
            if (!ListUtils.IsEmpty(groupedList))
            {
                var messageNotify = new MessageNotifyHandler();
                messageNotify.NotifyMessageItems(ctx, groupedList);
            }

            return the_sendResultCollection;
        }
    }
}
