/*
 * A sealed internal DynamicObjectCollection subclass with no members of its own; it only passes
 * the item type and parent to the base constructor.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    internal sealed class StatusDynamicObjectCollection : DynamicObjectCollection
    {
        public StatusDynamicObjectCollection(DynamicObjectType itemDt, object parent) : base(itemDt, parent)
        {
        }
    }
}
