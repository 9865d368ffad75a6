using System;

namespace IxbeNo.Core.SCM.STK.SP
{
    /// <summary>
    /// 选单参数
    /// </summary>
    [Serializable]
    public class SelInStockBillParam : SelBomBillParam
    {
        /// <summary>
        /// 车间Id
        /// </summary>
        public long WorkShopId { get; set; }
        /// <summary>
        /// 筛选条件字符串
        /// </summary>
        public string FilterString { get; set; }
    }
}
