/*
 * Holds the items of one creation organization, grouped by use organization id, where each use
 * organization owns an AllocationUseOrgCollection that Add creates the first time that id is seen.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocationCreateOrg<T> : Dictionary<long, AllocationUseOrgCollection<T>>
    {
        /// <summary>
        /// 创建组织
        /// </summary>
        public long CreateOrgId { get; set; }

        public AllocationCreateOrg(long createOrgId)
        {
            CreateOrgId = createOrgId;
        }

        /// <summary>
        /// 根据使用组织，将实体数据加入到对应的集合中
        /// </summary>
        public void Add(long useOrgId, T entityItem)
        {
            // The bucket is created only when missing, so a second item for the same use
            // organization goes into the collection already stored under that key.
            if (!base.ContainsKey(useOrgId))
            {
                base[useOrgId] = new AllocationUseOrgCollection<T>(useOrgId);
            }
            base[useOrgId].Add(entityItem);
        }

        public T GetItem(long useOrgId)
        {
            if (base.ContainsKey(useOrgId))
            {
                return base[useOrgId].GetItem();
            }
            // An unknown use organization yields default(T), which is null for reference types;
            // GetItems below yields null in the same case, so callers must check before using the
            // result.
            return default(T);
        }

        public List<T> GetItems(long useOrgId)
        {
            if (base.ContainsKey(useOrgId))
            {
                return base[useOrgId].GetItems();
            }
            return null;
        }

    }
}
