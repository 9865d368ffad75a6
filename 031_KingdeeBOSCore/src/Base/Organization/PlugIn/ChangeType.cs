/*
 * Lists change methods with fixed numbers: delete, split, merge, modify.
 */
namespace Kingdee.BOS.Core.Base.Organization.PlugIn
{
    /// <summary>
    /// 变更方式
    /// </summary>
    public enum ChangeType
    {
        Delete = 0,
        Split = 1,
        Merger = 2,
        Modify = 3
    }
}
