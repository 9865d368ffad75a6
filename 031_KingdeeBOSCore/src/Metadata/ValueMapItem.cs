/*
 * Maps stored values to localized descriptions through an attribute that holds an array of
 * ValueMapItem. Values are lowercased when the attribute is built, so lookups compare in
 * lowercase. GetItemName turns a comma-separated value into comma-separated names, and GetStores
 * builds [value, name] pairs for dropdown lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Metadata
{
    /// <summary>
    /// 映射项定义类型
    /// </summary>
    [Serializable]
    public class ValueMapItem
    {
        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public LocaleValue Name { get; set; }
    }

    /// <summary>
    /// 值映射特性
    /// </summary>
    [Serializable, JsonWithInstClassNameAttribute]
    public class ValueMapAttribute : Attribute
    {
        // 映射值数组
        private ValueMapItem[] ValueMapItems;

        private ValueMapAttribute()
        {
        }

        /// <summary>
        /// 构造函数（集合）
        /// </summary>
        /// <param name="items">映射项集合</param>
        public ValueMapAttribute(IEnumerable<ValueMapItem> items)
        {
            // A null list leaves the array null, so GetItemName then returns an empty string.
            if (items != null)
            {
                // 初始化映射项数组
                this.ValueMapItems = items.ToArray();
                foreach (ValueMapItem item in items)
                {
                    // This lowercases Value on the caller's own item objects; for a list or array
                    // these are the same objects the array holds.
                    if (item.Value != null) item.Value = item.Value.ToLowerInvariant();
                }
            }
        }

        /// <summary>
        /// 获取值对应的描述
        /// </summary>
        /// <param name="value">映射值(值小写)</param>
        /// <returns>值对应的描述</returns>
        public string GetItemName(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (ValueMapItems == null)
            {
                return string.Empty;
            }
            // Example: items "a"→"Yes" and "c"→"No" with input "A,b" give "Yes". Output follows
            // item order, and parts are not trimmed, so " c" does not match.
            var values = value.ToString().ToLowerInvariant().Split(',');
            var itemStrings = ValueMapItems
                .Where(v => values.Contains(v.Value.ToLowerInvariant()))
                .Select(v => v.Name.ToString());

            return string.Join(",", itemStrings);
        }

        /// <summary>
        /// 取值映射下拉资料
        /// </summary>
        /// <returns>资料(item为json数组)</returns>
        public JSONArray GetStores()
        {
            JSONArray stores = new JSONArray();
            foreach (var item in ValueMapItems)
            {
                // Each item becomes a two-element array [value, display name].
                stores.Add(CreateEnumItem(item.Value.ToString(), item.Name.ToString()));
            }
            return stores;
        }

        /// <summary>
        /// 产生枚举数据项
        /// </summary>
        /// <param name="value">取值</param>
        /// <param name="displayValue">显示值</param>
        /// <returns>枚举数据的一项（json）</returns>
        protected JSONArray CreateEnumItem(object value, string displayValue)
        {
            JSONArray array = new JSONArray();
            array.Add(value);
            array.Add(displayValue);
            return array;
        }
    }

}
