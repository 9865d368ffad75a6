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
        REPORT_LIST = REPORTTYPE_DETAIL,

        /// <summary>分页报表（同REPORTTYPE_MOVE: 081 StockClassStaRpt overrides GetList with the page list, and its paged
        /// detail report STK_StockBillListRpt is a REPORTTYPE_MOVE report）</summary>
        REPORT_PAGINATION = REPORTTYPE_MOVE,

        /// <summary>不分页报表（同REPORTTYPE_NORMAL: 081 BillSerialViewRpt is shown without paging and has no page list）</summary>
        REPORT_NOPAGE = REPORTTYPE_NORMAL,

        /// <summary>同REPORTTYPE_MOVE (081 StockDetailRpt, which sets it, overrides GetList with the page list)</summary>
        REPORTTYPE_SUMMARY = REPORTTYPE_MOVE,

        /// <summary>业务报表（同REPORTTYPE_MOVE: 081 StockSummaryRpt, which sets it, overrides GetList with its page table）</summary>
        REPORTTYPE_YEWU = REPORTTYPE_MOVE
    }
}
