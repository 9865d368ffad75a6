/*
 * Defines report data sets. WNDataSource holds a key, a name, the query SQL, the physical tables
 * and the relations joining them, plus designer content kept as bytes and exposed as Base64 text.
 * WNCrossDataSource and WNSumDataSource extend it with a source data-set key, field lists for
 * cross-tab or summary layouts, ordering fields and a row limit. Every class clones through
 * ObjectUtils.CreateCopy. The derived classes re-list ICloneable, so an interface call reaches
 * their own Clone.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata.WNReport;

namespace Kingdee.BOS.Core.Metadata.WNReport.DS
{
    [Serializable]
    public class WNDataSource : ICloneable
    {
        #region 属性
        /// <summary>
        /// 数据集标识，用于标记数据集的唯一性
        /// </summary>
        [SimpleProperty(true)]
        public string Key { get; set; }
        /// <summary>
        /// 数据集显示名称
        /// </summary>
        [SimpleProperty()]
        public LocaleValue Name { get; set; }
        /// <summary>
        /// 固定过滤条件-暂时预留，未实现该功能
        /// </summary>
        [SimpleProperty()]
        public string FixedFilterSetting { get; set; }
        /// <summary>
        /// 预置过滤条件-暂时预留，未实现该功能
        /// </summary>
        [SimpleProperty()]
        public string PresetFilterSetting { get; set; }
        /// <summary>
        /// 查询SQL，用于建立组合查询和自定义查询
        /// </summary>
        [SimpleProperty()]
        public string KSql { get; set; }
        /// <summary>
        /// Both backing lists are created empty by the constructor, but the setters accept any
        /// value, including null.
        /// </summary>
        private List<WNTable> _tables;
        /// <summary>
        /// 包含的表（物理存在的对象）
        /// </summary>
        [CollectionProperty()]
        public List<WNTable> Tables
        {
            get { return _tables; }
            set { _tables = value; }
        }
        private List<WNTableRelation> _relations;
        /// <summary>
        /// 表关系集合
        /// </summary>
        [CollectionProperty()]
        public List<WNTableRelation> Relations
        {
            get { return _relations; }
            set { _relations = value; }
        }

        /// <summary>
        /// Raw designer bytes; ERDesigner is the serialized Base64 view of this same data.
        /// </summary>
        public Byte[] ERDesignerContent { get; set; }
        [SimpleProperty()]
        public String ERDesigner
        {
            // Null content reads as null. Example: the bytes 1, 2, 3 read as "AQID".
            get
            {
                if (ERDesignerContent == null)
                {
                    return null;
                }
                return Convert.ToBase64String(ERDesignerContent);
            }
            set
            {
                // Assigning null throws ArgumentNullException and invalid Base64 throws
                // FormatException, both from Convert.FromBase64String; a valid string replaces
                // ERDesignerContent.
                ERDesignerContent = Convert.FromBase64String(value);
            }
        }
        #endregion
        #region 构造器
        public WNDataSource()
        {
            _tables = new List<WNTable>();
            _relations = new List<WNTableRelation>();
        }
        #endregion

        /// <summary>
        /// Delegates to ObjectUtils.CreateCopy on this instance.
        /// </summary>
        public object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
    /// <summary>
    /// 交叉表查询的数据集
    /// </summary>
    [Serializable]
    public class WNCrossDataSource : WNDataSource, ICloneable
    {
        #region 属性
        /// <summary>
        /// 源数据集的标识
        /// </summary>
        [SimpleProperty]
        public string SrcDataSourceKey { get; set; }
        /// <summary>
        /// 交叉表的有效字段集，与SrcDataSource中找到的SrcFieldKey为同一个对象
        /// </summary>
        [CollectionProperty()]
        public List<WNField> Fields { get; set; }
        /// <summary>
        /// 交叉表的有效SQL列字段集，与SrcDataSource中找到的SrcFieldKey为同一个对象
        /// </summary>
        [CollectionProperty()]
        public List<WNField> SQLColumnFields { get; set; }
        /// <summary>
        /// 交叉表的垂直轴(行)字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> RowFields { get; set; }
        /// <summary>
        /// 交叉表的水平轴(列)字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> ColumnFields { get; set; }
        /// <summary>
        /// 交叉表的概要字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> SumFields { get; set; }
        /// <summary>
        /// 交叉表的排序字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> OrderByFields { get; set; }

        /// <summary>
        /// 限制的数据行数
        /// </summary>
        [SimpleProperty]
        public int TopCount { get; set; }

        [SimpleProperty]
        public string AccordingName { get; set; }
        [SimpleProperty]
        public string SelPage { get; set; }
        #endregion
        #region 构造器
        /// <summary>
        /// Only Tables and Relations are created, by the base constructor; the cross-tab field
        /// lists start null until assigned.
        /// </summary>
        public WNCrossDataSource()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Hides the base Clone. Because the class re-lists ICloneable, ICloneable.Clone on a cross
        /// data set maps here, while a call through a WNDataSource-typed reference runs the base
        /// method.
        /// </summary>
        public new object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
    /// <summary>
    /// 统计报表的数据集
    /// </summary>
    [Serializable]
    public class WNSumDataSource : WNDataSource, ICloneable
    {
        #region 属性
        /// <summary>
        /// 源数据集的标识
        /// </summary>
        [SimpleProperty]
        public string SrcDataSourceKey { get; set; }

        /// <summary>
        /// 统计报表的有效字段集，与SrcDataSource中找到的SrcFieldKey为同一个对象
        /// </summary>
        [CollectionProperty()]
        public List<WNField> Fields { get; set; }

        /// <summary>
        /// 统计报表的有效统计字段的分组依据字段，与SrcDataSource中找到的SrcFieldKey为同一个对象
        /// </summary>
        [CollectionProperty()]
        public List<WNField> SumBasicFields { get; set; }

        /// <summary>
        /// 统计报表的统计字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> SumFields { get; set; }
        /// <summary>
        /// 统计报表的排序字段
        /// </summary>
        [CollectionProperty()]
        public List<WNField> OrderByFields { get; set; }

        /// <summary>
        /// 限制的数据行数
        /// </summary>
        [SimpleProperty]
        public int TopCount { get; set; }

        [SimpleProperty]
        public string AccordingName { get; set; }
        [SimpleProperty]
        public string SelPage { get; set; }
        #endregion

        #region 构造器
        /// <summary>
        /// Only Tables and Relations are created, by the base constructor; the summary field lists
        /// start null until assigned.
        /// </summary>
        public WNSumDataSource()
            : base()
        {
        }
        #endregion

        /// <summary>
        /// Hides the base Clone; the re-listed ICloneable maps interface calls on a summary data
        /// set here.
        /// </summary>
        public new object Clone()
        {
            return ObjectUtils.CreateCopy(this);
        }
    }
}
