using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 平均使用率点 巡检结果日趋中有 比如CPU使用情况
    /// </summary>
   [Serializable]
    public class AvageUsagePoint:DateTimePoint<Decimal>
    {
        /// <summary>
        /// 节点数量
        /// </summary>
        public int Number { get; set; }
    }
}
