using System.Configuration;

namespace Kingdee.BOS.Cache
{
	/// <summary>
	/// 缓存类型集合
	/// </summary>
	public class KCacheTypes : ConfigurationElementCollection
	{
		/// <summary>
		/// 创建新的元素
		/// </summary>
		/// <returns>缓存类型节点</returns>
		protected override ConfigurationElement CreateNewElement()
		{
			return new KCacheType();
		}
		/// <summary>
		/// 获取元素键
		/// </summary>
		/// <param name="element">配置元素</param>
		/// <returns>字符串</returns>
		protected override object GetElementKey(ConfigurationElement element)
		{
			// Cache types are keyed by ID, so this[string] looks them up by ID.
			return ((KCacheType)(element)).ID;
		}
		/// <summary>
		/// 集合类型
		/// </summary>
		public override ConfigurationElementCollectionType CollectionType
		{
			get
			{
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
				// Each entry is written as a CacheType element.
				return "CacheType";
			}
		}
		/// <summary>
		/// 缓存类型
		/// </summary>
		/// <param name="CacheType">缓存类型名</param>
		/// <returns>缓存类型</returns>
		public KCacheType this[string CacheType]
		{
			get
			{
				// Returns null when no cache type has this ID.
				return (KCacheType)BaseGet(CacheType);
			}
		}
		/// <summary>
		/// 缓存类型
		/// </summary>
		/// <param name="index">缓存类型索引</param>
		/// <returns>缓存类型</returns>
		public KCacheType this[int index]
		{
			get
			{
				return (KCacheType)BaseGet(index);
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
