/*
 * One notice delivery: ids for the item, message, receiver, sender and content, a template id, and
 * the shared payload that GroupByData groups on.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class NoticeMessageItem
    {
        public long Id { get; set; }

        public long MsgId { get; set; }

        public long ReceiverId { get; set; }

        public long SenderId { get; set; }

        public long ContentId { get; set; }

        public string TemplateId { get; set; }

        public MessageData Data { get; set; }
    }
}
