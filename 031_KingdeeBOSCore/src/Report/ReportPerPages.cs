using Kingdee.BOS.JSON;
using System;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 分页报表
    /// </summary>
    [Serializable]
    public class ReportPerPages
    {

        /// <summary>
        /// 构建报表
        /// </summary>
        /// <param name="tableName">表格名称</param>
        /// <param name="reportTitles">多级表头</param>
        public ReportPerPages(string tableName,ReportTitles reportTitles)
        {
            // Both values are stored as given, with no null check.
            this.TableName = tableName;
            this.ReportTitles = reportTitles;
        }

        /// <summary>
        /// 多级表头
        /// </summary>
        public ReportTitles ReportTitles { get; set; }

        /// <summary>
        /// 表格名称
        /// </summary>
        public string TableName { get; set; }
    }
}
