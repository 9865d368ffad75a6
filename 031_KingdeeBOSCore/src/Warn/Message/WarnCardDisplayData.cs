/*
 * Plain data holders for a stored warning card record, with its IDs, owning user, creation time,
 * warning ID and level, processing and merge status and data string, plus a list type for many
 * such records.
 */
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class WarnCardDisplayData
    {
        public long Id { get; set; }
        public string FidMsgID { get; set; }

        public string Data { get; set; }

        public long UserId { get; set; }

        public DateTime CreateTime { get; set; }

        public string WarnId { get; set; }

        public string MessageID { get; set; }

        public int WarnLevel { get; set; }

        public int ProcessStatus { get; set; }
        public int MegerStatus { get; set; }
    }
    /// <summary>
    /// 预警卡片消息数据集合
    /// </summary>
    public class WarnCardDisplayDataCollection:List<WarnCardDisplayData>
    {
        public WarnCardDisplayDataCollection()
        {
        }
    }
}
