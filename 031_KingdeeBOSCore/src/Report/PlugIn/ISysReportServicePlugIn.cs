namespace Kingdee.BOS.Core.Report.PlugIn
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.Report;

    /// <summary>
    /// 动态报表扩展点描述(普通/树形/移动/交叉/模拟)
    /// 注册相应的扩展点,可以在多个阶段分别对报表作个性化处理
    /// </summary>
    public interface ISysReportServicePlugIn
    {
        /// <summary>
        /// 报表属性
        /// <remarks>用于对报表格式作个性化处理,类似列宽度</remarks>
        /// </summary>
        ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        void Initialize();

        /// <summary>
        /// 关闭报表
        /// </summary>
        void CloseReport();

        /// <summary>
        /// 设置报表表头，可扩展字段显示
        /// </summary>
        /// <remarks>
        /// 增加对报表表头的特殊处理
        /// <example>在OnBeforeExcuteBuild中指定报表表头内容.
        /// 调用对应的插件OnReportHeaderSetting
        /// </example>
        /// </remarks>
        /// <param name="filter">查询参数</param>
        /// <returns>返回最终的表头</returns>
        ReportHeader GetReportHeaders(IRptParams filter);

        /// <summary>
        /// 设置报表标题
        /// </summary>
        /// <remarks>
        /// 可对报表标题作过滤以达到自定义,
        /// 返回标题的左侧,中部,右侧的值.无数据时返回空
        /// </remarks>
        /// <param name="filter">过滤</param>
        /// <returns>报表标题对象</returns>
        ReportTitles GetReportTitles(IRptParams filter);

        /// <summary>
        /// 报表 SQL 生成
        /// <example>查询条件在下于协议元数据中进行构造./</example>
        /// </summary>
        /// <param name="filter">动态报表查询参数</param>
        /// <param name="tableName">TempTable</param>
        void BuilderReportSqlAndTempTable(IRptParams filter, string tableName);

        /// <summary>
        /// 获得有组织权限的组织ID
        /// </summary>
        /// <remarks>
        /// 暂不支持此功能
        /// </remarks>
        /// <param name="filter">过滤</param>
        /// <returns>返回有组织权限的组织ID的集合</returns>
        List<long> GetOrgIdList(IRptParams filter);

        /// <summary>
        /// 动态合计字段
        /// </summary>
        /// <param name="filter">查询参数</param>
        /// <returns>合计字段集合</returns>
        List<SummaryField> GetSummaryColumnInfo(IRptParams filter);

        /// <summary>
        /// 临时表名
        /// </summary>
        string TempTableName { get; set; }
    }
}
