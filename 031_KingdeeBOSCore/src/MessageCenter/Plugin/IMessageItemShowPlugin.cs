namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    /// <summary>
    /// 消息显示插件
    /// 用于构建前端显示消息的相关信息，比如弹窗需要弹出的卡片的信息等
    /// 替换原接口IMessageItemShowPlugin2，主要变化消息详情和营销管理强相关，去掉IMessageItemShowPlugin2的方法解绑相关逻辑，并将两个方法的入参通过入参类封装，保证后续有变化，入参类继续增加，避免接口再次变更
    /// </summary>
    public interface IMessageItemShowPlugin
    {
        /// <summary>
        /// 构建消息提醒配置
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        /// <param name="messageItemEntityInfo">消息详情</param>
        /// <param name="messageTemplateInfo">消息模板</param>
        MessageItemRemindElement BuildMessageItemRemindElement(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo);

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

        /// <summary>
        /// 构建卡片点击跳转入参
        /// </summary>
        MessageBarItemClickShowParameter BuildBarItemClickShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo);
    }
}
