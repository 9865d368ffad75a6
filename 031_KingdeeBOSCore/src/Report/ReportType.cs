namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// The numeric values may be stored or compared, so keep 0, 1 and 2 fixed when adding members.
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// 普通报表
        /// </summary>
        REPORTTYPE_NORMAL = 0,

        /// <summary>
        /// 树形报表
        /// </summary>
        REPORTTYPE_TREE = 1,

        /// <summary>
        /// 移动报表
        /// </summary>
        REPORTTYPE_MOVE = 2
    }
}
