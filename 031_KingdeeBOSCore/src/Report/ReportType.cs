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
        REPORTTYPE_MOVE = 2,

        /// <summary>明细（列表）报表. 3 is the next free number, chosen without evidence.</summary>
        REPORTTYPE_DETAIL = 3,

        /// <summary>同REPORTTYPE_NORMAL</summary>
        REPORT_NORMAL = REPORTTYPE_NORMAL,

        /// <summary>同REPORTTYPE_MOVE</summary>
        REPORT_MOVE = REPORTTYPE_MOVE,

        /// <summary>列表（明细）报表（同REPORTTYPE_DETAIL）</summary>
        REPORT_LIST = REPORTTYPE_DETAIL
    }
}
