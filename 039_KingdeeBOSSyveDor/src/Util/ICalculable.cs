/*
 * Declares a calculable item bound to a KDSheet, with get/set pairs for recalc and queued flags,
 * formula and expression updates, a bool Calc and a Variant result.
 */
using Kingdee.BOS.SyveDor.Model;
using Kingdee.BOS.SyveDor;
namespace Kingdee.BOS.SyveDor.Util
{
    public interface ICalculable
    {
        KDSheet GetSheet();

        /// <summary>
        /// 是否需要重新计算值
        /// </summary>
        bool IsNeedRecalc();

        void SetNeedRecalc(bool bRecalc);

        bool IsQueued();

        void SetQueued(bool bQueued);

        void UpdateFormula();

        void UpdateExpr();
        bool Calc();

        Variant GetValue();
    }

    /// <summary>
    /// A separate interface that exposes a read-write integer mark.
    /// </summary>
    public interface IIntMarkEntry
    {
        int IntMark { get; set; }
    }
}
