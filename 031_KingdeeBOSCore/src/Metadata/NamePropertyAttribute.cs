/*
 * Property attribute carrying one property name, serialized as "PropertyName" and left out when
 * null.
 */
using System;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata
{
    [Serializable]
    public class NamePropertyAttribute : PropertyAttributeBase
    {
        [DataMember(Name = "PropertyName", EmitDefaultValue = false)]
        public string PropertyName { get; set; }
    }
}
