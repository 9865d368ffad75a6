namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;
    using System.Data;

    using Kingdee.BOS.Core.Report.PlugIn;

    /// <summary>
    /// 报表数据源模型接口[增加导出对象]
    /// </summary>
    public interface IReportData
    {
        /// <summary>
        /// 数据源
        /// </summary>
        DataTable DataSource { get; set; }

        /// <summary>
        /// 报表属性
        /// </summary>
        ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// 报表表头
        /// </summary>
        ReportHeader ReportHeader { get; set; }

        /// <summary>
        /// 报表表头(设计器)
        /// </summary>
        ReportHeader ReportHeaderForDesigner { get; set; }

        /// <summary>
        /// 报表标题
        /// </summary>
        ReportTitles ReportTitles { get; set; }

        /// <summary>
        /// 动态表头
        /// </summary>
        DynamicHeader DynamicHeader { get; set; }

        /// <summary>
        /// 合计字段
        /// </summary>
        List<SummaryField> SummaryFields { get; set; }

        /// <summary>
        /// 有组织权限的组织
        /// 暂不支持
        /// </summary>
        List<long> PermissionOrgIdList { get; set; }

        /// <summary>
        /// 行数
        /// </summary>
        int RowCount { get; set; }

        /// <summary>
        /// 合计数据
        /// </summary>
        DataTable SummaryDataTable { get; set; }

        /// <summary>
        /// 合计字段精度最高的记录
        /// </summary>
        DataTable MaxDecimalData { get; set; }

        /// <summary>
        /// 是否由报表插件的BeforeExcuteBuild指定报表表头
        /// 是:报表服务的GetReportHeader将会主动调用插件的OnReportHeaderSetting方法重设报表表头其值.
        /// 否:组装报表表头
        /// </summary>
        bool IsAssignReportHeader { get; set; }
    }
}
