/*
 * Filter for a message query: single or multiple type and channel codes, an optional time range, a
 * view status, a sort order and a message level.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    [Serializable]
    public class MessageQueryInfo
    {
        public int MsgType { get; set; }

        public int Channel { get; set; }

        public int[] MsgTypes { get; set; }

        public int[] Channels { get; set; }

        public DateTime? BeginTime { get; set; }

        public DateTime? EndTime { get; set; }

        public string ViewStatus { get; set; }

        public string OrderBy { get; set; }

        public int MsgLevel { get; set; }
    }
}
