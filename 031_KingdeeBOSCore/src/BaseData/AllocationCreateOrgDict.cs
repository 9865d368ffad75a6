/*
 * Groups items in two levels: the dictionary maps a create-org id to an AllocationCreateOrg<T>,
 * which sorts its items further by use-org id. Add creates the holder the first time a create-org
 * id is seen.
 */
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
	public class AllocationCreateOrgDict<T> : Dictionary<long, AllocationCreateOrg<T>>
	{
		public AllocationCreateOrgDict()
		{
		}

		public void Add(long createOrgId, long useOrgId, T entityItem)
		{
			AllocationCreateOrg<T> createOrg;
			if (!base.TryGetValue(createOrgId, out createOrg))
			{
				createOrg = new AllocationCreateOrg<T>(createOrgId);
				base[createOrgId] = createOrg;
			}
			createOrg.Add(useOrgId, entityItem);
		}

		public T GetItem(long createOrgId, long useOrgId)
		{
			AllocationCreateOrg<T> createOrg;
			if (base.TryGetValue(createOrgId, out createOrg))
			{
				return createOrg.GetItem(useOrgId);
			}
			return default(T);
		}

		public List<T> GetItems(long createOrgId, long useOrgId)
		{
			AllocationCreateOrg<T> createOrg;
			if (base.TryGetValue(createOrgId, out createOrg))
			{
				return createOrg.GetItems(useOrgId);
			}
			// An unknown create-org id gives null here, while GetItem gives default(T).
			return null;
		}
	}
}
