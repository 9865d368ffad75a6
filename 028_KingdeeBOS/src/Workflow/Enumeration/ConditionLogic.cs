namespace Kingdee.BOS.Workflow.Enumeration
{
    /// <summary>
    /// 条件逻辑运算
    /// </summary>
    public enum ConditionLogic
    {
        /// <summary>
        /// As 0, None is the value an unassigned ConditionLogic holds.
        /// </summary>
        None = 0,

        /// <summary>
        /// 且（&）
        /// </summary>
        And = 1,

        /// <summary>
        /// 或（|）
        /// </summary>
        Or = 2,

        Ex = 3
    }
}
