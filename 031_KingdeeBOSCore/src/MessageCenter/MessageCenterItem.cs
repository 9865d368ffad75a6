/*
 * Extends MessageInfo with one added member, a template identifier string.
 */
namespace Kingdee.BOS.Core.MessageCenter
{
    public class MessageCenterItem : MessageInfo
    {
        public string TemplateId { get; set; }
    }
}
