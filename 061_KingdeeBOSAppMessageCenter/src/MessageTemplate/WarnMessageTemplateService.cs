/*
 * Builds the delivery channels of a warning message template from a platform data object.
 * GetMessageTemplateInfo calls four channel builders in turn (notice center, light app, mobile
 * message, mail). Each builder reads only the first row of its own entry collection and returns
 * null when that collection is empty. Otherwise it copies the ids, channel code, title and
 * content, marks the content valid when the required text is non-blank, and collects field
 * variables through the inherited ParseFieldVariable. The notice center, and the light app and
 * mail when their style is 2, also parse table column variables from a child entry through
 * ParseTabListFieldVariable.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageTemplate;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.MessageTemplate
{
    /// <summary>
    /// Overrides the base channel builders with warning-specific entry and field names; the parsing
    /// helpers it calls come from MessageTemplateService.
    /// </summary>
    public class WarnMessageTemplateService:MessageTemplateService,Kingdee.BOS.Contracts.MessageCenter.IWarnMessageTemplateService
    {
        /// <summary>
        /// Changes the passed template in place and returns that same object, appending to
        /// ChannelInfos without clearing it. The call order fixes the channel order: notice center,
        /// light app, mobile message, mail.
        /// </summary>
        public override MessageTemplateInfo GetMessageTemplateInfo(Context ctx, MessageTemplateInfo messageTemplateInfo, DynamicObject objData)
        {
            // 公告通知
            MessageTemplateChannelInfo msgTempInfoByNoticeCenter = this.SetMsgChannelByNoticeCenter(messageTemplateInfo, objData);
            // A null result means the entry collection had no rows, so that channel is left out of
            // the template.
            if (msgTempInfoByNoticeCenter != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgTempInfoByNoticeCenter);
            }
            // 轻應用
            MessageTemplateChannelInfo msgTempInfoByApp = this.SetMsgChannelByLightApp(messageTemplateInfo, objData);
            if (msgTempInfoByApp != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgTempInfoByApp);
            }
            // 轻消息
            MessageTemplateChannelInfo msgTempInfoByMsg = this.SetMsgChannelByMsg(messageTemplateInfo, objData);
            if (msgTempInfoByMsg != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgTempInfoByMsg);
            }
            // 邮件
            MessageTemplateChannelInfo msgTempInfoByMail = this.SetMsgChannelByMail(messageTemplateInfo, objData);
            if (msgTempInfoByMail != null)
            {
                messageTemplateInfo.ChannelInfos.Add(msgTempInfoByMail);
            }
            return messageTemplateInfo;
        }

        /// <summary>
        /// 获取消息中心的消息信息
        /// </summary>
        /// <param name="msgTemplateInfo">消息主信息</param>
        /// <param name="objData">平台数据对象</param>
        protected override MessageTemplateChannelInfo SetMsgChannelByNoticeCenter(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            WarnMessageTemplateChannelInfo msgChannelInfo = null;
            // Only row 0 of the entry is read; any further rows are ignored.
            DynamicObjectCollection warnNewsEntitys = (DynamicObjectCollection)objData["BAS_WARNNEWSENTRY"];
            if (warnNewsEntitys.Count <= 0)
            {
                return msgChannelInfo;
            }
            DynamicObject warnNewEntity = warnNewsEntitys[0];
            msgChannelInfo = new WarnMessageTemplateChannelInfo();
            // Convert.ToInt32 turns a null value into 0, so a missing type never takes the table
            // branch below.
            msgChannelInfo.WarnNewsType = Convert.ToInt32(warnNewEntity["FWarnNewsType"]);

            // Id is the entry row's id, while TempId links the channel back to its owning
            // template.
            msgChannelInfo.Id = Convert.ToString(warnNewEntity["Id"]);
            msgChannelInfo.TempId = msgTemplateInfo.Id;
            // The channel code is stored as an int, taken from the enum value's GetHashCode.
            msgChannelInfo.MessageChannel = MessageChannelType.MessageCenter.GetHashCode();

            // Convert.ToString turns null into an empty string, so the Trim calls below get a
            // string even when the field is unset.
            msgChannelInfo.Title = Convert.ToString(warnNewEntity["FWarnNewsTitle"]);
            msgChannelInfo.Content = Convert.ToString(warnNewEntity["FWarnNewContent"]);

            // The same fields are also kept as LocaleValue; the "as" cast leaves these null when
            // the stored value is not a LocaleValue.
            msgChannelInfo.Title_L = warnNewEntity["FWarnNewsTitle"] as LocaleValue;
            msgChannelInfo.Content_L = warnNewEntity["FWarnNewContent"] as LocaleValue;

            // Title and content must both be non-blank. For example, title "Stock low" with
            // content "   " sets IsValidContent to false and parses no variables.
            if (!string.IsNullOrWhiteSpace(msgChannelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(msgChannelInfo.Content.Trim()))
            {
                msgChannelInfo.IsValidContent = true;

                List<string> contentLst = new List<string>();
                contentLst.Add(msgChannelInfo.Title);
                contentLst.Add(msgChannelInfo.Content);

                // Title and content go in one list, so variables used in either one end up in a
                // single result.
                msgChannelInfo.BusInfoMessageVariables = this.ParseFieldVariable(contentLst);
            }
            else
            {
                msgChannelInfo.IsValidContent = false;
            }
            // 只有表格的才需要处理
            if (msgChannelInfo.WarnNewsType == 2)
            {
                // Each row of this child entry describes one table column; the three property
                // names tell the base parser where to read the field, summary type and column
                // width.
                DynamicObjectCollection warnNewEntityEntitys = (DynamicObjectCollection)objData["BAS_WARNNEWENTRYENTITY"];
                msgChannelInfo.TabListBusInfoMessageVariables = ParseTabListFieldVariable(warnNewEntityEntitys, "FWarnNewFieldId", "FWarnNewSumType", "FWarnNewColumnWidth");
            }
            return msgChannelInfo;
        }

        /// <summary>
        /// 获取消息中心的消息信息
        /// </summary>
        /// <param name="msgTemplateInfo">消息主信息</param>
        /// <param name="objData">平台数据对象</param>
        protected override MessageTemplateChannelInfo SetMsgChannelByMsg(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MsgMessageTemplateChannelInfo msgChannelInfo = null;
            // A mobile message has no title, so only the content decides whether it is valid.
            DynamicObjectCollection warnNewsEntitys = (DynamicObjectCollection)objData["BAS_MSGENTRY"];
            if (warnNewsEntitys.Count <= 0)
            {
                return msgChannelInfo;
            }
            var warnNewEntity = warnNewsEntitys[0];
            msgChannelInfo = new MsgMessageTemplateChannelInfo();
            msgChannelInfo.Id = Convert.ToString(warnNewEntity["Id"]);
            msgChannelInfo.TempId = msgTemplateInfo.Id;
            // The same single-row rule and null-on-empty result apply here as in the notice center
            // builder.
            msgChannelInfo.MessageChannel = MessageChannelType.Mobile.GetHashCode();
            msgChannelInfo.Content = Convert.ToString(warnNewEntity["FMsgContent"]);
            msgChannelInfo.Content_L = warnNewEntity["FMsgContent"] as LocaleValue;
            // For example, content "{FBillNo} overdue" is valid and is the only text scanned for
            // variables.
            if (!string.IsNullOrWhiteSpace(msgChannelInfo.Content.Trim()))
            {
                msgChannelInfo.IsValidContent = true;

                List<string> contentLst = new List<string>();
                contentLst.Add(msgChannelInfo.Content);

                msgChannelInfo.BusInfoMessageVariables = this.ParseFieldVariable(contentLst);
            }
            else
            {
                msgChannelInfo.IsValidContent = false;
            }
            return msgChannelInfo;
        }

        /// <summary>
        /// 获取消息中心的消息信息
        /// </summary>
        /// <param name="msgTemplateInfo">消息主信息</param>
        /// <param name="objData">平台数据对象</param>
        protected override MessageTemplateChannelInfo SetMsgChannelByMail(MessageTemplateInfo msgTemplateInfo, DynamicObject objData)
        {
            MailMessageTemplateChannelInfo msgChannelInfo = null;
            DynamicObjectCollection mailEntitys = (DynamicObjectCollection)objData["BAS_MAILENTRY"];
            if (mailEntitys.Count <= 0)
            {
                return msgChannelInfo;
            }
            var mailEntity = mailEntitys[0];
            msgChannelInfo = new MailMessageTemplateChannelInfo();
            msgChannelInfo.Id = Convert.ToString(mailEntity["Id"]);
            msgChannelInfo.TempId = msgTemplateInfo.Id;
            // Mail fills Title and Content like the notice center but adds MailStyle, which
            // selects the table branch below.
            msgChannelInfo.MessageChannel = MessageChannelType.Mail.GetHashCode();
            msgChannelInfo.Title = Convert.ToString(mailEntity["FMailTitle"]);
            msgChannelInfo.Content = Convert.ToString(mailEntity["FMailContent"]);
            msgChannelInfo.Title_L = mailEntity["FMailTitle"] as LocaleValue;
            msgChannelInfo.Content_L = mailEntity["FMailContent"] as LocaleValue;
            msgChannelInfo.MailStyle = Convert.ToInt32(mailEntity["FMAILTYPE"]);
            // As with the notice center, a blank mail title or blank body alone is enough to mark
            // the content invalid.
            if (!string.IsNullOrWhiteSpace(msgChannelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(msgChannelInfo.Content.Trim()))
            {
                msgChannelInfo.IsValidContent = true;

                List<string> contentLst = new List<string>();
                contentLst.Add(msgChannelInfo.Title);
                contentLst.Add(msgChannelInfo.Content);

                msgChannelInfo.BusInfoMessageVariables = this.ParseFieldVariable(contentLst);
            }
            else
            {
                msgChannelInfo.IsValidContent = false;
            }
            // MailStyle is read from the mail entry's FMAILTYPE field above.
            if (msgChannelInfo.MailStyle == 2)
            {
                // The mail child entry uses its own column property names, and this branch runs
                // only when MailStyle is 2.
                DynamicObjectCollection maillEntitryEntitys = (DynamicObjectCollection)objData["BAS_MAILENTRYENTITY"];
                msgChannelInfo.TabListBusInfoMessageVariables = ParseTabListFieldVariable(maillEntitryEntitys, "FFieldId", "FMailSumType", "FMailColumnWidth");
            }
            return msgChannelInfo;
        }

        /// <summary>
        /// 获取消息中心的消息信息
        /// </summary>
        /// <param name="msgTemplateInfo">消息主信息</param>
        /// <param name="objData">平台数据对象</param>
        protected override MessageTemplateChannelInfo SetMsgChannelByLightApp(MessageTemplateInfo msgTemplateInfo,
        DynamicObject objData)
        {
            WarnMessageTemplateChannelInfo msgChannelInfo = null;
            DynamicObjectCollection warnNewsEntitys = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRY"];
            if (warnNewsEntitys.Count <= 0)
            {
                return msgChannelInfo;
            }
            DynamicObject warnNewEntity = warnNewsEntitys[0];
            msgChannelInfo = new WarnMessageTemplateChannelInfo();
            // The light app reuses WarnMessageTemplateChannelInfo and stores its style in
            // WarnNewsType, so style 2 takes the same table branch.
            msgChannelInfo.WarnNewsType = Convert.ToInt32(warnNewEntity["FLightAppStyle"]);
            msgChannelInfo.Id = Convert.ToString(warnNewEntity["Id"]);
            msgChannelInfo.TempId = msgTemplateInfo.Id;
            msgChannelInfo.MessageChannel = MessageChannelType.LightApp.GetHashCode();
            msgChannelInfo.Title = Convert.ToString(warnNewEntity["FLightAppTitle"]);
            msgChannelInfo.Content = Convert.ToString(warnNewEntity["FLightAppContent"]);
            msgChannelInfo.Title_L = warnNewEntity["FLightAppTitle"] as LocaleValue;
            msgChannelInfo.Content_L = warnNewEntity["FLightAppContent"] as LocaleValue;
            // The validity rule and variable collection match the notice center builder, reading
            // the light app title and content fields instead.
            if (!string.IsNullOrWhiteSpace(msgChannelInfo.Title.Trim()) && !string.IsNullOrWhiteSpace(msgChannelInfo.Content.Trim()))
            {
                msgChannelInfo.IsValidContent = true;

                List<string> contentLst = new List<string>();
                contentLst.Add(msgChannelInfo.Title);
                contentLst.Add(msgChannelInfo.Content);

                msgChannelInfo.BusInfoMessageVariables = this.ParseFieldVariable(contentLst);
            }
            else
            {
                msgChannelInfo.IsValidContent = false;
            }
            // 只有表格的才需要处理
            if (msgChannelInfo.WarnNewsType == 2)
            {
                DynamicObjectCollection lightAppEntityEntitys = (DynamicObjectCollection)objData["BAS_LIGHTAPPENTRYENTITY"];
                var unOrderedList = ParseTabListFieldVariable(lightAppEntityEntitys, "FLightAppFieldId", "FLightAppSumType", "FLightAppColumnWidth");
                // Maps each row's field key, read from the referenced field object's FFieldKey, to
                // its Seq. ToDictionary throws if two rows share a field key. For example, rows
                // (Seq 3, FQty) and (Seq 1, FMaterial) give {FMaterial: 1, FQty: 3}.
                Dictionary<string, int> orderedDic = lightAppEntityEntitys.OrderBy(x => x["Seq"]).ToDictionary(x => Convert.ToString(((DynamicObject)x["FLightAppFieldId"])["FFieldKey"]), x => Convert.ToInt32((x["Seq"])));
                //按前端配置顺序排序
                msgChannelInfo.TabListBusInfoMessageVariables = unOrderedList.OrderBy(x => orderedDic[x.FieldKey]).ToList();
            }
            // When the style is not 2, TabListBusInfoMessageVariables is not set here.
            return msgChannelInfo;
        }


    }
}
