/*
 * Records which information item was shown to which passport id, and when.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.InformationCenter
{
    public class ReceiveRecord
    {
        public int ID { get; set; }

        public int InformationId { get; set; }

        public string KDPassportId { get; set; }

        public DateTime ShowTime { get; set; }
    }
}
