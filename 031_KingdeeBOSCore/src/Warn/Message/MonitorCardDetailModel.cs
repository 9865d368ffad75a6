/*
 * Holds one monitor card entry for a user: entry id, sequence, card type, card name and a
 * parameter string.
 */
namespace Kingdee.BOS.Core.Warn.Message
{
    public class MonitorCardDetailModel
    {
        public long UserId { get; set; }

        public long EntryId { get; set; }

        public int Seq { get; set; }

        public string CardType { get; set; }

        public string CardName { get; set; }

        public string Parameter { get; set; }
    }
}
