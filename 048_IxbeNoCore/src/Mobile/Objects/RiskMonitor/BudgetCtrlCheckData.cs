using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 预算校验数据信息
    /// </summary>
    public class BudgetCtrlCheckData
    {
        /// <summary>
        /// 预算对象Id
        /// </summary>
        public string BudgetCtrlId;

        /// <summary>
        /// 预算对象
        /// </summary>
        public string BudgetCtrlName;

        /// <summary>
        /// 预算检查规则Id
        /// </summary>
        public string BudgetCtrlRuleId;

        /// <summary>
        /// 预算检查规则
        /// </summary>
        public string BudgetCtrlRuleName;

        /// <summary>
        /// 剩余额度总和
        /// </summary>
        public decimal SumBalanceValue;

        /// <summary>
        /// 占有额度总和
        /// </summary>
        public decimal SumCurrentValue;

        /// <summary>
        /// 币种Id
        /// </summary>
        public int CurrencyId;

        /// <summary>
        /// 预算检查详细项
        /// </summary>
        public List<BudgetCtrlEntryData> LstBudgetCtrlEntryData;
    }

    /// <summary>
    /// 预算检查详细项
    /// </summary>
    public class BudgetCtrlEntryData
    {
        /// <summary>
        /// 维度Id
        /// </summary>
        public int ItemDataTypeId;

        /// <summary>
        /// 维度名称
        /// </summary>
        public string ItemDataTypeName;

        /// <summary>
        /// 预算类型Id
        /// </summary>
        public int BusinessTypeId;

        /// <summary>
        /// 预算类型名称
        /// </summary>
        public string BusinessTypeName;

        /// <summary>
        /// 占有额度
        /// </summary>
        public decimal CurrentValue;

        /// <summary>
        /// 可用额度
        /// </summary>
        public decimal UsableValue;

        /// <summary>
        /// 实占额度
        /// </summary>
        public decimal RealusedValue;

        /// <summary>
        /// 剩余额度
        /// </summary>
        public decimal BalanceValue;

        /// <summary>
        /// 申请部门名称
        /// </summary>
        public string DeptName;
    }
}
