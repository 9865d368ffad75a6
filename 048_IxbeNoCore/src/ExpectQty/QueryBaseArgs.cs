using System;
using System.Collections.Generic;

namespace IxbeNo.Core.ExpectQty
{

    /// <summary>
    /// 查询条件参数
    /// </summary>
    [Serializable]
    public class QueryBaseArgs
    {
        /// <summary>
        /// 库存组织集合
        /// </summary>
        public List<long> StockOrgIdFilterList { get; set; }
        /// <summary>
        /// 物料主键集合
        /// </summary>
        public List<long> MasterIdFilterList { get; set; }
        /// <summary>
        /// 仓库集合
        /// </summary>
        public List<long> StockIdFilterList { get; set; }
    }
}
