/*
 * Carries a decimal progress value, a message string and a condition data object between callers;
 * the empty constructor leaves every property at its default.
 */
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.PRD.MoSchedule
{
    /// <summary>
    /// 生产订单排产进度上下文
    /// </summary>
    public class MoSchdProgressContext
    {
        public MoSchdProgressContext()
        {
        }

        public decimal ProgressValue { get; set; }
        public string ProgressMessage { get; set; }
        /// <summary>
        /// 解析条件对象
        /// </summary>
        public DynamicObject ConditionObject { get; set; }
    }
}
