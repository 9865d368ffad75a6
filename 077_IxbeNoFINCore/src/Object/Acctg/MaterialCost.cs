using System;

namespace IxbeNo.FIN.Core.Object.Acctg
{
    /// <summary>
    /// 成本价格
    /// </summary>
    public class MaterialCost
    {
        /// <summary>
        /// 核算成本单价
        /// </summary>
        public decimal Price { get; set; }
    }
}
