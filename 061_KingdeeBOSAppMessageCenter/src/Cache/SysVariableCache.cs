/*
 * Thin wrapper over an area cache with the fixed region "SysVariableCache". It stores arbitrary
 * objects under caller-chosen keys for one database id.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BosCache;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    public class SysVariableCache : AbstractAreaCache
    {
        public SysVariableCache(string dbId) : base(dbId, "SysVariableCache")
        {
        }

        public void Clear()
        {
            ClearRegionCache();
        }

        /// <summary>
        /// Keys are used as given, so callers must keep them unique across all values in this
        /// region.
        /// </summary>
        public void SetValue(string key, object value)
        {
            SetCache(key, value);
        }

        public object GetValue(string key)
        {
            return GetCache(key);
        }
    }
}
