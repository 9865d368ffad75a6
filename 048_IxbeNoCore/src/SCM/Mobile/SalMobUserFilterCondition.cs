using System;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 用户自定义过滤条件
    /// </summary>
    [Serializable]
    public class SalMobUserFilterCondition
    {
        /// <summary>
        /// 状态
        /// </summary>
        public string DocumentStatus { get; set; }
        /// <summary>
        /// 执行情况
        /// </summary>
        public string ProgressStatus { get; set; }
        /// <summary>
        /// 筛选组织
        /// </summary>
        public string OrderScope { get; set; }
        /// <summary>
        /// 销售额周期筛选
        /// </summary>
        public string Period { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate { get; set; }
    }
}
