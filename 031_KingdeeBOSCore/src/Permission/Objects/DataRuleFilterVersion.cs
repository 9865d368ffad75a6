namespace Kingdee.BOS.Core.Permission.Objects
{

    /// <summary>
    /// No explicit values are given, so V1 is 0 and V2 is 1; inserting a member before V2 would
    /// shift any stored number.
    /// </summary>
    public enum DataRuleFilterVersion
    {
        /// <summary>
        /// 老版本
        /// </summary>
        V1,
        /// <summary>
        /// 新版本
        /// </summary>
        V2
    }
}
