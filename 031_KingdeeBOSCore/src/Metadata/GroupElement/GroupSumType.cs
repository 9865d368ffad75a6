/*
 * Aggregate modes for grouping, stored as ushort. SUM aliases Sum, so both names parse to 1 and
 * compare equal.
 */
namespace Kingdee.BOS.Core.Metadata.GroupElement
{
    /// <summary>
    /// 分组汇总方式
    /// </summary>
    public enum GroupSumType : ushort
    {
        None = 0,
        Sum = 1,
        Count = 2,
        Max = 3,
        Min = 4,
        Avg = 5,
        Custom = 6,
        /// <summary>同Sum</summary>
        SUM = Sum
    }
}
