using System.Collections.Generic;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// 定时或连续作业用于列表查询的过滤参数接口
    /// </summary>
    public interface IRegularFilterParameter
    {
        /// <summary>
        /// 字段列表
        /// </summary>
        List<string> SelectFields { get; set; }
        /// <summary>
        /// 实体列表
        /// </summary>
        List<string> SelectEntitys { get; set; }
        /// <summary>
        /// 业务过滤条件
        /// </summary>
        string Filter { get; set; }
        /// <summary>
        /// 单据状态过滤条件
        /// </summary>
        string StatusFilter { get; set; }
        /// <summary>
        /// 排序条件
        /// </summary>
        string OrderBy { get; set; }

        /// <summary>
        /// 过滤条件是否已经更新
        /// </summary>
        bool FilterChanged { get; set; }

        /// <summary>
        /// 是否强制选择字段可见
        /// </summary>
        bool ForceSelectFieldVisible { get; set; }

        /// <summary>
        /// Tell MergeFilter whether the other parameter's Filter or StatusFilter is merged in.
        /// </summary>
        bool IsMegerListFilter { get; set; }
        bool IsMegerListStatusFilter { get; set; }

        /// <summary>
        /// 合并其它过滤参数
        /// </summary>
        /// <param name="filter"></param>
        void MergeFilter(IRegularFilterParameter filter);
    }
}
