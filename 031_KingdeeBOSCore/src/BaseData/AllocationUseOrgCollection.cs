/*
 * Holds a list of items for one use-org id. GetItems returns a new list copy, and GetItem returns
 * the first item, or default(T) when the list is empty.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.BaseData
{
	public class AllocationUseOrgCollection<T> : List<T>
	{
		public long UseOrgId { get; set; }

		public AllocationUseOrgCollection(long useOrgId)
		{
			this.UseOrgId = useOrgId;
		}

		public List<T> GetItems()
		{
			return this.ToList<T>();
		}

		public T GetItem()
		{
			return this.ToList<T>().FirstOrDefault<T>();
		}
	}
}
