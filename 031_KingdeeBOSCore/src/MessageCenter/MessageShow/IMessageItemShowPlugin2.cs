using System;

namespace Kingdee.BOS.Core.MessageCenter.MessageShow
{
    /// <summary>
    /// 消息显示插件
    /// 用于构建前端显示消息的相关信息，比如弹窗需要弹出的卡片的信息等
    /// </summary>
    [Obsolete]
    public interface IMessageItemShowPlugin2
    {
        /// <summary>
        /// 构建消息提醒配置
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="messageItemInfo">消息信息</param>
        MessageItemRemindElement BuildMessageItemRemindElement(Context ctx, MessageItemInfo messageItemInfo);

        /// <summary>
        /// 构建红点链接穿透时，卡片弹出参数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="messageItemInfo">消息信息</param>
        RedDotLinkPopParameter BuildRedDotLinkShowPopParameter(Context ctx, MessageItemInfo messageItemInfo);

        /// <summary>
        /// 构建消息详情
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="messageItemEntityInfo">消息详情</param>
        /// <param name="messageTemplateInfo">消息模板</param>
        MessageItemDetailShowParameter BuildDetailShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo);
    }



}
