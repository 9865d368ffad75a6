using Kingdee.BOS.MessageCenter.Model.Summary;

namespace Kingdee.BOS.App.MessageCenter.Arithmetic.Summary
{
    /// <summary>
    /// 汇总器接口
    /// </summary>
    public interface ISummary : ISummaryResult
    {
        /// <summary>
        /// 汇总项
        /// </summary>
        SummaryField SummaryField { get;}

        /// <summary>
        /// 汇总某个值
        /// </summary>
        /// <param name="val">值，可为空</param>
        void SummaryValue(object val);
    }
}
