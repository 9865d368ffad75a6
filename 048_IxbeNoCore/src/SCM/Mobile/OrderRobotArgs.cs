using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 订单机器人参数
    /// </summary>
    public class OrderRobotArgs
    {
        /// <summary>
        /// 默认条件
        /// </summary>
        public string DefaultCondition { get; set; }
        /// <summary>
        /// 获取最近一个月订单信息
        /// </summary>
        public List<RecommondOrder> Orders { get; set; }
        /// <summary>
        /// 推荐筛选条件
        /// </summary>
        public List<string> RecommondFilters { get; set; }
    }
}
