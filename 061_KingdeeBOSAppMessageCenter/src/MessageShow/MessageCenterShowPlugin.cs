/*
 * Turns a message center item into the parameters for its red-dot link popup. The parameters hold
 * an optional external link read from the item's variable data, plus a fixed internal show form
 * that receives the item's Id. A private helper fetches the item's template information for
 * channel 1 through the template service resolved from the context.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageShow;
using Kingdee.BOS.Core.MessageCenter.Variable;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;


namespace Kingdee.BOS.App.MessageCenter.MessageShow
{
    /// <summary>
    /// 消息中心提醒列表显示插件
    /// </summary>
    public class MessageCenterShowPlugin
    {

        /// <summary>
        /// 构建红点摘要
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageCenterItem"></param>
        /// <returns></returns>
        public RedDotLinkPopParameter BuildRedDotLinkPopParameter(Context ctx, MessageCenterItem messageCenterItem)
        {
            RedDotLinkPopParameter linkPopPara = new RedDotLinkPopParameter();
            //第三方跳转
            MessageVariableValueCollection msgVarValues = messageCenterItem.Data;
            // Data may be null; then LinkUrl stays unset and only the internal form parameters are
            // filled.
            if (msgVarValues!=null)
            {
                string linkUrl = string.Empty;
                // LinkUrl is assigned only when the lookup reports success, so an absent
                // _ThirdLink value leaves the popup without an external link.
                if (msgVarValues.TrgGet("_ThirdLink", out linkUrl))
                {
                    linkPopPara.LinkUrl = linkUrl;
                }
            }

            //内部跳转，消息单据类型
            linkPopPara.ShowFormId = "BAS_MESSAGEITEMSHOW";
            // The same Id string goes to the show form as its msgId parameter and is stored as
            // MesId below, so the two stay in step.
            linkPopPara.ShowFromParas.Add("msgId", ObjectUtils.GetString(messageCenterItem.Id));
            //消息Id
            linkPopPara.MesId = ObjectUtils.GetString(messageCenterItem.Id);
            //消息类型    
            linkPopPara.MessageType = messageCenterItem.MessageType;
            //消息源单Id
            linkPopPara.MesSourceId = messageCenterItem.SourceId;
            return linkPopPara;
        }

        /// <summary>
        /// 获取消息模板通道
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageCenterItem"></param>
        /// <returns></returns>
        private MessageTemplateChannelInfo GetMessageTemplateChannelInfo(Context ctx,MessageCenterItem messageCenterItem)
        {
            // The template service is resolved per call from the given context and asked for
            // channel 1 of the item's TemplateId.
            IMessageTemplateService svr = ServiceFactory.GetService<IMessageTemplateService>(ctx);
            MessageTemplateChannelInfo chNoticeInfo = svr.GetMessageTemplateChannelInfo(ctx, messageCenterItem.TemplateId, 1);
            return chNoticeInfo;
        }
    }
}
