/*
 * Severity of an install result item; Info is 0, the default.
 */
namespace Kingdee.BOS.Core.Install
{
    /// <summary>
    /// 结果项目类型
    /// </summary>
    public enum ResultItemType
    {
        Info = 0,
        Warnning,
        Error,
    }
}
