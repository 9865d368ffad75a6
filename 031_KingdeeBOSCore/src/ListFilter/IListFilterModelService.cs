using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.ListFilter
{
    /// <summary>
    /// 列表视图模型
    /// </summary>
    public interface IListFilterModelService : ICommonFilterModelService, IDynamicFormModelService
    {
        /// <summary>
        /// Read-only entity object exposed by the filter model.
        /// </summary>
        EntityObject EntityObject { get; }

        /// <summary>
        /// 是否显示详细信息
        /// </summary>
        bool IsDspDetailInfo { get; set; }

        /// <summary>
        /// Read-only filter scheme entity; the model owns it and callers cannot replace it.
        /// </summary>
        ListFilterSchemeEntity SchemeEntity { get; }

        /// <summary>
        /// 改变过滤方案推荐的数据集合范围
        /// </summary>
        /// <param name="selection">字符串:基本数据集的Key;纯数字:动态表单Sim服务返回的pkId</param>
        void ChangeEntitySelection(string selection);

        /// <summary>
        /// 获取数据的SQL
        /// </summary>
        string GetDataSql { get; set; }

        /// <summary>
        /// 表头汇总SQL
        /// </summary>
        string HeadSummarySql { get; set; }

        /// <summary>
        /// 表体汇总SQL，key：单据体标识
        /// </summary>
        Dictionary<string, string> EntrySummarySql { get; set; }

        /// <summary>
        /// 参数化sql的参数
        /// </summary>
        List<SqlParam> SqlParams { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        int TotalRowCount { get; set; }

        /// <summary>
        /// 总单据数
        /// </summary>
        int TotalBillCount { get; set; }
    }
}
