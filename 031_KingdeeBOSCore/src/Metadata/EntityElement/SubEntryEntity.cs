/*
 * Entry entity marked as a sub-body. It is linked to its parent entry by key, and the parent
 * object itself is held in a separate property.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 子单据体：挂在某个单据体行下的明细
    /// </summary>
    [Serializable]
    public class SubEntryEntity : EntryEntity
    {
        public SubEntryEntity()
            : this("")
        {
        }

        public SubEntryEntity(string key)
            : base(key)
        {
            // Set after the base constructor runs; subclasses in turn overwrite it with their own
            // type after this line.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SUBBILLBODY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SUBBILLBODY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        /// <summary>父单据体的标识</summary>
        [SimpleProperty]
        public string ParentEntityKey { get; set; }

        /// <summary>父单据体（运行时由业务信息关联）</summary>
        public EntryEntity ParentEntity { get; set; }
    }
}
