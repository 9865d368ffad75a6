/*
 * Expression context backed by a ConcurrentDictionary: reads look up a key, and writes add the key
 * or overwrite its value. A map passed in is shared with the caller, so the caller can see writes
 * made through the context. A null argument gets a new private map.
 */
using System.Collections.Concurrent;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    class ConcurrentMapExpContext : NExpContext
    {

        public ConcurrentDictionary<string, object> ConcurrentMap
        {
            get;
            private set;
        }

        public ConcurrentMapExpContext(ConcurrentDictionary<string, object> dataMap = null)
        {
            ConcurrentMap = dataMap ?? new ConcurrentDictionary<string, object>();
            BindGetField(GetValue);
            BindSetField(SetValue);
        }

        private bool GetValue(string key, out object value)
        {
            if (ConcurrentMap.TryGetValue(key, out value))
            {
                return true;
            }
            else
            {
                // A missing key yields null and false, so the lookup can move on to other sources.
                value = null;
                return false;
            }
        }

        private bool SetValue(string key, object newValue)
        {
            // The last writer wins, and the method always reports success.
            ConcurrentMap.AddOrUpdate(key, newValue, ((k, v) =>
            {
                return newValue;
            }));
            return true;
        }

    }
}
