/*
 * Summarizes a list of health indicator statuses into counts per severity and one overall worst
 * status. TotalStatusResult creates a fresh result and passes each status, in list order, to
 * StatusCount, which bumps one counter, and to CalculateStatus, which may raise the shared
 * HealthIndicatorStatus property. None of these methods sets ItemCount, so callers must fill it
 * themselves.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 健康指标状态结果
    /// </summary>
    public class HealthIndicatorStatusResult
    {
        /// <summary>
        /// 健康指标状态
        /// </summary>
        public HealthIndicatorStatus HealthIndicatorStatus { get; set; }

        /// <summary>
        /// 指标数量
        /// </summary>
        public int ItemCount { get; set; }

        /// <summary>
        /// 正常数量
        /// </summary>
        public int NomalCount { get; set; }

        /// <summary>
        /// 严重数量
        /// </summary>
        public int SeriousCount { get; set; }

        /// <summary>
        /// 警告数量
        /// </summary>
        public int WaringCount { get; set; }


        /// <summary>
        /// 统计状态数量
        /// </summary>
        /// <param name="healthIndicatorStatus">健康指标状态</param>
        public void StatusCount(HealthIndicatorStatus healthIndicatorStatus)
        {
            // Serious and VerySerious both land in SeriousCount; a status that matches none of the
            // four branches is counted nowhere.
            if (healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Nomal)
            {
                NomalCount += 1;
            }
            else if (healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Serious)
            {
                SeriousCount += 1;
            }
            else if(healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.VerySerious)
            {
                SeriousCount += 1;
            }
            else if (healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Warning)
            {
                WaringCount += 1;
            }
        }

        /// <summary>
        /// Keeps the worst status seen so far: VerySerious always wins, Serious replaces anything
        /// but VerySerious, and Warning replaces only Nomal. Example: starting from Nomal, the
        /// inputs Warning, Serious, Warning leave Warning, then Serious, then Serious.
        /// </summary>
        public void CalculateStatus(HealthIndicatorStatus healthIndicatorStatus)
        {
            // Starting from the current value means any input not matched below, such as Nomal,
            // leaves the status unchanged.
            var status = HealthIndicatorStatus;
            if (healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.VerySerious)
            {
                status = CloudHealthCenter.HealthIndicatorStatus.VerySerious;
            }
            else if(healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Serious &&
                HealthIndicatorStatus != (CloudHealthCenter.HealthIndicatorStatus.VerySerious))
            {
                status = CloudHealthCenter.HealthIndicatorStatus.Serious;
            }
            else if(healthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Warning && 
                HealthIndicatorStatus == CloudHealthCenter.HealthIndicatorStatus.Nomal)
            {
                status = CloudHealthCenter.HealthIndicatorStatus.Warning;
            }

            HealthIndicatorStatus = status;
        }

        /// <summary>
        /// 计算总的状态数
        /// </summary>
        /// <param name="healthIndicatorStatus">健康指标状态</param>
        public static HealthIndicatorStatusResult TotalStatusResult(List<HealthIndicatorStatus> healthIndicatorStatus)
        {
            var result = new HealthIndicatorStatusResult();

            // An empty list returns all counts at zero and the status at the enum's default value;
            // a null list throws at the foreach.
            foreach (var status in healthIndicatorStatus)
            {
                result.StatusCount(status);
                result.CalculateStatus(status);
            }

            return result;
        }



    }
}
