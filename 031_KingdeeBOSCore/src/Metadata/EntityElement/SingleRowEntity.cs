/*
 * Entry entity fixed to the single-row element type. The parameterless constructor passes an empty
 * key, so both constructors set the type.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 单行单据体：只有一行的单据体
    /// </summary>
    [Serializable]
    public class SingleRowEntity : EntryEntity
    {
        public SingleRowEntity()
            : this("")
        {
        }

        public SingleRowEntity(string key)
            : base(key)
        {
            // Runs after the base constructor, so it replaces whatever type the base set.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SINGLEROWENTITY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SINGLEROWENTITY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
    }
}
