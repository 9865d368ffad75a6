/*
 * Tree node for a sub-entry, taking its parent entry and parent key from the sub-entry's
 * ParentEntity.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.EntityElement;

namespace Kingdee.BOS.Core.FieldReader
{
    public class SubEntryEntityExt : EntityExt
    {
        public SubEntryEntity SubEntryEntity { get; set; }
        public EntryEntity ParentEntryEntity { get; set; }
        public List<SubEntryEntityExt> ChildSubEntryEntitys { get; set; }

        public SubEntryEntityExt()
        {
            ChildSubEntryEntitys = new List<SubEntryEntityExt>();
        }
        /// <summary>
        /// ParentEntity must be non-null; EntityKey and Entity are not set here, so callers assign
        /// them, as BillEntityTreeBuilder does.
        /// </summary>
        public SubEntryEntityExt(SubEntryEntity subEntryEntity) : this()
        {
            SubEntryEntity = subEntryEntity;
            ParentEntryEntity = subEntryEntity.ParentEntity;
            ParentEntityKey = subEntryEntity.ParentEntity.Key;

        }
    }
}
