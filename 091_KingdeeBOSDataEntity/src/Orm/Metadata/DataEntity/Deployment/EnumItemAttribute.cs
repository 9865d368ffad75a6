using System;

namespace Kingdee.BOS.Orm.Metadata.DataEntity.Deployment
{
    /// <summary>Describes a member of an enumeration deployed as enum data: its stored value, name and text resource.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class EnumItemAttribute : Attribute
    {
        public EnumItemAttribute(string value, string name, string resourceKey)
        {
            this.Value = value;
            this.Name = name;
            this.ResourceKey = resourceKey;
        }

        public string Value { get; private set; }

        public string Name { get; private set; }

        public string ResourceKey { get; private set; }
    }
}
