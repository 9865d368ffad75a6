using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Core.Report
{
    /// <summary>
    /// 报表数据对象
    /// </summary>
    [Serializable]
    public class ReportData : IReportData
    {
        /// <summary>
        /// 报表数据
        /// </summary>
        public DataTable DataSource{get;set;}

        /// <summary>
        /// 报表属性
        /// </summary>
        public ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// 报表表头
        /// </summary>
        public ReportHeader ReportHeader { get; set; }

        /// <summary>
        /// 报表表头,供报表设计器使用（只在设计的时候使用）
        /// </summary>
        public ReportHeader ReportHeaderForDesigner { get; set; }

        /// <summary>
        /// 表头平台
        /// </summary>
        public ReportTitles ReportTitles { get; set; }

        /// <summary>
        /// 插件需要参数化表头
        /// </summary>
        public DynamicHeader DynamicHeader { get; set; }


        /// <summary>
        /// 合计栏对象
        /// </summary>
        public List<SummaryField> SummaryFields { get; set; }

        /// <summary>
        /// 有权限过滤组织ID列表
        /// </summary>
        public List<long> PermissionOrgIdList { get; set; }

        /// <summary>
        /// 数据总行数.除分录行数以外，汇总行、小计行、数据总行等均不计入该行数
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 汇总数据表
        /// </summary>
        public DataTable SummaryDataTable { get; set; }

        /// <summary>
        /// 所有列最高小数位属性列表
        /// </summary>
        public DataTable MaxDecimalData { get; set; }

        /// <summary>
        /// 表头平台是否必须赋值
        /// </summary>
        public bool IsAssignReportHeader { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public ReportData()
        {
            
        }
    }


    /// <summary>
    /// 通过报表服务返回软过滤的报表
    /// </summary>
    [Serializable]
    public class SqlReportQueryResult
    {
        /// <summary>
        /// 报表列定义
        /// </summary>
        public List<RptFilterGridField> RptGridFields { get; set; }
        /// <summary>
        /// 报表查询数据
        /// </summary>
        public DataTable DataSource { get; set; }

        /// <summary>
        /// TableName travels with the result next to DataSource and RptGridFields. This class sets
        /// no rule on it, so it stays null unless the producer of the result fills it.
        /// </summary>
        public string TableName { get; set; }
    }
}
