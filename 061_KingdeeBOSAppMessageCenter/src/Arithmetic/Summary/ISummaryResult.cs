namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    /// <summary>
    /// 汇总器结果接口
    /// </summary>
    public interface ISummaryResult
    {
        /// <summary>
        /// 获取当前汇总值
        /// </summary>
        /// <returns>汇总结果</returns>
        object GetValue();
    }
}
