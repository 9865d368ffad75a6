/*
 * Wraps the value of a base-data field, a DynamicObject that may be null, as a dynamic object so
 * formula code can read its referenced properties by name, compare it with == and !=, and print
 * it. Member reads go through the field's reference property definitions, writes always throw, and
 * equality and hashing are routed through the nested EqualValue struct, which reduces a row, a
 * DynamicObject or a raw value to a type name and a primary key.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq.Expressions;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;

namespace Kingdee.BOS.Core.DependencyRules
{
    internal sealed class BaseFieldDynamicRow : System.Dynamic.DynamicObject
    {
        public readonly DynamicObject ActiveObject;

        public readonly BaseDataField Field;

        public BaseFieldDynamicRow(BaseDataField field, DynamicObject obj)
        {
            Field = field;
            this.ActiveObject = obj;
        }

        /// <summary>
        /// The name ActiveObject always returns the wrapped object, ahead of any reference property
        /// with that name.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            if (binder.Name == "ActiveObject")
            {
                result = this.ActiveObject;
                return true;
            }
            // With no object, a declared reference property reads as its default value and an
            // undeclared name falls through to return false, which fails the dynamic member
            // lookup.
            if (this.ActiveObject == null)
            {
                DynamicProperty propertyType = this.Field.GetRefPropertyType(binder.Name);
                if (propertyType != null)
                {
                    result = propertyType.DefaultValue;
                    return true;
                }
            }
            else
            {
                result = this.Field.GetRefPropertyValue2(this.ActiveObject, binder.Name);
                if ((result != null) && (result is LocaleValue))
                {
                    // Localized values are returned as their string form.
                    result = (result as LocaleValue).ToString();
                }
                // A null result is accepted only for a declared reference property; a null from an
                // undeclared name throws InvalidOperationException.
                if ((result == null) && (this.Field.GetRefPropertyType(binder.Name) == null))
                {
                    throw new InvalidOperationException(string.Format(ResManager.LoadKDString("基础资料字段{0}没有定义{1}字段的引用，请修正公式或在此字段中添加其引用。", "002024030011461", SubSystemType.BASE, new object[0]), this.Field.Key, binder.Name));
                }
                return true;
            }
            result = null;
            return false;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Assigning any member throws; the message says the whole base-data value can be
            // assigned instead.
            throw new ReadOnlyException(string.Format(ResManager.LoadKDString("基础资料字段的属性({0}.{1})是只读的，不允许进行赋值操作，但允许对整个基础资料进行赋值(例如:{0}={0}_Other)。", "002024030011464", SubSystemType.BASE, new object[0]), this.Field.Key, binder.Name));
        }

        public override bool TryBinaryOperation(BinaryOperationBinder binder, object arg, out object result)
        {
            if (binder.Operation == ExpressionType.Equal)
            {
                result = EqualValue.Equals(new EqualValue(this), new EqualValue(arg));
                return true;
            }
            if (binder.Operation == ExpressionType.NotEqual)
            {
                result = !EqualValue.Equals(new EqualValue(this), new EqualValue(arg));
                return true;
            }
            // Only == and != are handled here; every other operator is left to the base
            // implementation.
            return base.TryBinaryOperation(binder, arg, out result);
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            if (this.ActiveObject != null)
            {
                // Member names are listed only while an object is wrapped.
                return this.Field.GetRefPropertyKeys();
            }
            return new string[0];
        }
        public override string ToString()
        {
            // Display text falls back in order: "<Null>" with no object, then the name property,
            // then the number property, then "...".
            if (this.ActiveObject == null)
                return "<Null>";
            string str;
            if (TryGetDisplayString(Field.NameProperty, out str))
                return str;

            if (TryGetDisplayString(Field.NumberProperty, out str))
                return str;
            return "...";
        }

        private bool TryGetDisplayString(BaseDataFieldRefProperty refInfo, out string str)
        {
            if (refInfo != null)
            {
                var tmp = Field.GetRefPropertyValue2(ActiveObject, refInfo.Key);
                if (tmp != null)
                {
                    str = tmp.ToString();
                    return true;
                }
            }
            str = null;
            return false;
        }

        public override bool Equals(object obj)
        {
            EqualValue left = new EqualValue(this);
            EqualValue right = new EqualValue(obj);
            return EqualValue.Equals(left, right);
        }

        public override int GetHashCode()
        {
            return new EqualValue(this).ComputeHashCode();
        }

        /// <summary>
        /// Comparison key: IsNull for a null argument or a row with no object, type and object for
        /// a row or DynamicObject, and the raw argument itself as Oid for anything else.
        /// </summary>
        private struct EqualValue
        {
            public bool IsNull;
            public DynamicObjectType Type;
            public DynamicObject ActiveObject;
            private object _oid;
            public object Oid
            {
                get
                {
                    // For a wrapped object the key is its primary key value, read on each access
                    // rather than stored.
                    if (ActiveObject != null)
                        return OrmUtils.GetPrimaryKeyValue(ActiveObject, false);
                    return _oid;
                }
            }

            public EqualValue(object row)
            {
                this.IsNull = false;
                this.Type = null;
                this.ActiveObject = null;
                this._oid = null;

                if (row == null)
                {
                    IsNull = true;
                    return;
                }

                BaseFieldDynamicRow base_row = row as BaseFieldDynamicRow;
                if (base_row != null)
                {
                    if (base_row.ActiveObject == null)
                    {
                        this.IsNull = true;
                    }
                    else
                    {
                        this.Type = base_row.ActiveObject.DynamicObjectType;
                        this.ActiveObject = base_row.ActiveObject;
                    }
                    return;
                }

                DynamicObject dynamic_row = row as DynamicObject;
                if (dynamic_row != null)
                {
                    this.Type = dynamic_row.DynamicObjectType;
                    this.ActiveObject = dynamic_row;
                    return;
                }
                _oid = row;
            }

            public int ComputeHashCode()
            {
                if (this.IsNull)
                {
                    return 0;
                }
                int num = 0;
                if ((this.Type != null) && (this.Type.Name != null))
                {
                    // The hash XORs the type name hash with the key hash; a null type or key
                    // contributes nothing.
                    num ^= this.Type.Name.GetHashCode();
                }
                if (this.Oid != null)
                {
                    num ^= this.Oid.GetHashCode();
                }
                return num;
            }

            public static bool Equals(EqualValue x, EqualValue y)
            {
                // Null matches only null: two empty rows are equal, and an empty row never equals
                // a non-null value.
                if (x.IsNull || y.IsNull)
                {
                    return (x.IsNull == y.IsNull);
                }
                // When both sides carry a type, rows of different types differ even with the same
                // key.
                if ((x.Type != null) && (y.Type != null))
                {
                    return (((x.Type.Name == y.Type.Name) && object.Equals(x.Oid, y.Oid)));
                }
                // Otherwise only keys are compared, so a row whose primary key is the string "A01"
                // equals the plain value "A01"; object.Equals also requires matching boxed types.
                return object.Equals(x.Oid, y.Oid);
            }
        }
    }
}
