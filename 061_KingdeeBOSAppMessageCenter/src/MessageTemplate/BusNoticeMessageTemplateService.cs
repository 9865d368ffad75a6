/*
 * Builds the delivery channels of a business-notice message template from the template's data
 * object. GetMessageTemplateInfo calls four builders in a fixed order: notice center, light app,
 * mobile message, then mail. Each non-null result is appended to ChannelInfos, so that list's
 * order follows those calls. Each builder reads only the first row of its own entry collection and
 * returns null when that collection is empty. It copies title and content both as plain strings
 * and as LocaleValue, flags whether the text is usable, and extracts field variables through the
 * inherited ParseFieldVariable. When the style value is 2, it also parses table-list columns from
 * a sub-entity collection.
 */
using System;
using Kingdee.BOS;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    public class BusNoticeMessageTemplateService : MessageTemplateService, IBusNoticeMessageTemplateService
    {
        /// <summary>
        /// Mutates and returns the same instance it was given. Channels are appended to whatever
        /// ChannelInfos already holds rather than replacing it, and a channel whose entry
        /// collection is empty is simply left out.
        /// </summary>
        public override MessageTemplateInfo GetMessageTemplateInfo(Context ctx, MessageTemplateInfo messageTemplateInfo, DynamicObject objData)
        {

            var noticeCenterChannel = SetMsgChannelByNoticeCenter(messageTemplateInfo, objData);

            if (noticeCenterChannel != null)
            {
                messageTemplateInfo.ChannelInfos.Add(noticeCenterChannel);
            }

            var lightAppChannel = SetMsgChannelByLightApp(messageTemplateInfo, objData);
            if (lightAppChannel != null)
            {
                messageTemplateInfo.ChannelInfos.Add(lightAppChannel);
            }

            var msgChannel = SetMsgChannelByMsg(messageTemplateInfo, objData);
            if (msgChannel != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgChannel);
            }

            var mailChannel = SetMsgChannelByMail(messageTemplateInfo, objData);
            if (mailChannel != null)
            {
                messageTemplateInfo.ChannelInfos.Add(mailChannel);
            }
            return messageTemplateInfo;
        }

        protected override MessageTemplateChannelInfo SetMsgChannelByNoticeCenter(
            MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MessageTemplateChannelInfo templateInfo = null;
            // An empty collection means this channel is not configured. The resulting null tells
            // GetMessageTemplateInfo to skip it.
            var messageTemplateChannelCollection = (DynamicObjectCollection) objData["BAS_BUSNOTICENEWSENTRY"];
            if (messageTemplateChannelCollection.Count <= 0)
            {
                return templateInfo;
            }

            // Only the first row is used; any further rows in the entry collection are ignored.
            DynamicObject messageTemplateChannel = messageTemplateChannelCollection[0];
            var noticeCenterChannelInfo = new BusNoticeMessageTemplateChannelInfo();
            // Convert.ToInt32 turns a null field into 0. A missing style therefore never takes the
            // table-list branch below.
            noticeCenterChannelInfo.BusNoticeStyle = Convert.ToInt32(messageTemplateChannel["FBusNoticeType"]);
            noticeCenterChannelInfo.Id = Convert.ToString(messageTemplateChannel["Id"]);
            noticeCenterChannelInfo.TempId = msgTemplateInfo.Id;
            noticeCenterChannelInfo.MessageChannel = (int) MessageChannelType.MessageCenter;
            noticeCenterChannelInfo.Title = Convert.ToString(messageTemplateChannel["FBusNoticeTitle"]);
            noticeCenterChannelInfo.Content = Convert.ToString(messageTemplateChannel["FBusNoticeContent"]);
            // The `as` cast leaves Title_L null when the field does not hold a LocaleValue, while
            // Title still carries its string form.
            noticeCenterChannelInfo.Title_L = messageTemplateChannel["FBusNoticeTitle"] as LocaleValue;
            noticeCenterChannelInfo.Content_L = messageTemplateChannel["FBusNoticeContent"] as LocaleValue;
            // Convert.ToString maps a null field to an empty string, so Trim cannot throw here.
            // Both title and content must be non-blank: for example, title "  " with content "x"
            // marks the channel invalid, and no variables are parsed.
            if (!string.IsNullOrWhiteSpace(noticeCenterChannelInfo.Title.Trim()) &&
                !string.IsNullOrWhiteSpace(noticeCenterChannelInfo.Content.Trim()))
            {
                noticeCenterChannelInfo.IsValidContent = true;
                var strContentList = new List<string> {noticeCenterChannelInfo.Title, noticeCenterChannelInfo.Content};
                // Title and content are passed together, so variables found in either end up in
                // one combined list.
                noticeCenterChannelInfo.BusInfoMessageVariables = this.ParseFieldVariable(strContentList, false);
            }
            else
            {
                noticeCenterChannelInfo.IsValidContent = false;
            }

            // The table-list columns are parsed whenever the style is 2, whether or not
            // IsValidContent was set. They come from BAS_BUSNOTICEENTRYENTITY, using its field id,
            // sum type and column width columns.
            if (noticeCenterChannelInfo.BusNoticeStyle == 2)
            {
                var tabListEntity = (DynamicObjectCollection) objData["BAS_BUSNOTICEENTRYENTITY"];
                noticeCenterChannelInfo.TabListBusInfoMessageVariables = ParseTabListFieldVariable(tabListEntity, "FBusNoticeFieldId", "FBusNoticeSumType", "FBusNoticeColumnWidth", false);
            }
            return noticeCenterChannelInfo;
        }

        protected override MessageTemplateChannelInfo SetMsgChannelByMsg(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MessageTemplateChannelInfo templateInfo = null;
            var messageTemplateChannelCollection = (DynamicObjectCollection)objData["BAS_MSGENTRY"];
            // Same rule as the other builders: no row means no mobile channel.
            if (messageTemplateChannelCollection.Count <= 0) return templateInfo;

            DynamicObject messageTemplateChannel = messageTemplateChannelCollection[0];
            // The mobile channel has content but no title, so its validity depends on the content
            // alone.
            var shortMsgChannelInfo = new MsgMessageTemplateChannelInfo();
            shortMsgChannelInfo.Id = Convert.ToString(messageTemplateChannel["Id"]);
            shortMsgChannelInfo.TempId = msgTemplateInfo.Id;
            shortMsgChannelInfo.MessageChannel = (int)MessageChannelType.Mobile;
            shortMsgChannelInfo.Content = Convert.ToString(messageTemplateChannel["FMsgContent"]);
            shortMsgChannelInfo.Content_L =
                messageTemplateChannel["FMsgContent"] as LocaleValue;
            // A blank or null content leaves BusInfoMessageVariables unset and IsValidContent
            // false.
            if (!string.IsNullOrWhiteSpace(shortMsgChannelInfo.Content.Trim()))
            {
                shortMsgChannelInfo.IsValidContent = true;
                var strContentList = new List<string> { shortMsgChannelInfo.Content };
                shortMsgChannelInfo.BusInfoMessageVariables = ParseFieldVariable(strContentList, false);
            }
            else
            {
                shortMsgChannelInfo.IsValidContent = false;
            }

            return shortMsgChannelInfo;
        }
        
        protected override MessageTemplateChannelInfo SetMsgChannelByMail(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MessageTemplateChannelInfo templateInfo = null;
            var messageTemplateChannelCollection = (DynamicObjectCollection)objData["BAS_MAILENTRY"];
            if (messageTemplateChannelCollection.Count <= 0) return templateInfo;

            DynamicObject messageTemplateChannel = messageTemplateChannelCollection[0];
            var mailMsgChannelInfo = new MailMessageTemplateChannelInfo();
            // A null mail type becomes 0 here, which skips the table-list step at the end of this
            // method.
            mailMsgChannelInfo.MailStyle = Convert.ToInt32(messageTemplateChannel["FMAILTYPE"]);
            mailMsgChannelInfo.Id = Convert.ToString(messageTemplateChannel["Id"]);
            mailMsgChannelInfo.TempId = msgTemplateInfo.Id;
            mailMsgChannelInfo.MessageChannel = (int)MessageChannelType.Mail;
            mailMsgChannelInfo.Title = Convert.ToString(messageTemplateChannel["FMailTitle"]);
            mailMsgChannelInfo.Content = Convert.ToString(messageTemplateChannel["FMailContent"]);
            mailMsgChannelInfo.Title_L =
                messageTemplateChannel["FMailTitle"] as LocaleValue;
            mailMsgChannelInfo.Content_L =
                messageTemplateChannel["FMailContent"] as LocaleValue;
            // Both the mail title and the mail content must be non-blank for the channel to count
            // as valid.
            if (!string.IsNullOrWhiteSpace(mailMsgChannelInfo.Title.Trim()) &&
                !string.IsNullOrWhiteSpace(mailMsgChannelInfo.Content.Trim()))
            {
                mailMsgChannelInfo.IsValidContent = true;
                var strContentList = new List<string> { mailMsgChannelInfo.Title, mailMsgChannelInfo.Content };
                mailMsgChannelInfo.BusInfoMessageVariables = ParseFieldVariable(strContentList, false);
            }
            else
            {
                mailMsgChannelInfo.IsValidContent = false;
            }
            // The mail table list reads its field id from the FFieldId column, unlike the other
            // channels' prefixed column names.
            if (mailMsgChannelInfo.MailStyle == 2)
            {

                var tabListEntity = (DynamicObjectCollection)objData["BAS_MAILENTRYENTITY"];
                mailMsgChannelInfo.TabListBusInfoMessageVariables = 
                    ParseTabListFieldVariable(tabListEntity, "FFieldId", "FMailSumType", "FMailColumnWidth", false);
            }
            return mailMsgChannelInfo;
        }

        protected override MessageTemplateChannelInfo SetMsgChannelByLightApp(
            MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MessageTemplateChannelInfo templateInfo = null;
            var messageTemplateChannelCollection = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRY"];
            if (messageTemplateChannelCollection.Count <= 0)
            {
                return templateInfo;
            }

            DynamicObject messageTemplateChannel = messageTemplateChannelCollection[0];
            // The light-app channel reuses the notice-center info type but is tagged with the
            // LightApp channel value, and its style comes from FLightAppStyle.
            var lightAppChannelInfo = new BusNoticeMessageTemplateChannelInfo();
            lightAppChannelInfo.BusNoticeStyle = Convert.ToInt32(messageTemplateChannel["FLightAppStyle"]);
            lightAppChannelInfo.Id = Convert.ToString(messageTemplateChannel["Id"]);
            lightAppChannelInfo.TempId = msgTemplateInfo.Id;
            lightAppChannelInfo.MessageChannel = (int)MessageChannelType.LightApp;
            lightAppChannelInfo.Title = Convert.ToString(messageTemplateChannel["FLightAppTitle"]);
            lightAppChannelInfo.Content = Convert.ToString(messageTemplateChannel["FLightAppContent"]);
            lightAppChannelInfo.Title_L = messageTemplateChannel["FLightAppTitle"] as LocaleValue;
            lightAppChannelInfo.Content_L = messageTemplateChannel["FLightAppContent"] as LocaleValue;
            if (!string.IsNullOrWhiteSpace(lightAppChannelInfo.Title.Trim()) &&
                !string.IsNullOrWhiteSpace(lightAppChannelInfo.Content.Trim()))
            {
                lightAppChannelInfo.IsValidContent = true;
                var strContentList = new List<string> { lightAppChannelInfo.Title, lightAppChannelInfo.Content };
                lightAppChannelInfo.BusInfoMessageVariables = ParseFieldVariable(strContentList, false);
            }
            else
            {
                lightAppChannelInfo.IsValidContent = false;
            }

            if (lightAppChannelInfo.BusNoticeStyle == 2)
            {
                var tabListEntity = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRYENTITY"];
                var tabListBusInfoMessageVariables =
                    ParseTabListFieldVariable(tabListEntity, "FLightAppFieldId", "FLightAppSumType", "FLightAppColumnWidth", false);

                // Maps each row's field key (FFieldKey of the referenced FLightAppFieldId object)
                // to its Seq. ToDictionary throws if two rows reference the same field key. The
                // OrderBy before it has no effect on the lookups that follow.
                var orderedDic = tabListEntity.OrderBy(x => x["Seq"]).ToDictionary(x =>
                    Convert.ToString(((DynamicObject)x["FLightAppFieldId"])["FFieldKey"]), x => Convert.ToInt32(x["Seq"]));
                
                // Reorders the parsed columns by their row's Seq. For example, rows {A: Seq 1, B:
                // Seq 2} with a parsed list [B, A] give [A, B]. A parsed column whose FieldKey is
                // missing from the map raises KeyNotFoundException.
                lightAppChannelInfo.TabListBusInfoMessageVariables= tabListBusInfoMessageVariables.OrderBy(x=> orderedDic[x.FieldKey]).ToList();
            }
            return lightAppChannelInfo;
        }
    }
}
