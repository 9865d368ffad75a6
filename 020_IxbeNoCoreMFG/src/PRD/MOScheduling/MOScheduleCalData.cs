namespace IxbeNo.Core.MFG.PRD.MOScheduling
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 生产订单排程计算所需数据对象
    /// </summary>
    public class MOScheduleCalData
    {
        /// <summary>
        /// 排程计算开始时间 
        /// </summary>
        public DateTime CalStarDateTime { get; set; }

        /// <summary>
        /// 排程计算结束时间 
        /// </summary>
        public DateTime CalFinishDateTime { get; set; }

        /// <summary>
        /// 时间维度计算结果集（日期，产能，时长）
        /// </summary>
        public List<Tuple<DateTime, decimal, string>> DateInfoForCalLst { get; set; }
    }
}
