/*
 * Adds paging to a message query; by default the page starts at row 0 and holds 10 rows.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    [Serializable]
    public class MessagePagingQueryInfo: MessageQueryInfo
    {
        public MessagePagingQueryInfo()
        {
            RowCount = 10;
            StartRow = 0;
        }

        public int RowCount { get; set; }

        public int StartRow { get; set; }
    }
}
