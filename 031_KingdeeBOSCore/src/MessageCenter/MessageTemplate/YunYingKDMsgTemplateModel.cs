/*
 * Plain data models describing a message template: its id, number, name and object, with one
 * entity per channel kind and a wrapper for an array of template guids. None of them holds any
 * logic.
 */
using Kingdee.BOS.Core.MessageCenter.Messageset;

namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    /// <summary>
    /// Top-level template model; each channel entity property is a separate model class defined
    /// below.
    /// </summary>
    public class YunYingKDMsgTemplateModel
    {
        public string MsgTemplateId { get; set; }
        public string MsgTemplateNumber { get; set; }
        public string MsgTemplateName { get; set; }
        public string ObjectId { get; set; }

        public YunYingKDMsgTemplateMsgModel MsgEntity { get; set; }
        public YunYingKDMailTemplateMsgModel MailEntity { get; set; }
        public YunYingKDLightAppTemplateMsgModel LightAppEntity { get; set; }
        public YunYingKDOperateTemplateMsgModel OperateNewsEntity { get; set; }
    }

    /// <summary>
    /// Carries only the text content of the message channel entity.
    /// </summary>
    public class YunYingKDMsgTemplateMsgModel
    {
        public string MsgContent { get; set; }
    }

    /// <summary>
    /// Carries the mail title and mail content as strings.
    /// </summary>
    public class YunYingKDMailTemplateMsgModel
    {
        public string MailTitle { get; set; }
        public string MailContent { get; set; }
    }

    /// <summary>
    /// Carries the style, title, content and link URL as strings.
    /// </summary>
    public class YunYingKDLightAppTemplateMsgModel
    {
        public string LightAppStyle { get; set; }
        public string LightAppTitle { get; set; }
        public string LightAppContent { get; set; }
        public string LightAppLinkUrl { get; set; }
    }

    /// <summary>
    /// Carries strings for several sections, each with its own content or image and link URL.
    /// </summary>
    public class YunYingKDOperateTemplateMsgModel
    {
        public string OperateNewsType { get; set; }
        public string OperateNewsTitle { get; set; }
        public string OperateNewContent { get; set; }
        public string OperateNewsLinkUrl { get; set; }
        public string OperateBannerContent { get; set; }
        public string OperateBannerLinkUrl { get; set; }

        public string OperateShowFormImage { get; set; }
        public string OperateShowFormLinkUrl { get; set; }

        public string OperateMenuBarTitle { get; set; }
        public string OperateMenuBarContent { get; set; }
        public string OperateMenuBarLinkUrl { get; set; }
    }

    /// <summary>
    /// Holds only an array of template guid strings under msg_template_guids.
    /// </summary>
    public class YunYingMsgTemplateIds
    {
        public string[] msg_template_guids { get; set; }
    }
}
