using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// IT管理员健康评估计算结果
    /// </summary>
    [Serializable]
    public class ITManagerHealthAssessmentResult
    {
        /// <summary>
        /// 部署实例ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 成绩分
        /// </summary>
        public decimal Scope { get; set; }

        /// <summary>
        /// 指标数量
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// 警告数
        /// </summary>
        public int WaringCount { get; set; }

        /// <summary>
        /// 严重数
        /// </summary>
        public int SeriousCount { get; set; }

        /// <summary>
        /// 正常数
        /// </summary>
        public int NomalCount { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public DateTime DateTime { get; set; }

        /// <summary>
        /// 小时
        /// </summary>
        public DateTime DateTimeHour { get; set; }

        /// <summary>
        /// 健康状态
        /// </summary>
        public HealthIndicatorStatus Status { get; set; }
    }
}
