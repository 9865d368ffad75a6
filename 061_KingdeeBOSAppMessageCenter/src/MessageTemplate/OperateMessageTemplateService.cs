/*
 * Builds the channel settings of an operations back-office message template from a saved template
 * data object. GetMessageTemplateInfo calls four channel builders. Each builder reads only the
 * first row of its own entry collection and copies id, template id, channel type, texts, localized
 * values and link into a channel object. It marks the content valid only when the required texts
 * are non-blank, and passes valid texts to the base class's ParseFieldVariable. Table-style
 * layouts also get column variables from a separate sub-entry collection through
 * ParseTabListFieldVariable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate.Mobile;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 消息模版（运营后台）服务
    /// </summary>
    public class OperateMessageTemplateService : MessageTemplateService, IOperateMessageTemplateService
    {
        /// <summary>
        /// Mutates and returns the same template object, and ctx is not read. Channels are appended
        /// in the fixed order notice center, light app, short message, mail. A builder that returns
        /// null because it has no entry row leaves that channel out. ChannelInfos must already
        /// exist, and entries already in it are kept.
        /// </summary>
        public override MessageTemplateInfo GetMessageTemplateInfo(Context ctx, MessageTemplateInfo messageTemplateInfo, DynamicObject objData)
        {
            MessageTemplateChannelInfo infoNoticeCenter = SetMsgChannelByNoticeCenter(messageTemplateInfo, objData);
            if (infoNoticeCenter != null) messageTemplateInfo.ChannelInfos.Add(infoNoticeCenter);
            MessageTemplateChannelInfo infoLightApp = SetMsgChannelByLightApp(messageTemplateInfo, objData);
            if (infoLightApp != null) messageTemplateInfo.ChannelInfos.Add(infoLightApp);
            MessageTemplateChannelInfo infoMsg = SetMsgChannelByMsg(messageTemplateInfo, objData); ;
            if (infoMsg != null) messageTemplateInfo.ChannelInfos.Add(infoMsg);
            MessageTemplateChannelInfo infoMail = SetMsgChannelByMail(messageTemplateInfo, objData);
            if (infoMail != null) messageTemplateInfo.ChannelInfos.Add(infoMail);
            return messageTemplateInfo;
        }

        /// <summary>
        /// Returns null when BAS_OPERATENEWSENTRY has no rows; otherwise only row 0 is used and
        /// later rows are ignored. The style code in FOPERATENEWSTYPE decides which fields are
        /// read.
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByNoticeCenter(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            OperateMessageTemplateChannelInfo channelInfo = null;
            // objData must carry this entry collection, because the cast is applied before the row
            // count is checked.
            DynamicObjectCollection entryColl = (DynamicObjectCollection)objData["BAS_OPERATENEWSENTRY"];
            if (entryColl.Count > 0)
            {
                DynamicObject entryRow = entryColl[0];
                channelInfo = new OperateMessageTemplateChannelInfo();
                // Convert.ToInt32 yields 0 for a null field value.
                channelInfo.OperateNewsType = Convert.ToInt32(entryRow["FOPERATENEWSTYPE"]);
                channelInfo.Id = Convert.ToString(entryRow["Id"]);
                channelInfo.TempId = msgTemplateInfo.Id;
                channelInfo.MessageChannel = (int)MessageChannelType.MessageCenter;
                // An unknown style code falls to default and still returns the channel with only
                // its id, template id and channel type set, so the caller adds it.
                switch (channelInfo.OperateNewsType)
                {
                    // News and Notice share one layout, and both need a title and a body.
                    case (int)OperateMessageTemplateNoticeCenterStyleType.News:
                    case (int)OperateMessageTemplateNoticeCenterStyleType.Notice:
                        channelInfo.Title = Convert.ToString(entryRow["FOPERATENEWSTITLE"]);
                        channelInfo.Content = Convert.ToString(entryRow["FOPERATENEWCONTENT"]);
                        // The as cast leaves the localized copy null when the field does not hold
                        // a LocaleValue, while the plain Title and Content are still filled.
                        channelInfo.Title_L = entryRow["FOPERATENEWSTITLE"] as LocaleValue;
                        channelInfo.Content_L = entryRow["FOPERATENEWCONTENT"] as LocaleValue;
                        // Convert.ToString turns a null field into an empty string, so Trim cannot
                        // throw here. A title of "  " with any body gives IsValidContent false,
                        // and no variables are parsed.
                        if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim())  && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                        {
                            channelInfo.IsValidContent = true;
                            List<string> noticeTexts = new List<string>();
                            noticeTexts.Add(channelInfo.Title);
                            noticeTexts.Add(channelInfo.Content);
                            // The title goes before the content in the list handed to the parser.
                            channelInfo.BusInfoMessageVariables = ParseFieldVariable(noticeTexts);
                        }
                        else
                        {
                            channelInfo.IsValidContent = false;
                        }
                        channelInfo.LinkUrl = Convert.ToString(entryRow["FOperateNewsLinkUrl"]);
                        break;
                    // Banner has no title. Validity depends on the banner body alone, and the link
                    // is read whether or not the body is blank.
                    case (int)OperateMessageTemplateNoticeCenterStyleType.Banner:
                        channelInfo.Content = Convert.ToString(entryRow["FOPERATEBANNERCONTENT"]);
                        channelInfo.Content_L = entryRow["FOPERATEBANNERCONTENT"] as LocaleValue;
                        channelInfo.LinkUrl = Convert.ToString(entryRow["FOPERATEBANNERLINKURL"]);
                        if (!string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                        {
                            channelInfo.IsValidContent = true;
                            List<string> bannerTexts = new List<string>();
                            bannerTexts.Add(channelInfo.Content);
                            channelInfo.BusInfoMessageVariables = ParseFieldVariable(bannerTexts);
                        }
                        else
                        {
                            channelInfo.IsValidContent = false;
                        }
                        break;
                    // ShowForm carries only a link and an image; this branch sets neither
                    // IsValidContent nor any variables.
                    case (int)OperateMessageTemplateNoticeCenterStyleType.ShowForm:
                        channelInfo.LinkUrl = Convert.ToString(entryRow["FOPERATESHOWFORMLINKURL"]);
                        if (entryRow["FOPERATESHOWFORMIMAGE"] != null)
                        {
                            // A value that is not a byte array becomes null through the as cast.
                            channelInfo.ImageBytes = entryRow["FOPERATESHOWFORMIMAGE"] as byte[];
                        }
                        break;
                    // Func follows the banner rule, using its own body and link fields.
                    case (int)OperateMessageTemplateNoticeCenterStyleType.Func:
                        channelInfo.Content = Convert.ToString(entryRow["FOPERATEFUNCCONTENT"]);
                        channelInfo.Content_L = entryRow["FOPERATEFUNCCONTENT"] as LocaleValue;
                        channelInfo.LinkUrl = Convert.ToString(entryRow["FOPERATEFUNCLINKURL"]);
                        if (!string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                        {
                            channelInfo.IsValidContent = true;
                            List<string> funcTexts = new List<string>();
                            funcTexts.Add(channelInfo.Content);
                            channelInfo.BusInfoMessageVariables = ParseFieldVariable(funcTexts);
                        }
                        else
                        {
                            channelInfo.IsValidContent = false;
                        }
                        break;
                    // TabList reuses the News title and body fields and the same validity rule,
                    // then adds column variables.
                    case (int)OperateMessageTemplateNoticeCenterStyleType.TabList:
                        channelInfo.Title = Convert.ToString(entryRow["FOPERATENEWSTITLE"]);
                        channelInfo.Content = Convert.ToString(entryRow["FOPERATENEWCONTENT"]);
                        channelInfo.Title_L = entryRow["FOPERATENEWSTITLE"] as LocaleValue;
                        channelInfo.Content_L = entryRow["FOPERATENEWCONTENT"] as LocaleValue;
                        if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                        {
                            channelInfo.IsValidContent = true;
                            List<string> noticeTexts = new List<string>();
                            noticeTexts.Add(channelInfo.Title);
                            noticeTexts.Add(channelInfo.Content);
                            channelInfo.BusInfoMessageVariables = ParseFieldVariable(noticeTexts);
                        }
                        else
                        {
                            channelInfo.IsValidContent = false;
                        }
                        // Column rows come from BAS_OPERATEENTRYENTITY on objData, not from the
                        // entry row. They are parsed for every TabList template, even when
                        // IsValidContent is false, and the three field names are passed in that
                        // order.
                        DynamicObjectCollection tableEntryColl = (DynamicObjectCollection)objData["BAS_OPERATEENTRYENTITY"];
                        channelInfo.TabListBusInfoMessageVariables = ParseTabListFieldVariable(tableEntryColl, "FOperateFieldId", "FOperateSumType", "FOperateColumnWidth");
                        break;
                    default:
                        break;
                }
            }
            return channelInfo;
        }

        /// <summary>
        /// Same pattern for the short-message channel, tagged MessageChannelType.Mobile. It returns
        /// null when BAS_MSGENTRY is empty; otherwise it uses row 0 only, and the body alone
        /// decides validity.
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByMsg(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MsgMessageTemplateChannelInfo channelInfo = null;
            DynamicObjectCollection entryColl = (DynamicObjectCollection)objData["BAS_MSGENTRY"];
            if (entryColl.Count > 0)
            {
                DynamicObject entryRow = entryColl[0];
                channelInfo = new MsgMessageTemplateChannelInfo();
                channelInfo.Id = Convert.ToString(entryRow["Id"]);
                channelInfo.TempId = msgTemplateInfo.Id;
                channelInfo.MessageChannel = (int)MessageChannelType.Mobile;
                channelInfo.Content = Convert.ToString(entryRow["FMsgContent"]);
                channelInfo.Content_L = entryRow["FMsgContent"] as LocaleValue;
                if (!string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                {
                    channelInfo.IsValidContent = true;
                    List<string> msgTexts = new List<string>();
                    msgTexts.Add(channelInfo.Content);
                    channelInfo.BusInfoMessageVariables = ParseFieldVariable(msgTexts);
                }
                else
                {
                    channelInfo.IsValidContent = false;
                }
            }

            return channelInfo;
        }

        /// <summary>
        /// Mail needs both subject and body to be valid, and both go to the parser with the subject
        /// first.
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByMail(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MailMessageTemplateChannelInfo channelInfo = null;
            DynamicObjectCollection entryColl = (DynamicObjectCollection)objData["BAS_MAILENTRY"];
            if (entryColl.Count > 0)
            {
                DynamicObject entryRow = entryColl[0];
                channelInfo = new MailMessageTemplateChannelInfo();
                channelInfo.Id = Convert.ToString(entryRow["Id"]);
                channelInfo.TempId = msgTemplateInfo.Id;
                channelInfo.MessageChannel = (int)MessageChannelType.Mail;
                channelInfo.Title = Convert.ToString(entryRow["FMailTitle"]);
                channelInfo.Content = Convert.ToString(entryRow["FMailContent"]);
                channelInfo.Title_L = entryRow["FMailTitle"] as LocaleValue;
                channelInfo.Content_L = entryRow["FMailContent"] as LocaleValue;
                if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                {
                    channelInfo.IsValidContent = true;
                    List<string> mailTexts = new List<string>();
                    mailTexts.Add(channelInfo.Title);
                    mailTexts.Add(channelInfo.Content);
                    channelInfo.BusInfoMessageVariables = ParseFieldVariable(mailTexts);
                }
                else
                {
                    channelInfo.IsValidContent = false;
                }
                // Column variables are parsed from BAS_MAILENTRYENTITY only when the channel's
                // MailStyle equals Security.
                if(channelInfo.MailStyle == (int)MessageTemplateMailStyleType.Security)
                {
                    DynamicObjectCollection secEntryColl = (DynamicObjectCollection)objData["BAS_MAILENTRYENTITY"];
                    channelInfo.TabListBusInfoMessageVariables = ParseTabListFieldVariable(secEntryColl, "FFieldId", "FMailSumType", "FMailColumnWidth");
                }
            }
            return channelInfo;
        }

        /// <summary>
        /// Returns null when BAS_LIGHTAPPENTRY is empty. Otherwise row 0 supplies the style, title,
        /// body and link, and validity needs both title and body.
        /// </summary>
        protected override MessageTemplateChannelInfo SetMsgChannelByLightApp(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            OperateMessageTemplateLightAppChannelInfo channelInfo = null;
            DynamicObjectCollection entryColl = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRY"];
            if (entryColl.Count > 0)
            {
                DynamicObject entryRow = entryColl[0];
                channelInfo = new OperateMessageTemplateLightAppChannelInfo();
                channelInfo.OperateStyleType = Convert.ToInt32(entryRow["FLightAppStyle"]);
                channelInfo.Id = Convert.ToString(entryRow["Id"]);
                channelInfo.TempId = msgTemplateInfo.Id;
                channelInfo.MessageChannel = (int)MessageChannelType.LightApp;
                channelInfo.Title = Convert.ToString(entryRow["FLightAppTitle"]);
                channelInfo.Content = Convert.ToString(entryRow["FLightAppContent"]);
                channelInfo.Title_L = entryRow["FLightAppTitle"] as LocaleValue;
                channelInfo.Content_L = entryRow["FLightAppContent"] as LocaleValue;
                if (!string.IsNullOrWhiteSpace(channelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(channelInfo.Content.Trim()))
                {
                    channelInfo.IsValidContent = true;
                    List<string> lightAppTexts = new List<string>();
                    lightAppTexts.Add(channelInfo.Title);
                    lightAppTexts.Add(channelInfo.Content);
                    channelInfo.BusInfoMessageVariables = ParseFieldVariable(lightAppTexts);
                }
                else
                {
                    channelInfo.IsValidContent = false;
                }
                // Only the TabList style gets column variables, and they are sorted by row
                // sequence instead of staying in the parser's order.
                if(channelInfo.OperateStyleType == (int)OperateMessageTemplateLightAppStyleType.TabList)
                {
                    DynamicObjectCollection tableEntryColl = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRYENTITY"];
                    // Maps each row's field key, read through the FLightAppFieldId reference
                    // object, to its Seq. ToDictionary throws ArgumentException when two rows
                    // point at the same field key, and a null FLightAppFieldId fails on the
                    // FFieldKey lookup.
                    var orderedDic = tableEntryColl.OrderBy(x => x["Seq"]).ToDictionary(x => Convert.ToString(((DynamicObject)x["FLightAppFieldId"])["FFieldKey"]), x => Convert.ToInt32(x["Seq"]));
                    var busVar = ParseTabListFieldVariable(tableEntryColl, "FLightAppFieldId", "FLightAppSumType", "FLightAppColumnWidth");
                    // Reorders the parsed variables by the Seq of their FieldKey. For example, row
                    // A with Seq 2 and row B with Seq 1 give the map {A:2, B:1}, so parsed [A, B]
                    // becomes [B, A]. A FieldKey missing from the map throws KeyNotFoundException.
                    channelInfo.TabListBusInfoMessageVariables = busVar.OrderBy(x => orderedDic[x.FieldKey]).ToList();
                }
                // The link is read for every light-app style, after the tab-list step.
                channelInfo.LinkUrl = Convert.ToString(entryRow["LightAppLinkUrl"]);
            }

            return channelInfo;
        }
    }   
}
