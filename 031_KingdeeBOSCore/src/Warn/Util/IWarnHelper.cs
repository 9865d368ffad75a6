using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Warn.Message;

namespace Kingdee.BOS.Core.Warn.Util
{
    /// <summary>
    /// 预警助手工具类
    /// </summary>
    public interface IWarnHelper
    {
        /// <summary>
        /// Context used by every query and report call below. It is settable, so it has to be
        /// assigned before those calls run. Which loader applies depends on IsDataSourceReport:
        /// LoadReportData with CreateReportFilterParam when it is true, otherwise
        /// LoadDynamicObjectData with CreateFilterParam. WarnDataKeyValueFieldNames lists the
        /// header fields that identify each data row.
        /// </summary>
        Context Context { get; set; }
        /// <summary>
        /// 根据变量构建提醒对象的过滤参数
        /// </summary>
        /// <param name="messageVariablies"></param>
        /// <param name="filterString"></param>
        /// <param name="queryInfo"></param>
        /// <returns></returns>
        SqlBuilder.SqlBuilderParameter CreateFilterParam(IEnumerable<WarnMessageVeriable> messageVariablies, string filterString, QueryInfo queryInfo);
        /// <summary>
        /// 获取动态对象列表
        /// </summary>
        /// <param name="queryInfo"></param>
        /// <param name="sqlBuilderParameter"></param>
        /// <returns></returns>
        DynamicObject[] LoadDynamicObjectData(QueryInfo queryInfo, SqlBuilder.SqlBuilderParameter sqlBuilderParameter);

        /// <summary>
        /// 获取报表数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        System.Data.DataTable LoadReportData(Metadata.BusinessInfo info, Report.RptParams filter);

        /// <summary>
        /// 创建报表过滤器
        /// </summary>
        /// <param name="info"></param>
        /// <param name="filterString"></param>
        /// <returns></returns>
        Report.RptParams CreateReportFilterParam(Metadata.BusinessInfo info, string filterString);

        /// <summary>
        /// 创建消息列表
        /// </summary>
        /// <param name="e"></param>
        List<WarnMessageItem> CreateMessageEntityList(PlugIn.Args.AfterParseWarnMessageEventArgs e);

        /// <summary>
        /// 提醒对象元数据
        /// </summary>
        Metadata.BusinessInfo WarnObjectBusinessInfo { get; set; }
        /// <summary>
        /// 提醒方案元数据
        /// </summary>
        Metadata.BusinessInfo WarnSolutionBusinessInfo { get; set; }
        /// <summary>
        /// 提醒方案关联表单元数据
        /// </summary>
        Metadata.FormMetadata WarnDataSourceMetadata { get; set; }
        /// <summary>
        /// 标识字段集合--主单字段
        /// </summary>
        List<string> WarnDataKeyValueFieldNames { get; set; }
        /// <summary>
        /// 是否报表数据源
        /// </summary>
        bool IsDataSourceReport { get; set; }
    }
}
