/*
 * Two plain holders: a monitor card with its id, sequence, card type, name and parameter text, and
 * a titled group that lists such cards.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MainConsole
{
    public class MonitorCardInfo
    {
        public int Id { get; set; }
        public int Seq { get; set; }
        public string CardTypeId { get; set; }
        public string CardName { get; set; }
        public string Parameter { get; set; }
    }

    public class MonitorBussinessInfo
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public List<MonitorCardInfo> CardList { get; set; }
    }
}
