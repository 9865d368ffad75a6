using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter
{
    /// <summary>
    /// <para>查找字段过滤器</para>
    /// <remarks>
    /// 查找字段的过滤值应该就是主字段的值，如查找员工时，查找带出的ID，名称等字段过滤值就是员工ID
    /// </remarks>
    /// </summary>
    [Serializable]
    public class FilterLookUpField : FilterField, IFilterLookUpField
    {
        /// <summary>
        /// 查找字段对象
        /// </summary>
        public Metadata.FieldElement.ILookUpField LookUpField { get; set; }

        /// <summary>
        /// 过滤对应的原始字段，当为单行过滤时有效（如单据体外的单据头根据单据体中的某行只据头字段进行过滤）。
        /// </summary>
        public string SrcFieldName
        {
            get;
            set;
        }
    }

    /// <summary>
    /// <para>通用文本字段过滤条件</para>
    /// <remarks>
    /// 通用文本字段过滤条件
    /// </remarks>
    /// </summary>
    public class FilterTextField : FilterField, IFilterTextField
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public FilterTextField()
        {
        }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public int DatabaseType { get; set; }

    }

    /// <summary>
    /// 过滤条件列排序类
    /// <remarks>
    /// 对过滤条件中的字段进行排序，方便与UI端操作一致，
    /// 数据在后台与UI的显示顺序保持一致
    /// </remarks>
    /// </summary>
    class FilterFieldComparer : IComparer<FilterField>
    {
        #region IComparer<ColumnField> 成员

        /// <summary>
        /// 比较方法
        /// </summary>
        /// <param name="x">对象1</param>
        /// <param name="y">对象2</param>
        /// <returns></returns>
        public int Compare(FilterField x, FilterField y)
        {
            // Orders by Seq and then SubFieldSeq, so conditions stay in the same order the UI
            // shows them.
            int result = x.Seq.CompareTo(y.Seq);

            if (result == 0)
            {
                return x.SubFieldSeq.CompareTo(y.SubFieldSeq);
            }
            return result;
        }

        #endregion
    }


}
