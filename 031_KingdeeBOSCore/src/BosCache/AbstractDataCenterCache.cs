/*
 * Ties an area cache to a data center, taking the area either from a context's database cache key
 * or from a database id given directly.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.Core.BosCache
{
	/// <summary>
	/// 数据中心缓存的基类
	/// </summary>
	public abstract class AbstractDataCenterCache : AbstractAreaCache
	{
		public AbstractDataCenterCache(Kingdee.BOS.Context ctx, string region) : base(string.Empty, region)
		{
            // The base receives an empty area, which is then replaced with the context's key.
            Area = ctx.GetDBCacheKey();
        }

		public AbstractDataCenterCache(string dbId, string region) : base(dbId, region)
		{
		}
	}
}
