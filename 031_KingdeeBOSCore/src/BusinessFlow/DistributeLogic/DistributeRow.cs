namespace Kingdee.BOS.Core.BusinessFlow.DistributeLogic
{
    /// <summary>
    /// 分配行结构
    /// </summary>
    public class DistributeRow
    {
        /// <summary>
        /// 最大可分配数
        /// </summary>
        public decimal MaxDistributeAmount { get; set; }

        /// <summary>
        /// 实际分配数
        /// </summary>
        public decimal RealDistributeAmount { get; set; }
    }
}
