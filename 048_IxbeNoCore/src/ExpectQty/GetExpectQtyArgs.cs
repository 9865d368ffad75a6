using IxbeNo.Core.SCM.Args;
using System;

namespace IxbeNo.Core.ExpectQty
{
    /// <summary>
    /// 期望库存接口的参数
    /// </summary>
    [Serializable]
    public class GetExpectQtyArgs : GetInvStockDetailArg
    {
        /// <summary>
        /// 销售订单的分录标识,回传给调用方
        /// </summary>
        public long SaleOrderEntryId { get; set; }

    }
}
