/*
 * Builds the delivery channels of a public notice template (message type 4) from the entry
 * collections of a data object and appends them to the template's channel list.
 * GetMessageTemplateInfo calls the four channel builders in a fixed order: notice center, light
 * app, instant message, then mail. Each builder reads only the first row of its entry, fills in
 * the row id, the template id, a channel code and the texts, and flags whether the content is
 * usable. A builder returns null when its entry has no rows, and then no channel is added for it.
 * The template object passed in is changed in place and returned.
 */
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 公共通知模板服务
    /// </summary>
    public class PublicMessageTemplateService : MessageTemplateService, IPublicMessageTemplateService
    {
        /// <summary>
        /// 通过通知类型通知数据对象生成消息实体
        /// </summary>
        /// <param name="messageTemplateInfo">通知类型基础信息</param>
        /// <param name="objData">通知数据对象</param>
        public override MessageTemplateInfo GetMessageTemplateInfo(Context ctx, MessageTemplateInfo messageTemplateInfo, DynamicObject objData)
        {
            // Any other message type returns the template as it came in, with no channels added.
            if (!messageTemplateInfo.MsgType.Equals(4))
            {
                return messageTemplateInfo;
            }
            // The call order here sets the order of entries in ChannelInfos, with the notice
            // center first and mail last.
            MessageTemplateChannelInfo msgNoticeCenterChannelInfo = SetMsgChannelByNoticeCenter(messageTemplateInfo, objData);
            // Null means the entry had no rows. Channels with invalid content are not null, so
            // they are still added with IsValidContent set to false.
            if (msgNoticeCenterChannelInfo != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgNoticeCenterChannelInfo);
            }

            MessageTemplateChannelInfo msgLightAppChannelInfo = SetMsgChannelByLightApp(messageTemplateInfo, objData);
            if (msgLightAppChannelInfo != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgLightAppChannelInfo);
            }

            MessageTemplateChannelInfo msgMsgChannelInfo = SetMsgChannelByMsg(messageTemplateInfo, objData);
            if (msgMsgChannelInfo != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgMsgChannelInfo);
            }

            MessageTemplateChannelInfo msgMailChannelInfo = SetMsgChannelByMail(messageTemplateInfo, objData);
            if (msgMailChannelInfo != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgMailChannelInfo);
            }
            // This is the same instance that was passed in, now holding any added channels.
            return messageTemplateInfo;
        }

        /// <summary>
        /// 通知中心渠道
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByNoticeCenter(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            PublicMessageTemplateChannelInfo channelInfo = null;
            // Only the first row of this entry is used, and any further rows are ignored.
            var entity = (DynamicObjectCollection)objData["BAS_PUBLICNEWSENTRY"];
            // An empty entry yields null, so the caller skips this channel.
            if (entity.Count <= 0) return channelInfo;
            DynamicObject entityRow = entity[0];
            channelInfo = new PublicMessageTemplateChannelInfo();
            // Convert.ToString turns a null field into an empty string, so the Trim calls in the
            // validity check below do not throw on missing text.
            channelInfo.Id = Convert.ToString(entityRow["Id"]);
            channelInfo.TempId = msgTemplateInfo.Id;
            channelInfo.MessageChannel = (int)MessageChannelType.MessageCenter;
            channelInfo.Title = Convert.ToString(entityRow["FPublicNewsTitle"]);
            channelInfo.Content = Convert.ToString(entityRow["FPublicNewsContent"]);
            // The localized values are kept only when the field holds a LocaleValue; any other
            // type gives null through the as cast.
            channelInfo.Title_L = entityRow["FPublicNewsTitle"] as LocaleValue;
            channelInfo.Content_L = entityRow["FPublicNewsContent"] as LocaleValue;
            channelInfo.LinkUrl = Convert.ToString(entityRow["FPublicNewsLinkUrl"]);

            // Both title and content must contain non-whitespace text. For example, a title of "
            // " with content "Hi" gives IsValidContent false.
            if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
            {
                channelInfo.IsValidContent = true;
            }
            else
            {
                channelInfo.IsValidContent = false;
            }
            return channelInfo;
        }

        /// <summary>
        /// 即时讯通渠道
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByMsg(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MsgMessageTemplateChannelInfo channelInfo = null;
            // This is the same first-row pattern as the notice center channel, but it reads the
            // instant message entry.
            var entity = (DynamicObjectCollection)objData["BAS_MSGENTRY"];
            if (entity.Count <= 0) return channelInfo;
            DynamicObject entityRow = entity[0];
            channelInfo = new MsgMessageTemplateChannelInfo();
            channelInfo.Id = Convert.ToString(entityRow["Id"]);
            channelInfo.TempId = msgTemplateInfo.Id;
            // Instant messages are tagged with the Mobile channel code.
            channelInfo.MessageChannel = (int)MessageChannelType.Mobile;
            channelInfo.Content = Convert.ToString(entityRow["FMsgContent"]);
            channelInfo.Content_L = entityRow["FMsgContent"] as LocaleValue;
            // Only content is checked, because this channel has no title.
            if (!string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
            {
                channelInfo.IsValidContent = true;
                // 按照业务格式解析
                List<string> listMsg = new List<string>();
                listMsg.Add(channelInfo.Content);
                // Field variables are parsed only for valid content. An invalid channel keeps
                // whatever BusInfoMessageVariables the new object starts with.
                channelInfo.BusInfoMessageVariables = ParseFieldVariable(listMsg, false);
            }
            else
            {
                channelInfo.IsValidContent = false;
            }
            return channelInfo;
        }

        /// <summary>
        /// 邮件渠道
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByMail(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MailMessageTemplateChannelInfo channelInfo = null;
            // Mail reads the first row of its own entry, in the same way as the other channels.
            var entity = (DynamicObjectCollection)objData["BAS_MAILENTRY"];
            if (entity.Count <= 0) return channelInfo;
            DynamicObject entityRow = entity[0];
            channelInfo = new MailMessageTemplateChannelInfo();
            channelInfo.Id = Convert.ToString(entityRow["Id"]);
            channelInfo.TempId = msgTemplateInfo.Id;
            channelInfo.MessageChannel = (int)MessageChannelType.Mail;
            channelInfo.Title = Convert.ToString(entityRow["FMailTitle"]);
            channelInfo.Content = Convert.ToString(entityRow["FMailContent"]);
            channelInfo.Title_L = entityRow["FMailTitle"] as LocaleValue;
            channelInfo.Content_L = entityRow["FMailContent"] as LocaleValue;
            // Both subject and body must be non-blank for the mail channel to count as valid.
            if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
            {
                channelInfo.IsValidContent = true;
                // 按照业务格式解析
                List<string> listMsg = new List<string>();
                // The title goes first and the content second, so variables used in either the
                // subject or the body are collected in one parse.
                listMsg.Add(channelInfo.Title);
                listMsg.Add(channelInfo.Content);
                channelInfo.BusInfoMessageVariables = ParseFieldVariable(listMsg, false);
            }
            else
            {
                channelInfo.IsValidContent = false;
            }
            return channelInfo;
        }

        /// <summary>
        /// 轻应用渠道
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByLightApp(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            // The light app channel uses a separate info type from the Mobile namespace, which
            // carries a LinkUrl like the notice center channel.
            Kingdee.BOS.Core.MessageCenter.MessageTemplate.Mobile.PublicMessageTemplateLightAppChannelInfo channelInfo = null;
            var entity = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRY"];
            if (entity.Count <= 0) return channelInfo;
            DynamicObject entityRow = entity[0];
            channelInfo = new Kingdee.BOS.Core.MessageCenter.MessageTemplate.Mobile.PublicMessageTemplateLightAppChannelInfo();
            channelInfo.Id = Convert.ToString(entityRow["Id"]);
            channelInfo.TempId = msgTemplateInfo.Id;
            channelInfo.MessageChannel = (int)MessageChannelType.LightApp;
            channelInfo.Title = Convert.ToString(entityRow["FLightAppTitle"]);
            channelInfo.Content = Convert.ToString(entityRow["FLightAppContent"]);
            channelInfo.Title_L = entityRow["FLightAppTitle"] as LocaleValue;
            channelInfo.Content_L = entityRow["FLightAppContent"] as LocaleValue;

            // The light app title and content are checked the same way as the notice center ones.
            // No variable parsing is done for this channel.
            if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
            {
                channelInfo.IsValidContent = true;
            }
            else
            {
                channelInfo.IsValidContent = false;
            }
            // The link URL is set after the validity check, whatever its outcome, and does not
            // affect IsValidContent.
            channelInfo.LinkUrl = Convert.ToString(entityRow["LightAppLinkUrl"]);
            return channelInfo;
        }
    }
}
