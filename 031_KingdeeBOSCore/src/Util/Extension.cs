/*
 * Extension methods that treat a Collection of TaxDetailSubEntryEntity.KeyValuePair items as a
 * small lookup table. Keys are matched case-insensitively under the invariant culture. Each method
 * walks the pairs in order and acts on the first match, and none of them adds a pair for a missing
 * key.
 */
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.Util
{
    public static class Extension
    {
        /// <summary>
        /// With isCompareKey false the same loop tests pair values instead of keys, so one call can
        /// check for either side.
        /// </summary>
        public static bool IsRalateTaxInfoKeyExist(this Collection<TaxDetailSubEntryEntity.KeyValuePair> keys, string key, bool isCompareKey = true)
        {
            foreach (TaxDetailSubEntryEntity.KeyValuePair pair in keys)
            {
                if (isCompareKey)
                {
                    if (pair.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
                else if (pair.Value.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;    
                }
            }
            return false;
        }

        public static void SetValue (this Collection<TaxDetailSubEntryEntity.KeyValuePair> keys,string key, string value)
        {
            foreach (TaxDetailSubEntryEntity.KeyValuePair pair in keys)
            {
                if (pair.Key.Equals(key,StringComparison.InvariantCultureIgnoreCase))
                {
                    // Only the first matching pair is changed. Later pairs with the same key keep
                    // their values, and a missing key leaves the collection as it was.
                    pair.Value = value;
                    break;
                }
            }
        }

        public static string GetValue(this Collection<TaxDetailSubEntryEntity.KeyValuePair> keys, string key)
        {
            foreach (TaxDetailSubEntryEntity.KeyValuePair pair in keys)
            {
                if (pair.Key.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    return pair.Value;
                }
            }
            // With no match the key itself comes back, so GetValue(keys, "Rate") returns "Rate".
            return key;
        }
    }
}
