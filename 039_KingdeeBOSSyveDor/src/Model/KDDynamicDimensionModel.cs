/*
 * Describes dimension schemes. Each item fixes its ID and number at construction and also carries
 * a title, row and column positions, source, category, base data type, grouping level and
 * free-form extension properties. A serializable group keeps the items in insertion order and
 * exposes them by index, by count and through enumeration.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 维度方案
    /// </summary>
    [Serializable]
    public class KDDynamicDimensionItem
    {
        /// <summary>
        /// Starts at 1 rather than 0, so an item whose DimensionSource is never set reports source
        /// type 1.
        /// </summary>
        int _dimensionSource = 1;
        /// <summary>
        /// 维度方案的ID
        /// </summary>
        public int DimensionId { get; private set; }

        /// <summary>
        /// 维度方案的标题
        /// </summary>
        public string DimensionTitle { get; set; }

        /// <summary>
        /// 维度方案的名称
        /// </summary>
        public string DimensionNumber { get; private set; }

        /// <summary>
        /// 6.0废弃
        /// </summary>
        [Obsolete("兼容5.0,6.0弃用")]
        public int RelativePosition
        {
            get
            {
                // Returns ColumnRelativePosition directly, so this legacy property always equals
                // the column position and ignores RowRelativePosition.
                return this.ColumnRelativePosition;
            }
        }

        /// <summary>
        /// 行相对位置
        /// </summary>
        public int RowRelativePosition { get; set; }

        /// <summary>
        /// 列相对位置
        /// </summary>
        public int ColumnRelativePosition { get; set; }

        /// <summary>
        /// 来源类型：0-清单字段，1-基础资料，2-基础资料分类，3-辅助账
        /// </summary>
        public int DimensionSource
        {
            get { return _dimensionSource; }
            set { _dimensionSource = value; }
        }

        /// <summary>
        /// 维度方案类型：0-平铺，1-分类
        /// </summary>
        public int DimensionCategory { get; set; } = 0;

        /// <summary>
        /// 基础资料类型编码：如果是列表字段、辅助账，则为空
        /// </summary>
        public string BaseDataTypeNumber { get; set; }

        /// <summary>
        /// 数据分组级别：0-代表被分组，1-开始分组，2-结束分组
        /// </summary>
        public int DataGroupLevel { get; set; } = 0;

        /// <summary>
        /// 是否主组织
        /// </summary>
        public bool IsMainOrg { get; set; }

        /// <summary>
        ///  扩展属性
        /// </summary>
        public Dictionary<string, object> ExtendProperties
        {
            get
            {
                // If a caller assigned null, this creates a fresh empty dictionary, so the getter
                // never returns null.
                if (_extendProperties == null)
                {
                    _extendProperties = new Dictionary<string, object>();
                }
                return _extendProperties;
            }
            set
            {
                _extendProperties = value;
            }
        }

        /// <summary>
        /// Uses the default comparer, so keys in this dictionary are case-sensitive.
        /// </summary>
        private Dictionary<string, object> _extendProperties = new Dictionary<string, object>();



        /// <summary>
        /// DimensionId and DimensionNumber can only be set here because their setters are private,
        /// while the title stays writable afterwards. The argument order is id, then number, then
        /// title.
        /// </summary>
        public KDDynamicDimensionItem( int dimensionId,string dimensionNumber, string dimensionTitle)
        {
            DimensionId = dimensionId;
            DimensionNumber = dimensionNumber;
            DimensionTitle = dimensionTitle;
        }
    }

    /// <summary>
    /// 动态维度组合模型
    /// </summary>
    [Serializable]
    public class KDDynamicDimensionItemGroup : IEnumerable<KDDynamicDimensionItem>
    {
        #region 成员变量

        /// <summary>
        /// Keeps insertion order and does not check for duplicate dimension IDs.
        /// </summary>
        List<KDDynamicDimensionItem> _dimensionGroup = new List<KDDynamicDimensionItem>();

        #endregion

        #region 构造函数

        public KDDynamicDimensionItemGroup()
        {
        }

        #endregion

        #region 方法

        public void Add(KDDynamicDimensionItem item)
        {
            _dimensionGroup.Add(item);
        }

        public void Add(List<KDDynamicDimensionItem> items)
        {
            _dimensionGroup.AddRange(items);
        }

        #endregion

        #region 属性

        /// <summary>
        /// Valid indexes run from 0 to Count-1; any other index makes the list throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public KDDynamicDimensionItem this[int i]
        {
            get { return _dimensionGroup[i]; }
        }

        public int Count
        {
            get { return _dimensionGroup.Count; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields lazily from the live list, so adding items during a foreach makes the next step
        /// throw InvalidOperationException.
        /// </summary>
        public IEnumerator<KDDynamicDimensionItem> GetEnumerator()
        {
            foreach (KDDynamicDimensionItem dimInfo in _dimensionGroup)
            {
                yield return dimInfo;
            }
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicDimensionItem dimInfo in _dimensionGroup)
            {
                yield return dimInfo;
            }
        }

        #endregion

    }
}
