/*
 * Two ways to distribute a value: top-down or by weight.
 */
namespace Kingdee.BOS.Core.Metadata.StateTracker
{
    /// <summary>
    /// 分配方式
    /// </summary>
    public enum DistributeType
    {
        TopDown = 0,
        Weight = 1
    }
}
