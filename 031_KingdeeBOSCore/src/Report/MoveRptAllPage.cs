namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.List;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 移动报表全部页导出的数据: either every page by position (ListReport), or, for
    /// ExportAllPage, one temporary table split into pages by a column, with the titles of each
    /// page and the headers of all pages.
    /// </summary>
    [Serializable]
    public class MoveRptAllPage
    {
        public MoveRptExportType ExportType { get; set; }

        /// <summary>
        /// Pages by position.
        /// </summary>
        public Dictionary<int, ReportPerPages> ListReport { get; set; }

        /// <summary>
        /// Temporary table holding the rows of all pages.
        /// </summary>
        public string AllPageTableName { get; set; }

        /// <summary>
        /// Column of AllPageTableName that holds the page position of each row.
        /// </summary>
        public string AllPageSplitColName { get; set; }

        /// <summary>
        /// Titles of each page, by page position.
        /// </summary>
        public Dictionary<int, ReportTitles> AllPageSplitTitles { get; set; }

        public ReportTitles AllPageReportTitles { get; set; }

        public List<ListHeader> AllPageDynamicHeaderList { get; set; }
    }
}
