using System;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 消息统计效验时使用的数据模型
    /// </summary>
    public class WarnMsgStatisticModel
    {
        /// <summary>
        /// 消息总数
        /// </summary>
        public int TotalAmt { get; set; }

        /// <summary>
        /// 已读数量
        /// </summary>
        public int ReadedAmt { get; set; }

        /// <summary>
        /// 未读数量
        /// </summary>
        public int UnReadedAmt { get; set; }

        /// <summary>
        /// 获取发送时间
        /// </summary>
        public DateTime GetAmtTime { get; set; }
    }
}
