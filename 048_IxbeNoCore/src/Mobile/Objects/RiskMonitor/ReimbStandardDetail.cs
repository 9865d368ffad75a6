using System;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 报销标准明细
    /// </summary>
    public class  ReimbStandardDetail
    {
        /// <summary>
        /// 酒店住宿
        /// </summary>
        public bool IsOverHotel { get; set; }

        /// <summary>
        /// 差旅补贴
        /// </summary>
        public bool IsOverSubsidy { get; set; }


        /// <summary>
        /// 酒店住宿超标金额
        /// </summary>
        public decimal HotelOverAmount { get; set; }

        /// <summary>
        /// 差旅补贴超标金额
        /// </summary>
        public decimal SubsidyOverAmount { get; set; }

        /// <summary>
        /// 行次
        /// </summary>
        public int ScheduleNo { get; set; }

        /// <summary>
        /// 差旅人员
        /// </summary>
        public long TravelerId { get; set; }

        /// <summary>
        /// 差旅人员
        /// </summary>
        public string TravelerName { get; set; }

        /// <summary>
        /// 起始地点
        /// </summary>
        public string TraveStartSite { get; set; }

        /// <summary>
        /// 结束地点
        /// </summary>
        public string TraveEndSite { get; set; }

        /// <summary>
        /// 差旅起始日期
        /// </summary>
        public DateTime TraveStartDate { get; set; }

        /// <summary>
        /// 差旅结束日期
        /// </summary>
        public DateTime TraveEndDate { get; set; }

        /// <summary>
        /// 地区
        /// </summary>
        public long TravelAreaId { get; set; }
    }
}
