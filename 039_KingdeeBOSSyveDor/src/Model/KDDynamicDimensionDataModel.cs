/*
 * Models one resolved dimension value (its dimension, ID, number, name and flex items) and a
 * serializable, ordered group of such values. The group can reduce itself to a text key by sorting
 * its entries by dimension ID and joining each ID with its number. Groups holding the same values
 * in a different order therefore produce the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.SyveDor.Model
{
    /// <summary>
    /// 维度记录
    /// </summary>
    [Serializable]
    public class KDDynamicDimensionData
    {
        public KDDynamicDimensionItem DimensionItem { get; set; }

        public string ID { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The constructor creates this list empty, so callers can add flex items straight away.
        /// </summary>
        public List<KDDynamicFlexItem> FlexItems { get; set; }

        /// <summary>
        /// Not set by the constructor; it stays null until a caller assigns it.
        /// </summary>
        public List<List<KDDynamicFlexItem>> FlexItemsGroup { get; set; }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public Dictionary<string, object> ExtendPropertyData
        {
            get { return _extendPropertyData; }
        }
        
        /// <summary>
        /// Keys ignore case, so "Code" and "code" address the same entry, and ExtendPropertyData
        /// returns this same instance for callers to change in place.
        /// </summary>
        public Dictionary<string, object> _extendPropertyData = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public KDDynamicDimensionData(KDDynamicDimensionItem dimensionItem, string id, string number, string name)
        {
            DimensionItem = dimensionItem;
            ID = id;
            Number = number;
            Name = name;
            FlexItems = new List<KDDynamicFlexItem>();
        }
    }

    /// <summary>
    /// 维度记录集合
    /// </summary>
    [Serializable]
    public class KDDynamicDimensionDataGroup : IEnumerable<KDDynamicDimensionData>
    {
        #region 成员变量

        List<KDDynamicDimensionData> _data = new List<KDDynamicDimensionData>();

        #endregion

        #region 构造函数

        public KDDynamicDimensionDataGroup()
        {
        }

        #endregion
        
        #region 方法

        public void Add(KDDynamicDimensionData data)
        {
            _data.Add(data);
        }

        public void Add(List<KDDynamicDimensionData> datas)
        {
            _data.AddRange(datas);
        }

        #endregion

        #region 属性

        public KDDynamicDimensionData this[int i]
        {
            get { return _data[i]; }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<KDDynamicDimensionData> GetEnumerator()
        {
            foreach (KDDynamicDimensionData data in _data)
            {
                yield return data;
            } 
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (KDDynamicDimensionData data in _data)
            {
                yield return data;
            }
        }

        #endregion
        
        #region 扩展方法

        /// <summary>
        /// Example: an entry with DimensionId 3 and Number "A01", followed by one with DimensionId
        /// 1 and Number "B", gives "1:B|3:A01". An empty group gives an empty string. LINQ's
        /// orderby is stable, so entries that share an ID keep their insertion order.
        /// </summary>
        public string GenDimensionKey()
        {
            List<string> result = new List<string>();

            var currentDimDatas = from p in _data
                                  orderby p.DimensionItem.DimensionId
                                  select p;

            foreach (KDDynamicDimensionData dimData in currentDimDatas)
            {
                result.Add(string.Format("{0}:{1}", dimData.DimensionItem.DimensionId, dimData.Number));
            }

            return string.Join("|", result);
        }

        #endregion
    }
}
