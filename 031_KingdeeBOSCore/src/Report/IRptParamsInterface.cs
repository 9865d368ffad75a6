namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;

    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.Permission.Objects;
    using Kingdee.BOS.JSON;
    using Kingdee.BOS.Orm.DataEntity;

    /// <summary>
    /// Report Engine 查询参数
    /// </summary>
    [JsonWithInstClassName]
    public interface IRptParams
    {
        /// <summary>
        /// 窗体ID
        /// </summary>
        string FormId { get; set; }

        /// <summary>
        /// 当前位置
        /// </summary>
        int CurrentPosition { get; set; }

        /// <summary>
        /// 开始行
        /// </summary>
        int StartRow { get; set; }

        /// <summary>
        /// 结束行
        /// </summary>
        int EndRow { get; set; }

        // <summary>
        /// 是否刷新数据源
        /// </summary>
        bool IsRefresh { get; set; }

        /// <summary>
        /// 是否仅仅查询合计数据
        /// </summary>
        bool IsOnlyQuerySumData { get; set; }

        /// <summary>
        /// 过滤方案对象,可为空
        /// </summary>
        FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 参数集动态对象
        /// </summary>
        DynamicObject ParameterData { get; set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        Dictionary<string, object> CustomParams { get; set; }

        /// <summary>
        /// 过滤字段信息
        /// </summary>
        FilterFieldInfo FilterFieldInfo { get; set; }

        /// <summary>
        /// 取得上层报表过滤条件
        /// </summary>
        /// <returns>
        /// Current Report FilterParameter
        /// </returns>
        FilterParameter GetParentReportFilter();

        /// <summary>
        /// 取得上层当前行数据
        /// </summary>
        /// <returns>
        /// Dictionary,用于取一行数据的多个列值
        /// </returns>
        Dictionary<string, object> GetParentReportCurrentRow();

        /// <summary>
        /// 取得父报表第一层过过滤条件
        /// </summary>
        /// <returns>
        /// The <see cref="FilterParameter"/>.
        /// </returns>
        FilterParameter GetFirstParentReportFilter();

        /// <summary>
        /// 取得上层当前条件数据
        /// </summary>
        /// <returns>
        /// DataRow
        /// </returns>
        Dictionary<string, object> GetParentReportCurrentConditionData();

        /// <summary>
        /// 报表在执行过程中会产生BaseDataTempTable, 此属性用于缓存BaseDataTempTable
        /// </summary>
        List<BaseDataTempTable> BaseDataTempTable { set; get; }

        /// <summary>
        /// 报表sql过滤条件，如果是aggregate且有基础资料字段做维度时使用
        /// </summary>
        string SumFilter { get; set; }

        /// <summary>
        /// 是否启用并行执行
        /// </summary>
        bool UseMaxdop { get; set; }

        /// <summary>
        /// 凭证影响报表金额的标记
        /// </summary>
        ReportVchInfo VchInfo { get; set; }

        /// <summary>
        /// 移动报表参数变量，导出页面使用，用来标记当前导出是否是移动报表导出
        /// </summary>
        bool IsMoveRptExport { get; set; }

        /// <summary>
        /// 当前导出是否使用缓存数据
        /// </summary>
        bool ExportFromCache { get; set; }

        /// <summary>
        /// 是否显示进度
        /// </summary>
        bool IsShowProcess { get; set; }
    }
}
