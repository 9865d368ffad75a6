/*
 * Models flex dimension entries whose value is either a single number or a range between two value
 * numbers. It also defines a group of such entries that can remember the dimension data group and
 * report item passed to it. GetValueNumberRange folds the two value numbers into one display
 * string.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 扩展维度详细信息
    /// </summary>
    [Serializable]
    public class KDDynamicFlexItem
    {
        /// <summary>
        /// 扩展维度字符
        /// </summary>
        public string Number { get; private set; }

        /// <summary>
        /// 扩展维度标题
        /// </summary>
        public string Name { get; set; }

        public string ValueNumber1 { get; set; }

        public string ValueNumber2 { get; set; }

        public KDDynamicFlexItem(string number)
        {
            Number = number;
        }

        /// <summary>
        /// Traces: both values blank gives an empty string; "100" with a blank ValueNumber2 gives
        /// "100"; "100" and "100" give "100"; "100" and "199" give "100:199". The equality test is
        /// ordinal and case-sensitive.
        /// </summary>
        public string GetValueNumberRange()
        {
            if (string.IsNullOrWhiteSpace(ValueNumber1) && string.IsNullOrWhiteSpace(ValueNumber2))
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(ValueNumber2))
            {
                return ValueNumber1;
            }
            if (ValueNumber1 == ValueNumber2)
            {
                return ValueNumber1;
            }
            return string.Format("{0}:{1}", ValueNumber1, ValueNumber2);
        }
    }

    public class KDDynamicFlexItemGroup : IEnumerable<KDDynamicFlexItem>
    {
        /// <summary>
        /// Set only by the two-argument constructor; the parameterless constructor leaves both this
        /// and ReportItem null.
        /// </summary>
        public KDDynamicDimensionDataGroup DimensionDataGroup { get; private set; }

        public KDDynamicReportItem ReportItem { get; private set; }

        /// <summary>
        /// Holds entries in insertion order; an index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        List<KDDynamicFlexItem> _itemGroup = new List<KDDynamicFlexItem>();

        #region 构造函数

        public KDDynamicFlexItemGroup(KDDynamicDimensionDataGroup dimenDataGroup, KDDynamicReportItem rptItem)
        {
            this.DimensionDataGroup = dimenDataGroup;
            this.ReportItem = rptItem;
        }

        public KDDynamicFlexItemGroup()
        {
        }

        #endregion

        #region 属性

        public int Count
        {
            get { return _itemGroup.Count; }
        }

        #endregion

        #region 方法

        public void Add(KDDynamicFlexItem item)
        {
            _itemGroup.Add(item);
        }

        public void Add(List<KDDynamicFlexItem> items)
        {
            _itemGroup.AddRange(items);
        }

        public KDDynamicFlexItem this[int i]
        {
            get { return _itemGroup[i]; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<KDDynamicFlexItem> GetEnumerator()
        {
            foreach (KDDynamicFlexItem item in _itemGroup)
            {
                yield return item;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicFlexItem item in _itemGroup)
            {
                yield return item;
            }
        }

        #endregion
    }
}
