using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Args
{
    /// <summary>
    /// 满约退返计算的结果
    /// </summary>
    [Serializable]
    public class DiscountResult
    {
        /// <summary>
        /// Backing field for the lazily created list of detail results.
        /// </summary>
        private List<DiscountDetailResult> _discountDetail;
        /// <summary>
        /// 行号
        /// </summary>
        public int Row { get; set; }

        /// <summary>
        /// 总约定返利条件
        /// </summary>
        public decimal TotalDiscount { get; set; }

        /// <summary>
        /// 总约定返价条件
        /// </summary>
        public decimal TotalPriceDiscount { get; set; }

        /// <summary>
        /// 计算的分录结果
        /// </summary>
        public List<DiscountDetailResult> DiscountDetail
        {
            // Same lazy pattern as the argument lists: a null value is replaced by an empty list
            // on read, so consumers can iterate without a null check.
            get
            {
                if (_discountDetail == null)
                {
                    _discountDetail = new List<DiscountDetailResult>();
                }
                return _discountDetail;
            }
            set { _discountDetail = value; }
        }

        /// <summary>
        /// 影响折扣的核心属性KEY
        /// </summary>
        public string CoreFieldKey { get; set; }

        /// <summary>
        /// 满约退返方案内码
        /// </summary>
        public Int64 DiscountListId { get; set; }

    }

    /// <summary>
    /// 计算的分录结果
    /// </summary>
    [Serializable]
    public class DiscountDetailResult
    {
        /// <summary>
        /// 约定项目
        /// </summary>
        public string DiscountItem { get; set; }

        /// <summary>
        /// 方式
        /// </summary>
        public string DiscountType { get; set; }

        /// <summary>
        /// 依据
        /// </summary>
        public string DiscountAccording { get; set; }

        /// <summary>
        /// 计算模式
        /// </summary>
        public string ComputeMode { get; set; }

        /// <summary>
        /// 比率
        /// </summary>
        public decimal DiscountRate { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal AllAmount { get; set; }

        /// <summary>
        /// 约定返利/返价
        /// </summary>
        public decimal Discount { get; set; }

        /// <summary>
        /// 方向
        /// </summary>
        public string DiscountDirection { get; set; }

        /// <summary>
        /// 期末计算金额
        /// </summary>
        public decimal EndAmount { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 分录返利或分录返价分录ID
        /// </summary>
        public long DiscountEntryId { get; set; }

}
}
