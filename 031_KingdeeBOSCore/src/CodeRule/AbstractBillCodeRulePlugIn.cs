namespace Kingdee.BOS.Core.CodeRule
{
    /// <summary>
    /// 单据编码规则插件基类.
    /// </summary>
    public abstract class AbstractBillCodeRulePlugIn : IBillCodeRulePlugIn
    {
        /// <summary>
        /// 获取或设置流水位数.
        /// </summary>
        /// <value>流水位数.</value>
        public int FlowLength { get; set; }

        /// <summary>
        /// Derived rules must implement formatting, e.g. padding 7 to "0007" when FlowLength is 4.
        /// The result is expected in args.
        /// </summary>
        public abstract void GetFormattedSeqValue(BillCodeRuleSetArgs args);

        public abstract void GetOriginalSeqValue(BillCodeRuleSetArgs args);

        /// <summary>
        /// 手工修复后，返回的单据编码.
        /// </summary>
        /// <param name="args">参数.</param>
        /// <returns>单据编码.</returns>
        public virtual string GetManualRepairBillNo(BillCodeRuleSetArgs args)
        {
            // The base returns an empty string. Callers must treat an empty result as "no repaired
            // bill number".
            return string.Empty;
        }

        /// <summary>
        /// 自动修复后，返回的单据编码.
        /// </summary>
        /// <param name="args">参数.</param>
        /// <returns>单据编码.</returns>
        public virtual string GetAutoRepairBillNo(BillCodeRuleSetArgs args)
        {
            return string.Empty;
        }

        /// <summary>
        /// 获取原始单据编码流水序号值.
        /// </summary>
        /// <param name="args">参数.</param>
        /// <returns>原始单据编码的流水序号值</returns>
        public virtual string GetOriginalValueByRegExp(BillCodeRuleSetArgs args)
        {
            // Empty by default, meaning no sequence value was extracted from an existing bill
            // number.
            return string.Empty;
        }
    }
}
