/*
 * Builds the display data for simple-text messages in the message center: the remind element shown
 * in a list, the form to open for details, and the popup shown when a message bar item is clicked.
 * Each method picks the first template channel whose MessageChannel matches the message's own, and
 * lets an operate-type channel decide the style. Titles and contents longer than 2000 characters
 * are cut to 1999. Level colour, label and auto-close time come from a MessageLevelSwitch built on
 * the message level.
 */
using System;
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Util;
using System.Linq;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.MessageShow;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.App.MessageCenter.MessageShow
{
    /// <summary>
    /// 简单文本类型消息展示
    /// </summary>
    public class SimpleTextMessageShowPlugin : AbstractMessageShowPlugin
    {
        /// <summary>
        /// 填充单条消息
        /// </summary>
        /// <param name="messageItemEntityInfo"></param>
        /// <param name="ctx"></param>
        public override MessageItemRemindElement BuildMessageItemRemindElement(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            MessageItemRemindElement item = new MessageItemRemindElement();
            // Key is the message id as text; the other builders use the same id string.
            item.Key = messageItemEntityInfo.Id.ToString();

            string title = string.Empty;
            if (messageItemEntityInfo.Title != null)
            {
                title = messageItemEntityInfo.Title.ToString() ?? string.Empty;
            }
            // Example: a 2500-character title becomes its first 1999 characters, while a title of
            // exactly 2000 characters is kept whole.
            if (title.Length > 2000)
            {
                title = title.Substring(0, 1999);
            }
            item.Content = title;
            // A type of 0 or less leaves Title unset here.
            if (messageItemEntityInfo.MessageType > 0)
            {
                MessageCenterMessageTypeSwitch msgTypeSwitch = new MessageCenterMessageTypeSwitch((MessageCenterMessageType)messageItemEntityInfo.MessageType);
                item.Title = msgTypeSwitch.GetTypeTitleName();
            }
            // Level is cast to MessageLevel only to read the colour and label; the raw level
            // number is still copied to item.Level.
            MessageLevelSwitch levelSwitch = new MessageLevelSwitch((MessageLevel)messageItemEntityInfo.Level);
            item.Level = messageItemEntityInfo.Level;
            item.LevelColor = levelSwitch.LevelForegroundColor;
            item.LevelContent = levelSwitch.LevelTitle;
            // The callback stays on unless a link-content message has a blank LinkUrl.
            item.IsCallbackUrl = true;

            MessageTemplateChannelInfo channelInfo = null;
            if (messageTemplateInfo != null && !ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                // Only the first channel whose MessageChannel equals the message's is used. With
                // no template or no channels, channelInfo stays null.
                channelInfo = messageTemplateInfo.ChannelInfos.FirstOrDefault(c => c.MessageChannel == messageItemEntityInfo.MessageChannel);
            }
            if (channelInfo != null)
            {
                if (channelInfo is OperateMessageTemplateChannelInfo)
                {
                    var operateInfo = channelInfo as OperateMessageTemplateChannelInfo;

                    MesssageItemStyle newsStyle;
                    // The integer is parsed through its string form, so a numeric string parses
                    // even when no enum member has that value. A failed parse leaves MsgStyle
                    // untouched.
                    if (Enum.TryParse(operateInfo.OperateNewsType.ToString(), out newsStyle))
                    {
                        item.MsgStyle = newsStyle;
                    }

                    if (operateInfo.ImageBytes != null)
                    {
                        item.ImageBase64 = operateInfo.ImageBytes.ToBase64();
                    }
                    // For link content, the full Content and Title replace the truncated title and
                    // the type name, without the 2000-character cut.
                    if (operateInfo.OperateNewsType == (int)MesssageItemStyle.LinkContet)
                    {
                        item.Content = ObjectUtils.GetString(messageItemEntityInfo.Content);
                        item.Title = ObjectUtils.GetString(messageItemEntityInfo.Title);

                        // This cast requires the link-content channel to be a
                        // SimpleTextTemplateChannelInfo; any other operate type throws
                        // InvalidCastException here.
                        var textInfo = (SimpleTextTemplateChannelInfo)operateInfo;
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(textInfo.LinkUrl))
                        {
                            item.IsCallbackUrl = false;
                        }
                    }
                }
            }
            else
            {
                // Only a missing channel forces the default style. A matching channel that is not
                // operate-type leaves MsgStyle as constructed.
                item.MsgStyle = MesssageItemStyle.Default;
            }
            return item;
        }

        /// <summary>
        /// 填充消息详细的展示定义
        /// </summary>
        /// <param name="messageItemEntityInfo">消息实体</param>
        /// <returns>拓展消息详细返回值</returns>
        public override MessageItemDetailShowParameter BuildDetailShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // Picks the detail form by priority: announcement style, then the two report styles,
            // then a channel with table variables, otherwise the plain item form. Every result
            // passes the message id as msgId, and a null message gives null.
            if (messageItemEntityInfo == null)
            {
                return null;
            }
            if (messageTemplateInfo != null && !ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                MessageTemplateChannelInfo channelInfo = messageTemplateInfo.ChannelInfos.FirstOrDefault(c => c.MessageChannel == messageItemEntityInfo.MessageChannel);
                if (channelInfo != null)
                {
                    if (channelInfo is OperateMessageTemplateChannelInfo)
                    {
                        var operateInfo = channelInfo as OperateMessageTemplateChannelInfo;

                        // 移动直接打开公告
                        if (operateInfo.OperateNewsType == (int)MesssageItemStyle.AdContet)
                        {
                            MessageItemDetailShowParameter adDetailShowParameter = new MessageItemDetailShowParameter();
                            adDetailShowParameter.Id = messageItemEntityInfo.Id.ToString();
                            adDetailShowParameter.ShowFormId = "BAS_MESSAGEGGTCSHOW";
                            adDetailShowParameter.ShowFromParas = new Dictionary<string, string>();
                            adDetailShowParameter.ShowFromParas.Add("msgId", messageItemEntityInfo.Id.ToString());

                            return adDetailShowParameter;
                        }
                        else if (operateInfo.OperateNewsType == (int)MesssageItemStyle.ReportNewTemplate || operateInfo.OperateNewsType == (int)MesssageItemStyle.ReportNew)
                        {
                            MessageItemDetailShowParameter adDetailShowParameter = new MessageItemDetailShowParameter();
                            adDetailShowParameter.Id = messageItemEntityInfo.Id.ToString();
                            adDetailShowParameter.ShowFormId = "BAS_MESSAGEYYSHOW";
                            adDetailShowParameter.ShowFromParas = new Dictionary<string, string>();
                            adDetailShowParameter.ShowFromParas.Add("msgId", messageItemEntityInfo.Id.ToString());

                            return adDetailShowParameter;
                        }
                    }

                    // 判断是否有表格类型的变量(有则是表格类型消息其余均为简单文本消息)
                    MessageVariableCollection tableDataVariables = channelInfo.GetTableMessageVariables();
                    if (!ListUtils.IsEmpty(tableDataVariables))
                    {
                        MessageItemDetailShowParameter tableDetailShowParameter = new MessageItemDetailShowParameter();
                        tableDetailShowParameter.Id = messageItemEntityInfo.Id.ToString();
                        tableDetailShowParameter.ShowFormId = "BAS_MESSAGEITEMTBHOW";
                        tableDetailShowParameter.ShowFromParas = new Dictionary<string, string>();
                        tableDetailShowParameter.ShowFromParas.Add("msgId", messageItemEntityInfo.Id.ToString());
                        return tableDetailShowParameter;
                    }
                }
            }

            // Reached when there is no template, no channels, no matching channel, or no table
            // variables.
            MessageItemDetailShowParameter detailShowParameter = new MessageItemDetailShowParameter();
            detailShowParameter.Id = messageItemEntityInfo.Id.ToString();
            detailShowParameter.ShowFormId = "BAS_MESSAGEITEMSHOW";
            detailShowParameter.ShowFromParas = new Dictionary<string, string>();
            detailShowParameter.ShowFromParas.Add("msgId", messageItemEntityInfo.Id.ToString());

            return detailShowParameter;
        }

        /// <summary>
        /// 消息按钮点击消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo"></param>
        /// <param name="messageTemplateInfo"></param>
        /// <returns></returns>
        public override MessageBarItemClickShowParameter BuildBarItemClickShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // Popup parameters are returned only for operate-type channels whose style is
            // ReportNew or LinkContet; every other case returns null.
            MessageItemRemindElement item = new MessageItemRemindElement();
            item.Key = messageItemEntityInfo.Id.ToString();

            string title = string.Empty;
            if (messageItemEntityInfo.Title != null)
            {
                title = messageItemEntityInfo.Title ?? string.Empty;
            }
            if (title.Length > 2000)
            {
                title = title.Substring(0, 1999);
            }
            item.Content = title;
            if (messageItemEntityInfo.MessageType > 0)
            {
                MessageCenterMessageTypeSwitch msgTypeSwitch = new MessageCenterMessageTypeSwitch((MessageCenterMessageType)messageItemEntityInfo.MessageType);
                item.Title = msgTypeSwitch.GetTypeTitleName();
            }

            MessageTemplateChannelInfo channelInfo = null;
            if (messageTemplateInfo != null && !ListUtils.IsEmpty(messageTemplateInfo.ChannelInfos))
            {
                channelInfo = messageTemplateInfo.ChannelInfos.FirstOrDefault(c => c.MessageChannel == messageItemEntityInfo.MessageChannel);
            }
            // The as operator yields null for a missing channel or for one that is not
            // operate-type, which leads to the final null return.
            OperateMessageTemplateChannelInfo operateInfo = channelInfo as OperateMessageTemplateChannelInfo;

            MessageLevelSwitch levelSwitch = new MessageLevelSwitch((MessageLevel)messageItemEntityInfo.Level);
            item.Level = messageItemEntityInfo.Level;
            item.LevelColor = levelSwitch.LevelForegroundColor;
            item.LevelContent = levelSwitch.LevelTitle;
            item.IsCallbackUrl = true;
            item.ObjectTypeId = null;

            if (operateInfo != null)
            {
                MesssageItemStyle newsStyle;
                // When parsing fails, TryParse leaves newsStyle at the enum's zero value, and the
                // switch below still runs on that value.
                if (Enum.TryParse(operateInfo.OperateNewsType.ToString(), out newsStyle))
                {
                    item.MsgStyle = newsStyle;
                }

                switch (newsStyle)
                {
                    case MesssageItemStyle.ReportNew:
                    case MesssageItemStyle.LinkContet:
                        {
                            // Without content, the truncated title stays as the popup text.
                            if (messageItemEntityInfo.Content != null)
                            {
                                // 返回 计划执行结果详情、消息测试、有链接的纯文本、外部链接消息，点击右侧弹出显示详细内容
                                title = messageItemEntityInfo.Content ?? string.Empty;
                                if (title.Length > 2000)
                                {
                                    title = title.Substring(0, 1999);
                                }
                            }
                            item.Content = title;

                            if (operateInfo.ImageBytes != null)
                            {
                                item.ImageBase64 = operateInfo.ImageBytes.ToBase64();
                            }

                            // The popup parameters start from the element's own fields; the keys
                            // below are then set on this JSON object.
                            JSONObject jsonPara = item.ToParas();
                            // Per the comment, 0 means the popup never closes and -1 keeps the
                            // default.
                            jsonPara["autocloseinterval"] = levelSwitch.LevelAutocloseinterval;// 消息关闭时间-0永远不关闭,-1默认不关闭

                            // 外部消息过滤成卡片头部加粗字体
                            if (messageItemEntityInfo.MessageType == 5)
                            {
                                jsonPara["autocloseinterval"] = 0;
                                jsonPara["content"] = string.Format("官方：{0}", item.Content);
                                jsonPara["msgForeColor"] = "#3863FF";
                            }

                            return new MessageBarItemClickShowParameter()
                            {
                                Id = messageItemEntityInfo.Id.ToString(),
                                Paras = jsonPara
                            };
                        }
                    // Any other style that parsed, or the zero value left by a failed parse, gets
                    // no popup.
                    default:
                        return null;
                }
            }

            return null;
        }
    }
}
