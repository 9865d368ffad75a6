using System;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.Core.MFG.EntityHelper
{
    /// <summary>
    /// Builds a grouping key of a data row from the values of some fields (for GroupBy): two rows
    /// get equal keys when all those values are equal. A base-data field takes its id value. A field
    /// the row's own object does not hold is read from the row's parent objects (e.g. head fields of
    /// an entry row, or the fields of the entity named by entityKey).
    /// </summary>
    public class DynamicObjectGroupKey
    {
        private readonly string[] _propertyNames;

        public DynamicObjectGroupKey(string[] keyFields, BusinessInfo info, string entityKey = null)
        {
            this._propertyNames = keyFields.Select(key =>
            {
                Field field = info == null ? null : info.GetField(key);
                if (field == null)
                {
                    return key;
                }
                return field is BaseDataField ? field.PropertyName + "_Id" : field.PropertyName;
            }).ToArray();
        }

        /// <summary>Keys named by the rows' own property names (078 MergeService.cs passes the rows' type).</summary>
        public DynamicObjectGroupKey(string[] keyFields, Kingdee.BOS.Orm.Metadata.DataEntity.DynamicObjectType dt)
        {
            this._propertyNames = keyFields.ToArray();
        }

        public Key GetKey(DynamicObject row)
        {
            object[] values = new object[this._propertyNames.Length];
            for (int i = 0; i < this._propertyNames.Length; i++)
            {
                values[i] = ReadValue(row, this._propertyNames[i]);
            }
            return new Key(values, row);
        }

        private static object ReadValue(DynamicObject row, string propertyName)
        {
            for (DynamicObject obj = row; obj != null; obj = obj.Parent as DynamicObject)
            {
                if (obj.DynamicObjectType.Properties.ContainsKey(propertyName))
                {
                    return obj[propertyName];
                }
            }
            return null;
        }

        /// <summary>
        /// A group key: equal when the values are equal one by one; Row is the row it was taken from.
        /// </summary>
        public class Key : IEquatable<Key>
        {
            public Key(object[] values, DynamicObject row)
            {
                this.Values = values ?? new object[0];
                this.Row = row;
            }

            public object[] Values { get; private set; }

            public DynamicObject Row { get; private set; }

            public bool Equals(Key other)
            {
                if (other == null || other.Values.Length != this.Values.Length)
                {
                    return false;
                }
                for (int i = 0; i < this.Values.Length; i++)
                {
                    if (!object.Equals(this.Values[i], other.Values[i]))
                    {
                        return false;
                    }
                }
                return true;
            }

            public override bool Equals(object obj)
            {
                return this.Equals(obj as Key);
            }

            public override int GetHashCode()
            {
                int hash = 17;
                foreach (object value in this.Values)
                {
                    hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                }
                return hash;
            }
        }
    }
}
