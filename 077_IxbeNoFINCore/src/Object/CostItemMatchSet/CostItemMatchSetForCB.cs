/*
 * Cost item collection rule for activity costing, adding a cost center attribute, a list of
 * activities and an expense collection type to the base rule.
 */
using System;
using System.Collections.Generic;
using IxbeNo.FIN.Core.Object.CostItemMatchSet;

namespace IxbeNo.FIN.Core.Object.CostItemMatchSet
{
    /// <summary>
    /// 成本项目归集规则(仅用于作业成本)
    /// </summary>
    [Serializable]
    public class CostItemMatchSetForCB : CostItemMatchSetForHS
    {
        /// <summary>
        /// 成本中心属性，主辅生产、服务
        /// </summary>
        public CostCenterBizType CostCenterAttribute
        { get; set; }

        /// <summary>
        /// 作业列表
        /// </summary>
        public List<long> WorkActivites { get; set; }

        /// <summary>
        /// 费用归集类型
        /// </summary>
        public ExpenseType ExpenseType { get; set; }

        /// <summary>
        /// The base constructor runs first, setting CostItemId 0 and an empty expense list. This
        /// constructor then sets BasicProduction, an empty activity list and ExpenseItem as
        /// defaults.
        /// </summary>
        public CostItemMatchSetForCB()
        {
            this.CostCenterAttribute = CostCenterBizType.BasicProduction;
            this.WorkActivites = new List<long>();
            this.ExpenseType = ExpenseType.ExpenseItem;
        }
    }
}
