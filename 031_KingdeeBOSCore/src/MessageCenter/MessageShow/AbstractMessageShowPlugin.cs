/*
 * Supplies the default behaviour for message-item show plugins, which subclasses override per
 * message type. Three of the builders return null, and the red-dot link builder opens a fixed list
 * form keyed by the message's id. Each method takes its own arguments and keeps no state, so they
 * can be called in any order.
 */
using Kingdee.BOS.Core.MessageCenter.Plugin;

namespace Kingdee.BOS.Core.MessageCenter.MessageShow
{
    public abstract class AbstractMessageShowPlugin : IMessageItemShowPlugin
    {
        /// <summary>
        /// 构造桌面提醒的提醒元素
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo"></param>
        /// <param name="messageTemplateInfo"></param>
        /// <returns></returns>
        public virtual MessageItemRemindElement BuildMessageItemRemindElement(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // The base implementation ignores ctx and both info arguments and returns null. A
            // remind element exists only when a subclass overrides this.
            return null;
        }

        /// <summary>
        /// 消息中心：构造一个打开消息中心消息列表窗体时所需要的参数,可以按照当前业务逻辑扩展构造出不同的参数类型.
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageItemInfo">消息中心的数据信息</param>
        /// <returns></returns>
        public virtual RedDotLinkPopParameter BuildRedDotLinkShowPopParameter(Context ctx, MessageItemInfo messageItemInfo)
        {          
                // messageItemInfo must not be null, because its Id is read directly. The nested
                // initializer adds to the existing ShowFromParas collection, so an Id of 1001 is
                // passed to the form as "msgId" = "1001".
                return new RedDotLinkPopParameter()
                {
                    ShowFormId = "BAS_MESSAGEITEMSHOW",  //单据体格式消息中心列表窗体ID.
                    ShowFromParas = { { "msgId", messageItemInfo.Id.ToString() } }
                };    
        }

        /// <summary>
        /// 消息中心：构建一个打开消息中心详情展示窗体时所需要的参数,可以按照当前业务逻辑扩展构造出不同的参数类型.
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messageItemEntityInfo">消息的实体信息</param>
        /// <param name="messageTemplateInfo">实体详情类型的消息模板信息</param>
        /// <returns></returns>
        public virtual MessageItemDetailShowParameter BuildDetailShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // This returns null and reads none of its arguments. A detail-show parameter comes
            // only from an override.
            return null;
        }

        /// <summary>
        /// 构建消息栏项点击时的展示参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfo"></param>
        /// <param name="messageTemplateInfo"></param>
        /// <returns></returns>
        public virtual MessageBarItemClickShowParameter BuildBarItemClickShowParameter(Context ctx, MessageItemEntityInfo messageItemEntityInfo, MessageTemplateInfo messageTemplateInfo)
        {
            // As with the other hooks, this returns null unless a subclass overrides it.
            return null;
        }
    }
}
