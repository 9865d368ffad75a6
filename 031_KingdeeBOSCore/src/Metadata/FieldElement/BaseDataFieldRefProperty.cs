/*
 * Stores the base-data property references for a field and keeps a case-insensitive Key index
 * beside the list. Every insert, replace, remove and clear on the collection also updates that
 * index. This lets GetProperty and ExistsKey find a reference without scanning the list. Each
 * reference pairs a Key with an optional EntityName and the PropertyName it maps to.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
	/// <summary>
	/// 基础资料属性引用
	/// </summary>
	[Serializable]
	[DataEntityType]
	public class BaseDataFieldRefPropertyCollection : System.Collections.ObjectModel.Collection<BaseDataFieldRefProperty>
    {
        /// <summary>
        /// Scans the list in order and returns the PropertyName of the first item whose Key matches
        /// ignoring case, or string.Empty when nothing matches. With duplicate keys this gives the
        /// first item, while GetProperty gives the last one added.
        /// </summary>
        public string GetPropertyName(string key)
        {
            string propertyname = string.Empty;
            foreach (BaseDataFieldRefProperty propertyRef in base.Items)
            {
                if (StringUtils.EqualsIgnoreCase(propertyRef.Key, key))
                {
                    propertyname = propertyRef.PropertyName;
                    break;
                }
            }
            return propertyname;
        }

        protected override void InsertItem(int index, BaseDataFieldRefProperty item)
        {
            base.InsertItem(index, item);
            // Insert and Add both come through here. The indexer assignment replaces an index
            // entry with the same key, and a null Key throws from the dictionary.
            this.map[item.Key] = item;
        }

        protected override void SetItem(int index, BaseDataFieldRefProperty item)
        {
            // The old item's key is removed before the new item is indexed, so replacing item "A"
            // with item "B" leaves only "B" in the index.
            this.map.Remove(this[index].Key);
            base.SetItem(index, item);
            this.map[item.Key] = item;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            this.map.Clear();
        }
        protected override void RemoveItem(int index)
        {
            BaseDataFieldRefProperty item = this[index];
            this.map.Remove(item.Key);
            base.RemoveItem(index);
        }

        /// <summary>
        /// Case-insensitive, so "FNumber" and "fnumber" are one entry. The last item added under a
        /// key is the one stored.
        /// </summary>
        private Dictionary<string, BaseDataFieldRefProperty> map = new Dictionary<string, BaseDataFieldRefProperty>(StringComparer.OrdinalIgnoreCase); // 加一层索引


        /// <summary>
        /// Returns null for a null key or when no item has the key.
        /// </summary>
        public BaseDataFieldRefProperty GetProperty(string key)
        {
            BaseDataFieldRefProperty property = null;
            if (key == null) return property;
            if (this.map.TryGetValue(key, out property)) return property;
            return property;
        }

        public bool ExistsKey(string key)
        {
            if (key == null)
                return false;
            return this.map.ContainsKey(key);
        }
	}

	/// <summary>
	/// 基础资料属性引用
	/// </summary>
	[Serializable]
	public class BaseDataFieldRefProperty
	{
        public BaseDataFieldRefProperty()
        {
        }

        /// <summary>
        /// Leaves EntityName null, so ToString gives just the Key.
        /// </summary>
        public BaseDataFieldRefProperty(string key, string propertyname):this(key, null, propertyname)
        {
        }

        public BaseDataFieldRefProperty(string key, string entityname, string propertyname)
        {
            this.Key = key;
            this.PropertyName = propertyname;
            this.EntityName = entityname;
        }

        /// <summary>
        /// 实体名称
        /// </summary>
        public string EntityName { get; set; }
        /// <summary>
        /// key
        /// </summary>
        public string Key { get; set; }
		/// <summary>
		/// 属性名称
		/// </summary>
		public string PropertyName { get; set; }
		/// <summary>
		/// 是否多语言
		/// </summary>
		public bool IsLocale { get; set; }

		/// <summary>
		/// 数据库返回类型
		/// </summary>
		public int DatabaseType { get; set; }

        public override string ToString()
        {
            // Gives "E.K" for EntityName "E" and Key "K", and only "K" when EntityName is null or
            // empty.
            return string.IsNullOrEmpty(EntityName) ? Key : EntityName + "." + Key;
        }
	}
}
