// STAND-IN (Kingdee.BOS.App.Core, part 098): the app server's ORM data-entity cache manager. Entities whose type has
// DataEntityCacheType.ORM_CACHE are cached by the app server's data manager, which is not in the tree; nothing here
// caches loaded entities (094's DBUtils reads the database each time), so there is nothing to drop for a type.
// Caller: 022 MFGDataManagerUtil.ClearDataEntityCache (and 079 through it).
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.App.Core
{
    public class DataEntityCacheManager
    {
        private readonly Context ctx;

        private readonly DynamicObjectType dt;

        public DataEntityCacheManager(Context ctx, DynamicObjectType dt)
        {
            this.ctx = ctx;
            this.dt = dt;
        }

        /// <summary>Drops the cached entities of the type: none are held in this build.</summary>
        public void RemoveCacheByDt()
        {
        }
    }
}
