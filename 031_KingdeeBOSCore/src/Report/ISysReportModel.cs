using System.Data;

namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Report.PlugIn;
    using Kingdee.BOS.Core.Metadata.FormElement;
    using Kingdee.BOS.Orm.DataEntity;
    using System;

    /// <summary>
    /// 动态报表模型
    /// </summary>
    public interface ISysReportModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 动态查询参数
        /// </summary>
        IRptParams RptParams { get; set; }

        /// <summary>
        /// 动态表头
        /// </summary>
        DynamicHeader DynamicHeader { get; }

        /// <summary>
        /// 报表表头
        /// </summary>
        ReportHeader ReportHeader { get; set; }

        /// <summary>
        /// 报表标题
        /// </summary>
        ReportTitles ReportTitles { get; set; }

        /// <summary>
        /// 报表属性
        /// </summary>
        ReportProperty ReportProperty { get; set; }

        /// <summary>
        /// 合计字段
        /// </summary>
        System.Collections.Generic.List<SummaryField> SummaryFields { get; }

        /// <summary>
        /// 参数DynamicObject
        /// </summary>
        DynamicObject ParameterData { get; set; }

        /// <summary>
        /// 报表过滤参数,可为空
        /// </summary>
        FilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 报表源数据集
        /// </summary>
        DataTable DataSource { get; set; }

        /// <summary>
        /// 取得报表表头对象集合
        /// </summary>
        /// <returns>报表表头对象集合</returns>
        ReportHeader GetReportHeader();

        /// <summary>
        /// 取得报表表头对象集合
        /// </summary>
        /// <returns>报表表头对象集合</returns>
        ReportHeader GetReportHeaderForDesigner();

        /// <summary>
        /// 取得报表标题对象
        /// </summary>
        /// <returns>报表标题对象</returns>
        ReportTitles GetReportTitles();

        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="startRow">起始行</param>
        /// <param name="limit">设置的限制行数，最终行数以实际为准</param>
        /// <returns>Table</returns>
        DataTable GetData(int startRow, int limit);

        /// <summary>
        /// 取得报表数据,导出专用,一般不作修改!!!!!!
        /// </summary>
        /// <param name="start">起始行</param>
        /// <param name="rows">总行数</param>
        /// <param name="position">当前报表所处页的行号</param>
        /// <returns>报表主体数据实体</returns>
        IReportData GetExportData(int start, int rows, int position);

        /// <summary>
        /// 根据行记录生成报表数据对象,根据公式显示不同操作
        /// </summary>
        /// <param name="dr">数据行</param>
        /// <returns>row ReportSelectedRow</returns>
        ReportSelectedRow GetRow(DataRow dr);

        /// <summary>
        /// 释放资源
        /// </summary>
        void Close();

        /// <summary>
        /// 刷新
        /// </summary>
        void Refresh();

        /// <summary>
        /// 取得总行数
        /// </summary>
        /// <returns>行数</returns>
        int GetRowCount();

        /// <summary>
        /// 设置单页限制
        /// </summary>
        int Limit { get; set; }

        /// <summary>
        /// 设置开始行
        /// </summary>
        int StartRow { get; set; }

        /// <summary>
        /// 销毁本次执行临时表
        /// </summary>
        void DropALLTable();

        /// <summary>
        /// 取合计数据
        /// </summary>
        /// <returns>DataTable</returns>
        DataTable GetSummaryData();

        /// <summary>
        /// 获取合计字段最大精度的记录
        /// </summary>
        /// <returns>数据集</returns>
        DataTable GetMaxSummaryDecimalData();
    }
}
