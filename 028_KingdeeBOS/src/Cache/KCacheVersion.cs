namespace Kingdee.BOS.Cache
{
	using System;

	/// <summary>
	/// 使用递增来判断版本
	/// </summary>
	public class KCacheVersion
	{
		/// <summary>
		/// 内部版本号
		/// </summary>
		private long InnerVersion = 1;

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="ver">KCacheVersion 版本类</param>
		public KCacheVersion(KCacheVersion ver)
		{
			// Each copy is one higher than its source. A copy of a version reporting "3" reports
			// "4". ver must not be null.
			this.InnerVersion = ver.InnerVersion + 1;
		}

		/// <summary>
		/// 缓存版本
		/// </summary>
		public string Version { get { return Convert.ToString(InnerVersion); } }
	}
}
