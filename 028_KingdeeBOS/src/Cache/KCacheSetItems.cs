using System.Configuration;

namespace Kingdee.BOS.Cache
{
	/// <summary>
	/// 缓存项配置组
	/// </summary>
	public class KCacheSetItems : ConfigurationElementCollection
	{
		/// <summary>
		/// 创建配置实体
		/// </summary>
		/// <returns>缓存项</returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new KCacheSetItem();
		}
		/// <summary>
		/// 获取键值
		/// </summary>
		/// <param name="element">配置资源</param>
		/// <returns>字符串</returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			// Items are keyed by ID, so lookups through this[string] use it.
			return ((KCacheSetItem)(element)).ID;
		}
		/// <summary>
		/// 集合类型
		/// </summary>
		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
				// BasicMap means each entry appears directly as an Item element, without add,
				// remove or clear tags.
				return ConfigurationElementCollectionType.BasicMap;
			}
		}
		/// <summary>
		/// 元素名
		/// </summary>
		protected override string ElementName
		{
			get
			{
				return "Item";
			}
		}
		/// <summary>
		/// 缓存项获取
		/// </summary>
		/// <param name="Id">ID</param>
		/// <returns>缓存项</returns>
		public KCacheSetItem this[string Id]
		{
			get
			{
				// Returns null when no item has this ID.
				return (KCacheSetItem)BaseGet(Id);
			}
		}
		/// <summary>
		/// 缓存项获取
		/// </summary>
		/// <param name="index">索引位</param>
		/// <returns>缓存项</returns>
		public KCacheSetItem this[int index]
		{
			get
			{
				return (KCacheSetItem)BaseGet(index);
			}
			set
			{
				// Replaces the element at this position and keeps its place in the order.
				if (BaseGet(index) != null)
				{
					BaseRemoveAt(index);
				}
				BaseAdd(index, value);
			}
		}
	}
}
