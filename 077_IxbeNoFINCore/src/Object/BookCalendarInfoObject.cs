using System;

namespace IxbeNo.FIN.Core.Object
{
    /// <summary>
    /// BookId is long but ID and AcctTableId are int, so the two identifiers have different ranges.
    /// </summary>
    [Serializable]
    public class BookCalendarInfoObject
    {
        /// <summary>
        /// 账簿内码
        /// </summary>
        public long BookId { get; set; }

        /// <summary>
        /// 启用年
        /// </summary>
        public int StartYear { get; set; }

        /// <summary>
        /// 启用期间
        /// </summary>
        public int StartPeriod { get; set; }

        /// <summary>
        /// 当前年
        /// </summary>
        public int CurrentYear { get; set; }

        /// <summary>
        /// 当前期间
        /// </summary>
        public int CurrentPeriod { get; set; }

        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 期间类型:0期间 1日期期间
        /// </summary>
        public int PeriodType { get; set; }

        /// <summary>
        /// 会计期间个数
        /// </summary>
        public int PeriodCount { get; set; }

        /// <summary>
        /// 表ID
        /// </summary>
        public int AcctTableId { get; set; }

        /// <summary>
        /// 账簿编码
        /// </summary>
        public string AcctBookNumber { get; set; }

    }
}
