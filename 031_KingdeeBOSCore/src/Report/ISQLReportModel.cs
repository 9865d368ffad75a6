namespace Kingdee.BOS.Core.Report
{
    using System.Collections.Generic;
    using System.Data;

    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.Metadata.FieldElement;
    using System;

    /// <summary>
    /// The interface SQLReportModel.
    /// </summary>
    public interface ISQLReportModel : IDynamicFormModel, IDisposable
    {
        /// <summary>
        /// 报表过滤参数,可为空
        /// </summary>
        SQLFilterParameter FilterParameter { get; set; }

        /// <summary>
        /// 报表列
        /// </summary>
        List<RptFilterGridField> RptGridFields { get; }

        /// <summary>
        /// 初始化数据
        /// </summary>
        void InitData();

        /// <summary>
        /// 取得数据
        /// </summary>
        /// <param name="startRow">开始行</param>
        /// <param name="limit">限制</param>
        /// <returns>数据集</returns>
        DataTable GetData(int startRow, int limit);

        /// <summary>
        /// 释放资源
        /// </summary>
        void Close();

        /// <summary>
        /// 刷新数据
        /// </summary>
        void Refresh();

        /// <summary>
        /// 取得总行数
        /// </summary>
        /// <returns>总行数</returns>
        int GetRowCount();

        /// <summary>
        /// 单页数据限量
        /// </summary>
        int Limit { get; set; }

        /// <summary>
        /// 开始位置
        /// </summary>
        int StartRow { get; set; }

        /// <summary>
        /// 合计数据
        /// </summary>
        /// <param name="summaryFields">合计列</param>
        /// <param name="listHeaders">报表列表头</param>
        /// <returns>汇总行</returns>
        object GetSummaryData(List<Field> summaryFields, List<ListHeader> listHeaders);
    }
}
