namespace Kingdee.BOS.Core.CodeRule
{
    /// <summary>
    /// 单据编码规则插件接口
    /// </summary>
    public interface IBillCodeRulePlugIn
    {
        /// <summary>
        /// 获取格式化后的流水号
        /// </summary>
        /// <param name="args"></param>
        void GetFormattedSeqValue(BillCodeRuleSetArgs args);

        /// <summary>
        /// 获取原始流水号
        /// </summary>
        /// <param name="args"></param>
        void GetOriginalSeqValue(BillCodeRuleSetArgs args);
    }
}
