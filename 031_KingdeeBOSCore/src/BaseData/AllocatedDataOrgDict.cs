/*
 * Maps a using organization id to one allocated row. Adding again for the same organization is
 * ignored, so the first row wins, and Get returns null instead of throwing when the id is absent.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BaseData
{
    public class AllocatedDataOrgDict:  Dictionary<long, AllocatedData>
    {
        public void AddOrgAllocatedData(long orgId, AllocatedData allocatedData)
        {
            AllocatedData findAllocatedData;
            if (!TryGetValue(orgId, out findAllocatedData))
            {
                Add(orgId, allocatedData);
            }
        }

        public AllocatedData Get(long orgId)
        {
            AllocatedData findAllocatedData;
            if (TryGetValue(orgId, out findAllocatedData))
            {
                return findAllocatedData;
            }
            return null;
        }
    }

    
}
