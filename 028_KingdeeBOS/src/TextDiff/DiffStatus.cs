/*
 * Atomic diff outcomes, internal by default; default(DiffStatus) is 0, which has no name.
 */
namespace Kingdee.BOS.TextDiff
{
    /// <summary>
    /// 差异的原子操作状态
    /// </summary>
    enum DiffStatus
    {
        Matched = 1,
        NoMatch = -1,
        Unknown = -2
    }
}
