using System;

namespace IxbeNo.Core.SCM.SAL
{
    /// <summary>
    /// Property names of the suite-related fields on a bill.
    /// </summary>
    [Serializable]
    public class SuiteRelateFieldPropName
    {
        /// <summary>
        /// 物料
        /// </summary>
        public string MaterialFieldProp { get; set; }
        /// <summary>
        /// 对应的行类型
        /// </summary>
        public string RowTypeFieldProp { get; set; }
        /// <summary>
        /// 仓库
        /// </summary>
        public string StockFieldProp { get; set; }
        /// <summary>
        /// 货位
        /// </summary>
        public string StockLocFieldProp { get; set; }
        /// <summary>
        /// 库存状态
        /// </summary>
        public string StockStatusFieldProp { get; set; }
    }
}
