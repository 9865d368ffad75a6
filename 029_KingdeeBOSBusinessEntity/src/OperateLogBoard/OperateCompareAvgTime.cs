namespace Kingdee.BOS.BusinessEntity.OperateLogBoard
{

    /// <summary>
    /// 操作的对比用时
    /// </summary>
    public class OperateCompareAvgTime : OperateAvgTime
    {
        /// <summary>
        /// 比较时段平均用时
        /// </summary>
        public decimal CompareAvgTimeConsumed { get; set; }
    }
}
