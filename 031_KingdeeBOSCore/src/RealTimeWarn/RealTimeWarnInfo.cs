using System.Collections.Generic;

namespace Kingdee.BOS.Core.RealTimeWarn
{
    /// <summary>
    /// Warning headline with its level and detail lines.
    /// </summary>
    public class RealTimeWarnInfo
    {
        /// <summary>
        /// 预警标题
        /// </summary>
        public string HeadLine { get; set; }

        /// <summary>
        /// 预警级别
        /// </summary>
        public int HeadLevel { get; set; }
        /// <summary>
        /// 预警详情
        /// </summary>
        public List<RealTimeWarnDetail> WarnDetail { get; set; }
    }
}
