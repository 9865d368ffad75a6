/*
 * Maps entry keys to row indexes.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    /// <summary>
    /// 业务单和实体行索引关系
    /// </summary>
    public class BusinessEntryRowIndex : Dictionary<string, int>
    {
        /// <summary>
        /// Keys ignore case under the invariant culture, so "FEntity" and "fentity" share one slot.
        /// </summary>
        public BusinessEntryRowIndex() : base(StringComparer.InvariantCultureIgnoreCase) { }

        public int GetRowIndex(string entryKey)
        {
            int entryRowIndex = 0;

            if (this.TryGetValue(entryKey, out entryRowIndex))
            {
                return entryRowIndex;
            }
            // A missing key gives -1 rather than throwing.
            return -1;
        }

        public void SetRowIndex(string entryKey, int rowIndex)
        {
            // The indexer adds a new key or overwrites an existing one, whereas Add would throw on
            // a duplicate.
            this[entryKey] = rowIndex;
        }
    }
}
