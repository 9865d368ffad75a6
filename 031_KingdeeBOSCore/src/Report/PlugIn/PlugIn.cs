/*
 * Defines two serializable data holders for MoveRpt. MoveRptCurrentInfo carries a table name
 * together with report header and title objects, all passed in through its constructor.
 * DynamicHeader groups three ReportHeader objects for grouping, extension and flexible-field
 * columns.
 */
using System;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    #region MoveRpt回写所需实体
    /// <summary>
    /// MoveRpt异步刷新方式下，回写当前表数据库名称与报表信息
    /// </summary>
    [Serializable]
    public class MoveRptCurrentInfo
    {
        /// <summary>
        /// Stores the arguments as given, with no null checks, so any of the three properties may
        /// start out null.
        /// </summary>
        public MoveRptCurrentInfo(string tableName, ReportHeader reportHeader, ReportTitles reportTitles)
        {
            TableName = tableName;
            ReportHeader = reportHeader;
            ReportTitles = reportTitles;
        }

        /// <summary>
        /// 当前表名
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 报表信息
        /// </summary>
        public ReportHeader ReportHeader { get; set; }
        /// <summary>
        /// 报表表头信息
        /// </summary>
        public ReportTitles ReportTitles { get; set; }
    }
    /// <summary>
    /// MoveRpt 静态栏位 动态栏位配置信息实体
    /// </summary>
    [Serializable]
    public class DynamicHeader
    {
        public DynamicHeader()
        {
            // Each header starts as a new empty ReportHeader, so a freshly built instance has no
            // null headers, though the public setters can still replace them.
            DynamicGroupHeader = new ReportHeader();
            DynamicExtHeader = new ReportHeader();
            DynamicSubFlexHeader = new ReportHeader();
        }
        /// <summary>
        /// 动态分组配置的分组栏位
        /// </summary>
        public ReportHeader DynamicGroupHeader { get; set; }
        /// <summary>
        /// 动态扩展配置的扩展栏位
        /// </summary>
        public ReportHeader DynamicExtHeader { get; set; }
        /// <summary>
        /// 动态弹性域配置的扩展栏位
        /// </summary>
        public ReportHeader DynamicSubFlexHeader { get; set; }
    }
    #endregion
}
