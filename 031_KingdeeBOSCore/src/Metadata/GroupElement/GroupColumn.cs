/*
 * Serializable ORM data entity naming one field key used as a group column.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.GroupElement
{
    [Serializable]
    [DataEntityType]
    public class GroupColumn
    {
        public GroupColumn() { }

        [SimpleProperty(true)]
        public string FieldKey { get; set; }
    }
}
