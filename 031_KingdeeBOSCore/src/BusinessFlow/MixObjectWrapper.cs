/*
 * Wraps a plug-in return value into a shape the ORM can serialize and later turns it back into a
 * value. SetValue sorts the input into one of four WrapType kinds and fills only the matching
 * field: SimpleObject for primitives and enums, CollectionObject for enumerables, whose items are
 * wrapped recursively, and ComplexObject for null or data-entity objects. GetValue, GetSingleValue
 * and GetMultipleValues read the value back by the same WrapType. GetSingleValue hands its result
 * to TypeHelper.Convert for the cast to the caller's type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 插件返回值包装器，用于插件返回值的二次序列化和反序列化
    /// 此包装器约束了插件返回值的数据类型
    /// </summary>
    [DataEntityType]
    [Serializable]
    public class MixObjectWrapper
    {
        /// <summary>
        /// Each wrapper, nested ones included, gets its own GUID string, so two wrappers of the
        /// same value still differ in UnifiedIdentifier; Equals does not look at it.
        /// </summary>
        public MixObjectWrapper()
        {
            this.UnifiedIdentifier = Guid.NewGuid().ToString();
            this.WrapType = WrapType.Primitive;
            this.TypeCode = TypeCode.Empty;
            this.SimpleObject = null;
            this.Description = null;
            this.CollectionObject = null;
            this.ComplexObject = null;
        }

        /// <summary>
        /// Chaining to the default constructor sets the identifier and defaults first; SetValue
        /// then overwrites the payload.
        /// </summary>
        public MixObjectWrapper(object wrappedObject) : this()
        {
            this.SetValue(wrappedObject);
        }

        [SimpleProperty(true)]
        public string UnifiedIdentifier { get; set; }

        [SimpleProperty]
        public WrapType WrapType { get; set; }

        [SimpleProperty]
        public TypeCode TypeCode { get; set; }

        [SimpleProperty]
        [DefaultValue(null)]
        public string Description { get; set; }

        [SimpleProperty]
        public string SimpleObject { get; set; }

        [CollectionProperty]
        public Collection<MixObjectWrapper> CollectionObject { get; set; }

        [ComplexProperty]
        public object ComplexObject { get; set; }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="value"></param>
        public void SetValue(object value)
        {
            // Clears every payload field, so a wrapper that is reused never keeps data from an
            // earlier value of a different kind.
            this.SimpleObject = null;
            this.Description = null;
            this.CollectionObject = null;
            this.ComplexObject = null;
            // Null is stored as a Complex wrapper with a null ComplexObject, so GetValue returns
            // null for it.
            if (value == null)
            {
                this.WrapType = WrapType.Complex;
                this.ComplexObject = value;
                return;
            }
            // For an enum, Convert.GetTypeCode gives the underlying integer type, for example
            // Int32. For an enum value of 2 named Open, SimpleObject becomes "2" and Description
            // becomes "Open".
            this.TypeCode = Convert.GetTypeCode(value);
            // This test must come before the IConvertible test, because enums also implement
            // IConvertible.
            if (value is Enum)
            {
                this.WrapType = WrapType.Enumeration;
                this.SimpleObject = Convert.ChangeType(value, this.TypeCode).ToString();
                this.Description = value.ToString();
                return;
            }

            // A string is IConvertible and also IEnumerable; because this branch runs first, it is
            // kept whole as a primitive and never split into characters.
            if (value is IConvertible)
            {
                this.WrapType = WrapType.Primitive;
                this.SimpleObject = value.ToString();
                return;
            }

            // Each item is wrapped by the constructor, which calls SetValue again, so nested lists
            // become nested wrappers.
            if (value is System.Collections.IEnumerable)
            {
                this.WrapType = WrapType.Collection;
                var collection = value as System.Collections.IEnumerable;
                var realCollection = new Collection<MixObjectWrapper>();
                foreach (var item in collection)
                {
                    realCollection.Add(new MixObjectWrapper(item));
                }

                this.CollectionObject = realCollection;
                return;
            }

            // Anything that is left must be a type marked with DataEntityTypeAttribute; any other
            // type throws NotSupportedException before it is stored.
            this.WrapType = WrapType.Complex;
            bool isDatatEntityType = Attribute.IsDefined(value.GetType(), typeof(DataEntityTypeAttribute));
            if (!isDatatEntityType)
            {
                throw new NotSupportedException("Only type with DataEntityTypeAttribute could be serialized");
            }
            this.ComplexObject = value;
        }

        public object GetValue()
        {
            switch (this.WrapType)
            {
                case WrapType.Enumeration:
                case WrapType.Primitive:
                    // Parses the stored string back using the saved TypeCode. An enum therefore
                    // comes back as its underlying integer, not as the enum type.
                    return Convert.ChangeType(this.SimpleObject, this.TypeCode);
                case WrapType.Collection:
                    // Gives a List<object>, which is the exact shape TypeHelper.Convert checks for
                    // when it builds a typed list.
                    return this.CollectionObject.Select(f => f.GetValue()).ToList();
                case WrapType.Complex:
                    return this.ComplexObject;
                default:
                    throw new NotImplementedException("Non-Implemented functions for current TargetType:" + this.WrapType.ToString());
            }
        }

        public T GetSingleValue<T>()
        {
            switch (this.WrapType)
            {
                case WrapType.Primitive:
                case WrapType.Enumeration:
                    // For example, SimpleObject "5" with TypeCode Int32 is parsed to a boxed 5,
                    // and Convert<int> then unboxes it.
                    return TypeHelper.Convert<T>(Convert.ChangeType(this.SimpleObject, this.TypeCode));
                case WrapType.Complex:
                    return TypeHelper.Convert<T>(this.ComplexObject);
                case WrapType.Collection:
                    throw new NotSupportedException("Cannot return multiple values in GetSingleValue");
                default:
                    throw new NotImplementedException("Non-Implemented functions for current TargetType:" + this.WrapType.ToString());
            }
        }

        public IList<T> GetMultipleValues<T>()
        {
            if (this.WrapType == WrapType.Collection)
            {
                // Each item is converted on its own through GetSingleValue, so a nested collection
                // item throws NotSupportedException.
                return this.CollectionObject.Select(f => f.GetSingleValue<T>()).ToList();
            }
            else
            {
                throw new NotSupportedException("Cannot return single value in GetMultipleValues");
            }
        }

        public override int GetHashCode()
        {
            switch (this.WrapType)
            {
                case WrapType.Primitive:
                case WrapType.Enumeration:
                    return this.SimpleObject.GetHashCode();
                case WrapType.Complex:
                    return this.ComplexObject == null ? 0 : this.ComplexObject.GetHashCode();
                case WrapType.Collection:
                    return this.CollectionObject.GetHashCode();
                default:
                    return base.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }            

            if (!(obj is MixObjectWrapper))
            {
                return false;
            }

            MixObjectWrapper mixObject = obj as MixObjectWrapper;
            // The branch is chosen by this instance's WrapType only. Neither the other wrapper's
            // WrapType nor either TypeCode is checked, so an Int32 1 and a string "1" both store
            // "1" and compare equal. Complex values are compared by reference.
            switch (this.WrapType)
            {
                case WrapType.Primitive:
                case WrapType.Enumeration:
                    return this.SimpleObject == mixObject.SimpleObject;
                case WrapType.Complex:
                    return this.ComplexObject == mixObject.ComplexObject;
                case WrapType.Collection:
                    return mixObject.CollectionObject != null && this.CollectionEquals(this.CollectionObject, mixObject.CollectionObject);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Collections are equal only when they have the same count and each pair of items at the
        /// same position is equal under Equals, which recurses into nested collections.
        /// </summary>
        private bool CollectionEquals(Collection<MixObjectWrapper> objA, Collection<MixObjectWrapper> objB)
        {
            if (objA.Count != objB.Count)
            {
                return false;
            }
            int i = 0;
            foreach (var item in objA)
            {
                if (!item.Equals(objB[i++]))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
