/*
 * Values are fixed explicitly from 1 to 5. No member has 0, so default(MessageTemplateType) has no
 * name.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 消息模板类型（模板记录的FType）：公共模板为4（公共模板服务只为类型4建渠道），其余按所列次序编号
    /// </summary>
    public enum MessageTemplateType
    {
        MsgTemplateType_BusinessNotice = 1,
        MsgTemplateType_BusinessWarn = 2,
        MsgTemplateType_OperaNotice = 3,
        MsgTemplateType_Public = 4,
        MsgTemplateType_OperaWarn = 5
    }
}
