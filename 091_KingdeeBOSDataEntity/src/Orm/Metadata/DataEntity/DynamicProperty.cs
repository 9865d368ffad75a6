/*
 * Defines the properties of a DynamicObjectType and how they read and write values on a
 * DynamicObject: each property stores its value in the object's slot at its Ordinal. GetValue and
 * SetValue lazily build callback handlers from GetSetValueCallbackAttribute attributes, convert
 * incoming values, mark the object dirty and raise change notifications. The Fast forms skip all
 * of that and work on the slot directly. Simple properties convert values to their declared type
 * and map that type to a DbType, and complex properties hold one nested object. Collection
 * properties keep a collection created for each object; setting one fills that collection or
 * adopts an unowned collection of the exact type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    /// <summary>
    /// A property of a DynamicObjectType. The value of a DynamicObject is kept in the object's slot at
    /// the property's Ordinal; GetValue/SetValue run the handlers that GetSetValueCallbackAttributes build,
    /// mark the property dirty and tell listeners; the Fast forms only read and write the slot.
    /// </summary>
    [Serializable]
    public abstract class DynamicProperty : DynamicMetadata, IDataEntityProperty, System.Reflection.ICustomAttributeProvider
    {
        private readonly Type _propertyType;
        private readonly object _defaultValue;
        private readonly bool _isReadOnly;
        private readonly object[] _attributes;
        /// <summary>
        /// Stays -1 until DynamicObjectType.AddProperty binds the property to a type; slot access
        /// depends on it being set.
        /// </summary>
        internal int _ordinal = -1;
        /// <summary>
        /// The handler fields are not serialized, so after deserialization _handlersBuilt is false
        /// and the handlers are built again on first use.
        /// </summary>
        [NonSerialized]
        private DynamicPropertyGetValueCallback[] _getHandlers;
        [NonSerialized]
        private DynamicPropertySetValueCallback[] _setHandlers;
        [NonSerialized]
        private bool _handlersBuilt;

        protected DynamicProperty(string name, Type propertyType, object defaultValue, bool isReadonly, object[] attributes)
            : base(name)
        {
            // A null property type is treated as object, so conversion accepts any value
            // unchanged.
            this._propertyType = propertyType ?? typeof(object);
            this._defaultValue = defaultValue;
            this._isReadOnly = isReadonly;
            this._attributes = (attributes ?? new object[0]).Where(a => a != null).ToArray();
        }

        /// <summary>Column name: the Alias of the property's attribute, else the name.</summary>
        public virtual string Alias
        {
            // The first Simple, Complex or Collection property attribute with a non-empty Alias
            // wins, in attribute order; otherwise the property name is used.
            get
            {
                foreach (object att in this._attributes)
                {
                    string alias = (att as SimplePropertyAttribute)?.Alias ?? (att as ComplexPropertyAttribute)?.Alias ?? (att as CollectionPropertyAttribute)?.Alias;
                    if (!string.IsNullOrEmpty(alias))
                    {
                        return alias;
                    }
                }
                return this.Name;
            }
        }

        public Type PropertyType { get { return this._propertyType; } }

        public bool IsReadOnly { get { return this._isReadOnly; } }

        public int Ordinal { get { return this._ordinal; } }

        /// <summary>The type the property was registered on.</summary>
        public DynamicObjectType ReflectedType { get; internal set; }

        public object DefaultValue { get { return this._defaultValue; } }

        /// <summary>
        /// A default of null counts as no default, even for reference-typed properties.
        /// </summary>
        public bool HasDefaultValue { get { return this._defaultValue != null; } }

        public bool IsDbIgnore
        {
            get { return this._attributes.OfType<DbIgnoreAttribute>().Any(); }
        }

        public object[] GetCustomAttributes(bool inherit)
        {
            // A copy is returned so callers cannot change the property's own attribute array;
            // inherit is ignored because properties have no base.
            return (object[])this._attributes.Clone();
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return this._attributes.Where(a => attributeType == null || attributeType.IsInstanceOfType(a)).ToArray();
        }

        public bool IsDefined(Type attributeType, bool inherit)
        {
            return this._attributes.Any(a => attributeType.IsInstanceOfType(a));
        }

        /// <summary>Value a new object holds before anything is set.</summary>
        internal virtual object CreateInitialValue(DynamicObject owner)
        {
            // An explicit default comes first, then the zero value of a non-nullable value type
            // (Int32 gives 0, a Nullable<int> gives null), and null otherwise.
            if (this._defaultValue != null)
            {
                return this._defaultValue;
            }
            if (this._propertyType.IsValueType && Nullable.GetUnderlyingType(this._propertyType) == null)
            {
                return Activator.CreateInstance(this._propertyType);
            }
            return null;
        }

        /// <summary>
        /// Runs once per property instance. Each callback attribute contributes handlers to both
        /// lists, and an empty list is stored as null so callers can test for null.
        /// </summary>
        private void BuildHandlers()
        {
            if (this._handlersBuilt)
            {
                return;
            }
            List<DynamicPropertyGetValueCallback> gets = new List<DynamicPropertyGetValueCallback>();
            List<DynamicPropertySetValueCallback> sets = new List<DynamicPropertySetValueCallback>();
            foreach (GetSetValueCallbackAttribute att in this._attributes.OfType<GetSetValueCallbackAttribute>())
            {
                att.BuildGetCallbackHandlers(gets);
                att.BuildSetCallbackHandlers(sets);
            }
            // Higher Priority runs first; for example, priorities 10 and 5 run as [10, 5].
            this._getHandlers = gets.Count == 0 ? null : gets.OrderByDescending(h => h.Priority).ToArray();
            this._setHandlers = sets.Count == 0 ? null : sets.OrderByDescending(h => h.Priority).ToArray();
            this._handlersBuilt = true;
        }

        /// <summary>
        /// Both value paths require a DynamicObject; null throws ArgumentNullException and any
        /// other type throws ArgumentException.
        /// </summary>
        private static DynamicObject AsDynamicObject(object dataEntity)
        {
            if (dataEntity == null)
            {
                throw new ArgumentNullException("dataEntity");
            }
            DynamicObject obj = dataEntity as DynamicObject;
            if (obj == null)
            {
                throw new ArgumentException(string.Format("{0} is not a DynamicObject.", dataEntity.GetType().FullName), "dataEntity");
            }
            return obj;
        }

        public virtual object GetValue(object dataEntity)
        {
            DynamicObject obj = AsDynamicObject(dataEntity);
            this.BuildHandlers();
            if (this._getHandlers != null)
            {
                // Only the highest-priority get handler is called; any others are not reached from
                // here.
                return this._getHandlers[0].GetValue(obj, this);
            }
            return this.GetValueFast(obj);
        }

        /// <summary>The value read as T (converted when stored as another type; null gives default(T)).</summary>
        public T GetValue<T>(object dataEntity)
        {
            // When the value already has type T it is returned directly; otherwise it goes through
            // ConvertValue, so null gives default(T) for value types.
            object value = this.GetValue(dataEntity);
            if (value is T)
            {
                return (T)value;
            }
            return (T)DynamicSimpleProperty.ConvertValue(value, typeof(T));
        }

        public virtual object GetValueFast(object dataEntity)
        {
            return AsDynamicObject(dataEntity).GetSlot(this);
        }

        public virtual void SetValue(object dataEntity, object newValue)
        {
            DynamicObject obj = AsDynamicObject(dataEntity);
            this.BuildHandlers();
            // The old value is read before conversion so set handlers receive the value the slot
            // held before this call.
            object oldValue = obj.GetSlot(this);
            newValue = this.PrepareValue(obj, newValue);
            // When set handlers exist, this method never writes the slot itself; each handler gets
            // newValue by ref and may change it. The object is marked dirty and notified even when
            // the value is unchanged.
            if (this._setHandlers != null)
            {
                foreach (DynamicPropertySetValueCallback handler in this._setHandlers)
                {
                    handler.SetValue(obj, this, oldValue, ref newValue);
                }
                obj.MarkDirty(this);
                obj.RaisePropertyChanged(this);
                return;
            }
            // Dirty marking uses object.Equals after conversion: setting Int32 5 on an Int64
            // property already holding 5L converts it to 5L, so nothing is marked dirty, but
            // PropertyChanged still fires.
            obj.SetSlot(this, newValue);
            if (!object.Equals(oldValue, newValue))
            {
                obj.MarkDirty(this);
            }
            obj.RaisePropertyChanged(this);
        }

        /// <summary>
        /// Conversion still happens, but there are no handlers, no dirty marking and no
        /// notification.
        /// </summary>
        public virtual void SetValueFast(object dataEntity, object newValue)
        {
            DynamicObject obj = AsDynamicObject(dataEntity);
            obj.SetSlot(this, this.PrepareValue(obj, newValue));
        }

        /// <summary>Fits the value to the property before it is kept.</summary>
        internal virtual object PrepareValue(DynamicObject owner, object value)
        {
            return value;
        }

        public virtual void ResetValue(object dataEntity)
        {
            DynamicObject obj = AsDynamicObject(dataEntity);
            // Writes the initial value straight to the slot, without marking dirty or raising
            // notifications.
            obj.SetSlot(this, this.CreateInitialValue(obj));
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>A dynamic property holding a plain value.</summary>
    [Serializable]
    public class DynamicSimpleProperty : DynamicProperty, ISimpleProperty
    {
        public DynamicSimpleProperty(string name, Type propertyType, object defaultValue = null, bool isReadonly = false, params object[] attributes)
            : base(name, propertyType, defaultValue, isReadonly, attributes)
        {
        }

        /// <summary>
        /// Takes the first SimplePropertyAttribute in attribute order, including subclasses;
        /// IsPrimaryKey, DbType and Size all read it.
        /// </summary>
        private SimplePropertyAttribute Attribute
        {
            get { return this.GetCustomAttributes(typeof(SimplePropertyAttribute), true).FirstOrDefault() as SimplePropertyAttribute; }
        }

        public bool IsPrimaryKey
        {
            get
            {
                SimplePropertyAttribute att = this.Attribute;
                return att != null && att.IsPrimaryKey;
            }
        }

        /// <summary>
        /// An attribute that sets DbType explicitly overrides the type-based mapping.
        /// </summary>
        public DbType DbType
        {
            get
            {
                SimplePropertyAttribute att = this.Attribute;
                if (att != null && att.IsDbTypeSet)
                {
                    return att.DbType;
                }
                return DbTypeOf(this.PropertyType);
            }
        }

        public int Size
        {
            get
            {
                SimplePropertyAttribute att = this.Attribute;
                // 0 means no size is given, and is also the value when no attribute is present.
                return att == null ? 0 : att.Size;
            }
        }

        /// <summary>The converter named by a PropertyConverterAttribute, else that of the property type.</summary>
        public TypeConverter Converter
        {
            // Each read makes a new instance of the named converter, which needs a public
            // parameterless constructor.
            get
            {
                PropertyConverterAttribute att = this.GetCustomAttributes(typeof(PropertyConverterAttribute), true).FirstOrDefault() as PropertyConverterAttribute;
                if (att != null && att.ConverterType != null)
                {
                    return (TypeConverter)Activator.CreateInstance(att.ConverterType);
                }
                return TypeDescriptor.GetConverter(this.PropertyType);
            }
        }

        /// <summary>Puts a value of another type into the property's type (e.g. an Int32 from a reader into an Int64 property).</summary>
        internal override object PrepareValue(DynamicObject owner, object value)
        {
            // Every write path, including SetValueFast, converts the value to the declared type
            // first.
            return ConvertValue(value, this.PropertyType);
        }

        /// <summary>
        /// Null and DBNull give the zero value of a non-nullable value type, otherwise null. A
        /// value already of the type, or any value when the type is object, is returned unchanged.
        /// Nullable types are converted to their underlying type.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || value is DBNull)
            {
                if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                {
                    return Activator.CreateInstance(type);
                }
                return null;
            }
            if (type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            try
            {
                if (target.IsEnum)
                {
                    // Strings are parsed as enum names or numbers, ignoring case; numeric values
                    // go through Enum.ToObject.
                    return value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value);
                }
                // Only "1" or "true" (any case, trimmed) give true; any other string, such as
                // "yes" or "0", gives false.
                if (target == typeof(bool) && value is string)
                {
                    string s = ((string)value).Trim();
                    return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
                }
                if (target == typeof(string))
                {
                    return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
                {
                    // A blank string gives null for a Nullable type and the zero value otherwise,
                    // so "" into an int property stores 0 instead of failing in ChangeType.
                    if (value is string && string.IsNullOrWhiteSpace((string)value))
                    {
                        return Nullable.GetUnderlyingType(type) != null ? null : Activator.CreateInstance(target);
                    }
                    // Converts using the invariant culture, so "12.5" becomes 12.5m whatever the
                    // thread culture is.
                    return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
                }
                TypeConverter converter = TypeDescriptor.GetConverter(target);
                if (converter.CanConvertFrom(value.GetType()))
                {
                    return converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, value);
                }
            }
            catch (Exception)
            {
            }
            // If no converter applies or conversion throws, the original value is returned as is,
            // so the slot may hold a value of a different type.
            return value;
        }

        /// <summary>
        /// Enums map through their underlying type and Nullable through its inner type, so int? and
        /// an Int32-based enum both give DbType.Int32.
        /// </summary>
        internal static DbType DbTypeOf(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsEnum) t = Enum.GetUnderlyingType(t);
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean: return DbType.Boolean;
                case TypeCode.Byte: return DbType.Byte;
                case TypeCode.SByte: return DbType.SByte;
                case TypeCode.Int16: return DbType.Int16;
                case TypeCode.UInt16: return DbType.UInt16;
                case TypeCode.Int32: return DbType.Int32;
                case TypeCode.UInt32: return DbType.UInt32;
                case TypeCode.Int64: return DbType.Int64;
                case TypeCode.UInt64: return DbType.UInt64;
                case TypeCode.Single: return DbType.Single;
                case TypeCode.Double: return DbType.Double;
                case TypeCode.Decimal: return DbType.Decimal;
                case TypeCode.DateTime: return DbType.DateTime;
                case TypeCode.String: return DbType.String;
            }
            // Guid and byte[] have TypeCode.Object, so they are matched here after the switch;
            // ILocaleValue types are stored as strings, and anything else maps to DbType.Object.
            if (t == typeof(Guid)) return DbType.Guid;
            if (t == typeof(byte[])) return DbType.Binary;
            if (typeof(ILocaleValue).IsAssignableFrom(t)) return DbType.String;
            return DbType.Object;
        }
    }

    /// <summary>The simple property RegisterSimpleProperty gives.</summary>
    [Serializable]
    public class SimpleProperty : DynamicSimpleProperty
    {
        public SimpleProperty(string name, Type propertyType, object defaultValue = null, bool isReadonly = false, params object[] attributes)
            : base(name, propertyType, defaultValue, isReadonly, attributes)
        {
        }
    }

    /// <summary>A dynamic property holding one DynamicObject of ComplexPropertyType.</summary>
    [Serializable]
    public class DynamicComplexProperty : DynamicProperty, IComplexProperty
    {
        private readonly DynamicObjectType _complexType;

        /// <summary>
        /// The property type is fixed to DynamicObject with no default, so a new object starts with
        /// null here.
        /// </summary>
        public DynamicComplexProperty(string name, DynamicObjectType complexType, bool isReadonly = false, params object[] attributes)
            : base(name, typeof(DynamicObject), null, isReadonly, attributes)
        {
            this._complexType = complexType;
        }

        public DynamicObjectType ComplexPropertyType { get { return this._complexType; } }

        IDataEntityType IComplexProperty.ComplexPropertyType { get { return this._complexType; } }

        /// <summary>The held object (null when none is set).</summary>
        public new DynamicObject GetValue(object dataEntity)
        {
            // This hides rather than overrides the base method, so a call through a
            // DynamicProperty reference runs the base GetValue and returns object; both go through
            // the same handlers.
            return (DynamicObject)base.GetValue(dataEntity);
        }
    }

    /// <summary>The complex property RegisterComplexProperty gives.</summary>
    [Serializable]
    public class ComplexProperty : DynamicComplexProperty
    {
        public ComplexProperty(string name, DynamicObjectType complexType, bool isReadonly = false, params object[] attributes)
            : base(name, complexType, isReadonly, attributes)
        {
        }
    }

    /// <summary>
    /// A dynamic property holding a DynamicObjectCollection of CollectionItemPropertyType. The collection is
    /// created with the object and never replaced by SetValue: a set value's items are copied into it.
    /// </summary>
    [Serializable]
    public class DynamicCollectionProperty : DynamicProperty, ICollectionProperty
    {
        private readonly DynamicObjectType _itemType;

        /// <summary>
        /// The constructor rejects a collection type that does not derive from
        /// DynamicObjectCollection, because the slot is always cast to DynamicObjectCollection
        /// later.
        /// </summary>
        public DynamicCollectionProperty(string name, DynamicObjectType itemType, Type collectionType = null, params object[] attributes)
            : base(name, collectionType ?? typeof(DynamicObjectCollection), null, false, attributes)
        {
            if (!typeof(DynamicObjectCollection).IsAssignableFrom(this.PropertyType))
            {
                throw new ArgumentException("collectionType must derive from DynamicObjectCollection.", "collectionType");
            }
            this._itemType = itemType;
        }

        public DynamicObjectType CollectionItemPropertyType { get { return this._itemType; } }

        IDataEntityType ICollectionProperty.CollectionItemPropertyType { get { return this._itemType; } }

        internal override object CreateInitialValue(DynamicObject owner)
        {
            // The collection type needs a public constructor that takes the item type and the
            // owner; each object gets its own collection.
            return Activator.CreateInstance(this.PropertyType, this._itemType, owner);
        }

        /// <summary>
        /// An empty slot is filled on first read, so reads through this path never return null for
        /// a DynamicObject.
        /// </summary>
        public override object GetValueFast(object dataEntity)
        {
            DynamicObject obj = dataEntity as DynamicObject;
            object value = base.GetValueFast(dataEntity);
            if (value == null && obj != null)
            {
                value = this.CreateInitialValue(obj);
                obj.SetSlot(this, value);
            }
            return value;
        }

        public override void SetValue(object dataEntity, object newValue)
        {
            // This skips handlers, dirty marking and change notification completely; the only
            // effect is filling or adopting the collection.
            this.SetValueFast(dataEntity, newValue);
        }

        public override void SetValueFast(object dataEntity, object newValue)
        {
            DynamicObject obj = (DynamicObject)dataEntity;
            DynamicObjectCollection current = (DynamicObjectCollection)this.GetValueFast(obj);
            if (object.ReferenceEquals(current, newValue))
            {
                return;
            }
            DynamicObjectCollection given = newValue as DynamicObjectCollection;
            // A collection of exactly the declared type that has no parent is adopted as the new
            // slot value, with this object as its parent. Any other collection is copied instead.
            if (given != null && given.GetType() == this.PropertyType && given.Parent == null)
            {
                given.Parent = obj;
                obj.SetSlot(this, given);
                return;
            }
            // The current collection is cleared and refilled, so null empties it, and every item
            // must be a DynamicObject or the cast throws.
            current.Clear();
            if (newValue is System.Collections.IEnumerable)
            {
                foreach (object item in (System.Collections.IEnumerable)newValue)
                {
                    current.Add((DynamicObject)item);
                }
            }
        }

        public override void ResetValue(object dataEntity)
        {
            ((DynamicObjectCollection)this.GetValueFast(dataEntity)).Clear();
        }
    }

    /// <summary>The collection property RegisterCollectionProperty gives.</summary>
    [Serializable]
    public class CollectionProperty : DynamicCollectionProperty
    {
        public CollectionProperty(string name, DynamicObjectType itemType, Type collectionType = null, params object[] attributes)
            : base(name, itemType, collectionType, attributes)
        {
        }
    }
}
