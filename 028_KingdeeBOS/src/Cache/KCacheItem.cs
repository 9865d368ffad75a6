namespace Kingdee.BOS.Cache
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// 缓存项
	/// </summary>
	public class KCacheItem
	{
		/// <summary>
		/// Key
		/// </summary>
		private string key = "";

		/// <summary>
		/// 附属值
		/// </summary>
		private object value;

		/// <summary>
		/// 时间片
		/// </summary>
		private TimeSpan ts;

		/// <summary>
		/// 自定义TAG
		/// </summary>
		private List<string> tags;

		/// <summary>
		/// 版本
		/// </summary>
		private object version;

		/// <summary>
		/// 构造方法
		/// </summary>
		public KCacheItem()
		{
		}

		/// <summary>
		/// 缓存键
		/// </summary>
		public string Key { get { return key; } set { key = value; } }

		/// <summary>
		/// 缓存值
		/// </summary>
		public object Value { get { return value; } set { this.value = value; } }

		/// <summary>
		/// 缓存时间片
		/// </summary>
		public TimeSpan Timespan { get { return ts; } set { ts = value; } }

		/// <summary>
		/// 标签组
		/// </summary>
		public List<string> Tags { get { return tags; } set { tags = value; } }

		/// <summary>
		/// 缓存版本
		/// </summary>
		public object Version { get { return version; } set { version = value; } }
	}
}
