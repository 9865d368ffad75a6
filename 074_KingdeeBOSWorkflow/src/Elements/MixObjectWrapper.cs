/*
 * Wraps an arbitrary value in a serializable shape for expression-binding variables. SetValue
 * sorts the value into one of four kinds. Null and objects marked with DataEntityTypeAttribute
 * become Complex. Enums become Enumeration. Other IConvertible values become Primitive, kept as a
 * string plus TypeCode. Other enumerables become a Collection of nested wrappers. GetValue,
 * GetSingleValue and GetMultipleValues reverse that mapping, turning stored strings back into
 * values with Convert.ChangeType and the saved TypeCode. Equals and GetHashCode branch on the same
 * WrapType, comparing stored strings, complex-object references, or elements in order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// Wrap对象,用于绑定表达式的变量
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class MixObjectWrapper
    {
        #region 构造方法
        /// <summary>
        /// Each wrapper gets a fresh GUID string as UnifiedIdentifier and starts as Primitive with
        /// TypeCode.Empty and every payload property null. The value constructor runs this first,
        /// so wrappers built from values get new identifiers too.
        /// </summary>
        public MixObjectWrapper()
        {
            UnifiedIdentifier = System.Guid.NewGuid().ToString();
            WrapType = WrapType.Primitive;
            TypeCode = TypeCode.Empty;
            SimpleObject = null;
            Description = null;
            CollectionObject = null;
            ComplexObject = null;
        }

        /// <summary>
        /// Chains to the default constructor so the identifier and defaults exist before SetValue
        /// runs. SetValue can throw NotSupportedException, for example for a non-entity object
        /// nested inside a collection.
        /// </summary>
        public MixObjectWrapper(object wrappedObject)
            : this()
        {
            SetValue(wrappedObject);
        }
        #endregion

        #region SimpleProperties
        /// <summary>
        ///     1) 有唯一标识
        ///     2) 不做序列化
        /// </summary>
        [SimpleProperty(true)]
        public string UnifiedIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// 1）说明WrapObject的类型
        ///     2）不做序列化
        ///     3) 类型设置
        ///         1） 优先hard-encoding类型，不存在时归类为枚举Enumeration类型
        ///         2） 复合类型优先判断collection类型，归类复合类型为ComplexType类型
        /// </summary>
        [SimpleProperty]
        public WrapType WrapType
        {
            get;
            set;
        }

        /// <summary>
        /// 类型码
        ///     1） 变量的类型（复合类型即为空）
        /// </summary>
        [SimpleProperty]
        public TypeCode TypeCode
        {
            get;
            set;
        }

        /// <summary>
        /// 简单对象类型可以对简单对象进行描述
        ///     string变量可以设置Description
        /// </summary>
        [SimpleProperty]
        [DefaultValue(null)]
        public string Description
        {
            get;
            set;
        }
        #endregion


        #region CollectionProperty

        /// <summary>
        /// 对于简单对象应暂时为null
        ///     对于集合对象具有与实体相似的结构
        /// </summary>
        [SimpleProperty]
        public string SimpleObject
        {
            get;
            set;
        }

        /// <summary>
        /// 若WrapType为Collection类型，则则此属性应被赋值
        ///     若WrapType为Complex类型,则此属性应为xml
        /// </summary>
        [CollectionProperty]
        public Collection<MixObjectWrapper> CollectionObject
        {
            get;
            set;
        }
        #endregion


        #region ComplexProperty
        /// <summary>
        /// 若WrapType为Complex类型，则则此属性应被赋值
        /// </summary>
        [ComplexProperty]
        public object ComplexObject
        {
            get;
            set;
        }
        #endregion

        #region GetValueAndSetValue
        /// <summary>
        /// All payload properties are cleared first, so a wrapper reused for a new value keeps
        /// nothing from its previous kind. On null input TypeCode keeps whatever it held before.
        /// </summary>
        public void SetValue(object value)
        {
            //若设置为空，则必然为复合类型
            SimpleObject = null;
            Description = null;
            CollectionObject = null;
            ComplexObject = null;

            if (value == null)
            {
                // A null value is stored as Complex with a null ComplexObject, and GetValue then
                // returns null.
                WrapType = WrapType.Complex;
                ComplexObject = value;
                return;
            }

            // 确定类型
            TypeCode = Convert.GetTypeCode(value);

            // This check must come before the IConvertible one because enums implement
            // IConvertible. For an enum, Convert.GetTypeCode gives the underlying integral code,
            // so SimpleObject holds the number (a member with underlying value 2 stores "2") and
            // Description holds the member name. GetValue later returns that integer, not the
            // enum.
            if (value is Enum)
            {
                WrapType = WrapType.Enumeration;
                SimpleObject =
                    Convert.ChangeType(
                        value,
                        TypeCode,
                        null).ToString();
                Description = value.ToString();
                return;
            }


            // 对象优先为集合简单对象
            // 若非集合对象不为数组
            // 若几何对象不为可转换对象
            if (value is IConvertible)
            {
                WrapType = WrapType.Primitive;
                SimpleObject = value.ToString();
                return;
            }

            // 优先为集合对象
            if (value is IEnumerable)
            {
                WrapType = WrapType.Collection;
                IEnumerable collection = value as IEnumerable;
                Collection<MixObjectWrapper> wc = new Collection<MixObjectWrapper>();
                // Each element is wrapped through the value constructor, so nested enumerables
                // become nested wrappers and element order is kept.
                foreach (object item in collection)
                {
                    wc.Add(new MixObjectWrapper(item));
                }
                CollectionObject = wc;
                return;
            }

            // WrapType is set before the attribute check, so when the exception is thrown the
            // wrapper is left Complex with all payloads null.
            WrapType = WrapType.Complex;
            // 不支持的复合类型
            bool isComplexType = Attribute.IsDefined(
                value.GetType(),
                typeof(DataEntityTypeAttribute));

            if (!isComplexType)
            {
                throw new NotSupportedException("Only type with DataEntityTypeAttribute could be serialized");
            }
            ComplexObject = value;
        }

        /// <summary>
        /// Primitive and enum strings are parsed back with the stored TypeCode, so "42" with Int32
        /// gives int 42. A collection yields a List of recursively unwrapped elements, or null when
        /// CollectionObject is null. A Complex wrapper returns the stored object as is.
        /// </summary>
        public object GetValue()
        {
            if (WrapType == WrapType.Primitive || WrapType == WrapType.Enumeration)
            {
                return Convert.ChangeType(
                        SimpleObject,
                        TypeCode, null);
            }

            if (WrapType == WrapType.Collection)
            {
                return CollectionObject == null ? null : CollectionObject.Select(f => f.GetValue()).ToList();
            }

            if (WrapType == WrapType.Complex)
            {
                return ComplexObject;
            }

            throw new NotImplementedException("Non-Implemented functions for current TargetType:" + WrapType);
        }

        /// <summary>
        /// Uses the same string-to-TypeCode conversion as GetValue and then passes the result
        /// through TypeHelper.Convert&lt;T&gt;. Collections are rejected because they hold more
        /// than one value.
        /// </summary>
        public T GetSingleValue<T>()
        {
            if (WrapType == WrapType.Enumeration || WrapType == WrapType.Primitive)
            {
                return TypeHelper.Convert<T>(
                    Convert.ChangeType(
                        SimpleObject,
                        TypeCode, null));
            }

            if (WrapType == WrapType.Complex)
                return TypeHelper.Convert<T>(ComplexObject);

            if (WrapType == WrapType.Collection)
            {
                throw new NotSupportedException("Cannot return multiple values in GetSingleValue");
            }
            throw new NotImplementedException("Non-Implemented functions for current TargetType:" + WrapType);
        }



        public IList<T> GetMultipleValues<T>()
        {
            if (WrapType == WrapType.Collection)
            {
                // Each element goes through GetSingleValue<T>, so an element that is itself a
                // collection makes this throw NotSupportedException.
                return CollectionObject.Select(f => f.GetSingleValue<T>()).ToList();

            }
            else
            {
                throw new NotSupportedException("Cannot return single value in GetMultipleValues");
            }
        }
        #endregion

        #region GetHash
        /// <summary>
        /// Hashing follows the branches of Equals. For a collection, element hashes are folded in
        /// order from seed 17 with multiplier 31, unchecked so overflow wraps. Element hashes 1 and
        /// 2 give (17*31+1)*31+2 = 16370.
        /// </summary>
        public override int GetHashCode()
        {
            switch (WrapType)
            {
                case WrapType.Primitive:
                case WrapType.Enumeration:
                    return SimpleObject.GetHashCode();
                case WrapType.Complex:
                    return ComplexObject == null ? 0 : ComplexObject.GetHashCode();
                case WrapType.Collection:
                    return CollectionObject.Aggregate(17, (h, f) => unchecked(h * 31 + f.GetHashCode()));
                default:
                    return base.GetHashCode();
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;

            if (!(obj is MixObjectWrapper))
            {
                return false;
            }

            MixObjectWrapper objB = obj as MixObjectWrapper;

            // The branch is chosen by this wrapper's WrapType alone. Primitive and enum strings
            // use ordinal string equality, and complex objects compare by reference because both
            // sides are typed object.
            switch (WrapType)
            {
                case WrapType.Primitive:
                case WrapType.Enumeration:
                    return (SimpleObject == objB.SimpleObject);
                case WrapType.Complex:
                    return (ComplexObject == objB.ComplexObject);
                case WrapType.Collection:
                    return CollectionEquals(CollectionObject, objB.CollectionObject);
                default:
                    return false;
            }
        }

        // 集合进行相等比较
        private bool CollectionEquals(Collection<MixObjectWrapper> objA, Collection<MixObjectWrapper> objB)
        {
            // Elements are matched by position with their own Equals, so order matters: [1,2] and
            // [2,1] are not equal.
            if (objA.Count != objB.Count)
                return false;
            int index = 0;

            foreach (MixObjectWrapper item in objA)
            {
                if (!item.Equals(objB[index++]))
                    return false;
            }
            return true;
        }

        #endregion
    }



}
