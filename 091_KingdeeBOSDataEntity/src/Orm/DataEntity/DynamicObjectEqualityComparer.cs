using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>
    /// Compares data entities. Without properties: equal when both primary keys are set (not null, 0 or empty) and
    /// equal, else only the same object. With pairs of properties: equal when, for every pair, the first object's
    /// value of the first property equals the second object's value of the second property.
    /// </summary>
    public class DynamicObjectEqualityComparer : IEqualityComparer<DynamicObject>
    {
        private readonly List<KeyValuePair<DynamicProperty, DynamicProperty>> _properties;

        public DynamicObjectEqualityComparer()
        {
        }

        public DynamicObjectEqualityComparer(List<KeyValuePair<DynamicProperty, DynamicProperty>> properties)
        {
            this._properties = properties;
        }

        public bool Equals(DynamicObject x, DynamicObject y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (x == null || y == null)
            {
                return false;
            }
            if (this._properties != null)
            {
                foreach (KeyValuePair<DynamicProperty, DynamicProperty> pair in this._properties)
                {
                    if (!object.Equals(pair.Key.GetValue(x), pair.Value.GetValue(y)))
                    {
                        return false;
                    }
                }
                return true;
            }
            object xKey = OrmUtils.GetPrimaryKeyValue(x, false);
            object yKey = OrmUtils.GetPrimaryKeyValue(y, false);
            return IsSet(xKey) && IsSet(yKey) && object.Equals(xKey, yKey);
        }

        public int GetHashCode(DynamicObject obj)
        {
            if (obj == null)
            {
                return 0;
            }
            if (this._properties != null)
            {
                // Only pairs that read the same property on both sides give the same value for equal objects.
                int hash = 17;
                foreach (KeyValuePair<DynamicProperty, DynamicProperty> pair in this._properties)
                {
                    if (object.ReferenceEquals(pair.Key, pair.Value))
                    {
                        object value = pair.Key.GetValue(obj);
                        hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                    }
                }
                return hash;
            }
            object key = OrmUtils.GetPrimaryKeyValue(obj, false);
            return IsSet(key) ? key.GetHashCode() : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }

        private static bool IsSet(object key)
        {
            if (key == null || key is DBNull)
            {
                return false;
            }
            string text = key as string;
            if (text != null)
            {
                return text.Length > 0;
            }
            if (key is ValueType)
            {
                return !key.Equals(Activator.CreateInstance(key.GetType()));
            }
            return true;
        }
    }
}
