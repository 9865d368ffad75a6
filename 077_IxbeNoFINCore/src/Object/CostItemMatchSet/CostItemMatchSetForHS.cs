/*
 * Cost item collection rule linking one cost item ID to a list of expense item IDs.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.CostItemMatchSet
{
    /// <summary>
    /// 成本项目归集规则(历史原因，此类仅用于「存货核算」「供应链公共」)
    /// </summary>
    [Serializable]
    public class CostItemMatchSetForHS
    {
        /// <summary>
        /// 成本项目ID
        /// </summary>
        public long CostItemId { get; set; }

        /// <summary>
        /// 费用项目列表
        /// </summary>
        public List<long> ExpenseItems { get; set; }

        /// <summary>
        /// The list starts empty rather than null, so callers can add to it directly.
        /// </summary>
        public CostItemMatchSetForHS()
        {
            this.CostItemId = 0;
            this.ExpenseItems = new List<long>();
        }
    }
}
