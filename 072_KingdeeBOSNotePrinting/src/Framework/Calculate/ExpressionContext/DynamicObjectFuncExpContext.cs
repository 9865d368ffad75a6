/*
 * Exposes the properties of a Kingdee DynamicObject as read-only expression fields. GetField
 * accepts only names declared on the object's DynamicObjectType and passes each value through
 * PackageUtil. Locale values are flattened to text. A nested DynamicObject becomes a
 * DynamicObjectAdapter, which lets expressions read its properties by dynamic member access, also
 * wrapped. Expressions can compare two such adapters with == or != by type name and first property
 * value. Writes are refused at both levels.
 */
#region Codegen
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.Remoting.Messaging;
using System.Text;

using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionFunc;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

#endregion

namespace Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext
{
    internal class DynamicObjectFuncExpContext : NExpContext
    {
        public DynamicObjectFuncExpContext(Kingdee.BOS.Orm.DataEntity.DynamicObject dataObj)
        {
            DataObj = dataObj;
            BindGetField(this.GetField);
            BindSetField(this.SetField);
        }

        private Kingdee.BOS.Orm.DataEntity.DynamicObject _dataObj;

        public Kingdee.BOS.Orm.DataEntity.DynamicObject DataObj
        {
            get => _dataObj;
            private set => _dataObj = value;
        }

        private bool GetField(string key, out object value)
        {
            // A name not declared on the type yields false with a null value, even if the object
            // could otherwise resolve it.
            if (DataObj.DynamicObjectType.Properties.ContainsKey(key))
            {
                value = PackageUtil.Package(DataObj[key]);

                // Package wrapped a single LocaleValue in an adapter; here it is unwrapped to its
                // plain string so expressions see text.
                if (value is LocaleValueAdAdapter)
                {
                    value = ((LocaleValueAdAdapter) value).ToString();
                }
                else if (value is List<LocaleValue>)
                {
                    // A list of locale values is joined with commas. Example: values rendering as
                    // "A" and "B" build "A,B,", and the trailing comma is then removed, giving
                    // "A,B".
                    List<LocaleValue> localeValues = value as List<LocaleValue>;
                    StringBuilder stringBuilder = new StringBuilder();
                    foreach (LocaleValue localeValue in localeValues)
                    {
                        stringBuilder.AppendFormat("{0},", localeValue);
                    }
                    // An empty list leaves the builder empty and yields string.Empty. So does a
                    // lone value that renders as an empty string, which leaves only "," and fails
                    // the length check.
                    if (stringBuilder.Length > 1)
                        value = stringBuilder.Remove(stringBuilder.Length - 1, 1).ToString();
                    else value = string.Empty;
                }

                return true;
            }

            value = null;
            return false;
        }

        private bool SetField(string key, object newValue)
        {
            return false;
        }

        private static class PackageUtil
        {
            /// <summary>
            /// Only DynamicObject and LocaleValue are wrapped; any other value, including null,
            /// comes back unchanged.
            /// </summary>
            public static object Package(object srcObj)
            {
                var dynamicObj = srcObj as Kingdee.BOS.Orm.DataEntity.DynamicObject;
                if (dynamicObj != null)
                    return new DynamicObjectAdapter(dynamicObj);

                var localeValue = srcObj as LocaleValue;
                if (localeValue != null)
                    return new LocaleValueAdAdapter(localeValue);

                return srcObj;
            }
        }

        /// <summary>
        /// Dynamic view over a nested DynamicObject, so expressions can chain member access such as
        /// a.b.c. Each step returns another packaged value.
        /// </summary>
        private class DynamicObjectAdapter : System.Dynamic.DynamicObject
        {
            internal readonly Kingdee.BOS.Orm.DataEntity.DynamicObject DataObj;

            internal DynamicObjectAdapter(Kingdee.BOS.Orm.DataEntity.DynamicObject dataobj)
            {
                DataObj = dataobj;
            }

            /// <summary>
            /// One stateless comparer instance is shared by all adapters for == and != operations.
            /// </summary>
            private static readonly DynamicObjectAdapterComparer Comparer = new DynamicObjectAdapterComparer();

            class DynamicObjectAdapterComparer : EqualityComparer<DynamicObjectAdapter>
            {
                /// <summary>
                /// Two adapters are equal when both are null, both wrap null, or their type names
                /// match and property 0 renders to the same string. Example: two objects of the
                /// same type whose first property is 1001 compare equal even if other properties
                /// differ.
                /// </summary>
                public override bool Equals(DynamicObjectAdapter x, DynamicObjectAdapter y)
                {
                    if (x == null && y == null)
                        return true;
                    if (x == null || y == null)
                        return false;
                    if (x.DataObj == null && y.DataObj == null)
                        return true;
                    if (x.DataObj == null || y.DataObj == null)
                        return false;
                    return x.DataObj.DynamicObjectType.Name == y.DataObj.DynamicObjectType.Name
                           && ObjectUtils.Object2String(x.DataObj[0]) == ObjectUtils.Object2String(y.DataObj[0]);
                }

                /// <summary>
                /// The hash is built from the same "TypeName|firstValue" pair that Equals compares,
                /// so equal adapters hash alike.
                /// </summary>
                public override int GetHashCode(DynamicObjectAdapter obj)
                {
                    if (obj == null || obj.DataObj == null)
                        return 0;
                    return (obj.DataObj.DynamicObjectType.Name + "|" + ObjectUtils.Object2String(obj.DataObj[0]))
                        .GetHashCode();
                }
            }

            public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
            {
                result = null;
                if(DataObj == null)
                    return false;
                
                // binder.Name与属性名会存在相同，实时大小写不同的情况下[取值失败]
                if (!DataObj.DynamicObjectType.Properties.ContainsKey(binder.Name))
                    return false;

                // Packaging again means a nested object or locale value read here is itself an
                // adapter, not the raw entity.
                result = PackageUtil.Package(DataObj[binder.Name]);

                return true;
            }

            public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
            {
                return false;
            }

            public override bool TryBinaryOperation(
                System.Dynamic.BinaryOperationBinder binder,
                object arg,
                out object result)
            {
                // When the other operand is not an adapter, the as cast gives null and Equals
                // returns false. So == against any non-adapter value is false and != is true.
                if (binder.Operation == System.Linq.Expressions.ExpressionType.Equal)
                {
                    result = Comparer.Equals(this, arg as DynamicObjectAdapter);
                    return true;
                }
                else if (binder.Operation == System.Linq.Expressions.ExpressionType.NotEqual)
                {
                    result = !Comparer.Equals(this, arg as DynamicObjectAdapter);
                    return true;
                }
                
                // Any operator other than == and != is left to the base DynamicObject handling.
                return base.TryBinaryOperation(binder, arg, out result);
            }
        }

        /// <summary>
        /// Holds a LocaleValue only so GetField can recognise it and render it as text; a null
        /// value renders as an empty string.
        /// </summary>
        private class LocaleValueAdAdapter : System.Dynamic.DynamicObject
        {
            internal LocaleValue LocaleVal;

            internal LocaleValueAdAdapter(LocaleValue localeValue)
            {
                LocaleVal = localeValue;
            }

            public override string ToString()
            {
                return LocaleVal != null ? LocaleVal.ToString() : string.Empty;
            }
        }
    }
}
