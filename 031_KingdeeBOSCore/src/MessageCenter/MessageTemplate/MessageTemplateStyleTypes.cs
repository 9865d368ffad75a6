/*
 * Style choices for operating-message templates (notice center and light app), mail templates, and
 * information-center messages.
 */
namespace Kingdee.BOS.Core.MessageCenter.MessageTemplate
{
    /// <summary>
    /// 运营消息模板在消息中心的样式
    /// </summary>
    public enum OperateMessageTemplateNoticeCenterStyleType
    {
        /// <summary>
        /// No explicit values, so members count from 0 in order; News is 0 and TabList is 5.
        /// </summary>
        News,
        Notice,
        Banner,
        ShowForm,
        Func,
        TabList
    }

    /// <summary>
    /// 运营消息模板在轻应用的样式
    /// </summary>
    public enum OperateMessageTemplateLightAppStyleType
    {
        /// <summary>
        /// The lone member is 0 here, so it does not equal TabList of the notice-center enum.
        /// </summary>
        TabList
    }

    /// <summary>
    /// 邮件消息模板的样式
    /// </summary>
    public enum MessageTemplateMailStyleType
    {
        Security
    }

    /// <summary>
    /// 信息中心消息的样式
    /// </summary>
    public enum InformationCenterMsgStyleType
    {
        Merge
    }
}
