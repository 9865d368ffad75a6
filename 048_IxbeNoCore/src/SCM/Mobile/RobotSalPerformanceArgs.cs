using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 销售额机器人参数
    /// </summary>
    public class RobotSalPerformanceArgs
    {
        /// <summary>
        /// 本周期名称
        /// </summary>
        public string CurrentPeriodName { get; set; }
        /// <summary>
        /// 中周期名称
        /// </summary>
        public string PriorPeriodName { get; set; }
        /// <summary>
        /// 数据源
        /// </summary>
        public List<SalPerformanceArgs> lstSalPerformanceArgs { get; set; }
    }
}
