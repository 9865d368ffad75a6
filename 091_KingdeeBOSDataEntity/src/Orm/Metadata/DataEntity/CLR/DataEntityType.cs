/*
 * Describes .NET classes as data entities through reflection. GetDataEntityType keeps one
 * DataEntityType per CLR type in a process-wide cache. Each DataEntityType builds its property
 * list lazily on first use of Properties or PrimaryKey. DataEntityProperty.Create decides, from
 * the property's attribute, whether a member becomes a simple, complex or collection property, or
 * is left out. Complex and collection properties resolve the types they hold through the same
 * cache. The dirty-state and primary-key snapshot methods work only on DataEntityBase instances
 * and do nothing, or return empty or null, for any other object.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Orm.Metadata.DataEntity.CLR
{
    /// <summary>
    /// The data-entity type of a .NET class: its properties marked [SimpleProperty], [ComplexProperty]
    /// and [CollectionProperty] (looked up once per class). Complex and collection properties name the
    /// types of the entities they hold.
    /// </summary>
    public sealed class DataEntityType : IDataEntityType, ICustomAttributeProvider
    {
        /// <summary>
        /// Under a race, GetOrAdd may run the constructor more than once for a type, but only one
        /// instance is stored and returned. The constructor only reads the Type, so the extra
        /// instance does nothing.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, DataEntityType> cache = new ConcurrentDictionary<Type, DataEntityType>();
        private readonly Type _type;
        private readonly DataEntityTypeFlag _flag;
        private DataEntityPropertyCollection _properties;
        private ISimpleProperty _primaryKey;
        private readonly object _lock = new object();

        /// <summary>
        /// Interface is tested first because reflection also reports interfaces as abstract.
        /// Non-primitive value types such as decimal or DateTime fall through to Class.
        /// </summary>
        private DataEntityType(Type type)
        {
            this._type = type;
            if (type.IsInterface)
            {
                this._flag = DataEntityTypeFlag.Interface;
            }
            else if (type.IsAbstract)
            {
                this._flag = DataEntityTypeFlag.Abstract;
            }
            else if (type.IsPrimitive || type == typeof(string))
            {
                this._flag = DataEntityTypeFlag.Primitive;
            }
            else
            {
                this._flag = DataEntityTypeFlag.Class;
            }
        }

        public static IDataEntityType GetDataEntityType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            return cache.GetOrAdd(type, t => new DataEntityType(t));
        }

        public Type ClrType { get { return this._type; } }

        public string Name { get { return this._type.Name; } }

        public string ExtendName
        {
            get { return this._type.BaseType == null ? string.Empty : this._type.BaseType.Name; }
        }

        public DataEntityTypeFlag Flag { get { return this._flag; } }

        public IDataEntityPropertyCollection Properties
        {
            get
            {
                this.EnsureProperties();
                return this._properties;
            }
        }

        public ISimpleProperty PrimaryKey
        {
            get
            {
                this.EnsureProperties();
                return this._primaryKey;
            }
        }

        /// <summary>
        /// The property list is built only once, under the lock, with a second null check inside
        /// it. _primaryKey is assigned before _properties because a non-null _properties is the
        /// sign that both are ready.
        /// </summary>
        private void EnsureProperties()
        {
            if (this._properties != null)
            {
                return;
            }
            lock (this._lock)
            {
                if (this._properties != null)
                {
                    return;
                }
                List<DataEntityProperty> list = new List<DataEntityProperty>();
                ISimpleProperty pk = null;
                // Base class properties first, in declaration order.
                List<Type> chain = new List<Type>();
                // Walks from the type up to, but not including, object, inserting each level at
                // the front. For C : B : A this gives [A, B, C], so base-class members come first.
                for (Type t = this._type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                // An interface has no BaseType, so its chain is just itself, followed by the
                // interfaces it inherits.
                if (this._type.IsInterface)
                {
                    chain.AddRange(this._type.GetInterfaces());
                }
                HashSet<string> seen = new HashSet<string>(StringComparer.Ordinal);
                foreach (Type t in chain)
                {
                    // DeclaredOnly makes each level list only its own declarations. An overridden
                    // property therefore shows up at both the base and the derived level, and
                    // FindTop together with the name check below reduce it to one entry.
                    foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Indexers are skipped; they cannot be read or written as a single value.
                        if (pi.GetIndexParameters().Length > 0)
                        {
                            continue;
                        }
                        PropertyInfo top = FindTop(pi);
                        // The ordinal is list.Count at creation time. Only newly named properties
                        // are kept, so each kept property's ordinal equals its index in the
                        // collection.
                        DataEntityProperty p = DataEntityProperty.Create(top, list.Count);
                        if (p == null)
                        {
                            continue;
                        }
                        // The name check is case-sensitive and the first occurrence wins. A
                        // property overridden in a derived class keeps the position of its base
                        // declaration but uses the most derived PropertyInfo.
                        if (seen.Add(p.Name))
                        {
                            list.Add(p);
                            ISimpleProperty sp = p as ISimpleProperty;
                            // When several simple properties are marked as primary key, the first
                            // in base-to-derived order is used.
                            if (sp != null && sp.IsPrimaryKey && pk == null)
                            {
                                pk = sp;
                            }
                        }
                    }
                }
                this._primaryKey = pk;
                this._properties = new DataEntityPropertyCollection(list);
            }
        }

        /// <summary>The most derived declaration of an overridden property (its attributes and accessors win).</summary>
        private PropertyInfo FindTop(PropertyInfo pi)
        {
            // For interfaces the declaration is used as is.
            if (this._type.IsInterface)
            {
                return pi;
            }
            // Searching without DeclaredOnly finds the most derived visible declaration. Private
            // members of base classes are not visible from the derived type, so for those the
            // lookup yields null and the original pi is used.
            PropertyInfo top = this._type.GetProperty(pi.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return top ?? pi;
        }

        public object CreateInstance()
        {
            // Only Interface and Abstract are refused here; Primitive and Class both go on to
            // Activator.
            if (this._flag == DataEntityTypeFlag.Interface || this._flag == DataEntityTypeFlag.Abstract)
            {
                throw new InvalidOperationException(string.Format("The type {0} is abstract; no instance can be made.", this._type.FullName));
            }
            // The nonPublic argument lets Activator use a non-public parameterless constructor as
            // well.
            return Activator.CreateInstance(this._type, true);
        }

        public object[] GetCustomAttributes(bool inherit)
        {
            return this._type.GetCustomAttributes(inherit);
        }

        public object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return this._type.GetCustomAttributes(attributeType, inherit);
        }

        public bool IsDefined(Type attributeType, bool inherit)
        {
            return this._type.IsDefined(attributeType, inherit);
        }

        public IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity)
        {
            return this.GetDirtyProperties(dataEntity, false);
        }

        public IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity, bool includehasDefault)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            // Returns an empty sequence, not null, for objects that are not DataEntityBase, so
            // callers can enumerate without checking.
            return entity == null ? Enumerable.Empty<IDataEntityProperty>() : entity.DataEntityState.GetDirtyProperties(includehasDefault);
        }

        public void SetDirty(object dataEntity, bool newValue)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            if (entity != null)
            {
                entity.DataEntityState.SetDirty(newValue);
            }
        }

        public void SetFromDatabase(object dataEntity)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            if (entity != null)
            {
                // Marks the entity as loaded from the database and then clears its dirty flags.
                entity.DataEntityState.FromDatabase = true;
                entity.DataEntityState.SetDirty(false);
            }
        }

        public PkSnapshotSet GetPkSnapshot(object dataEntity)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            // Returns null for anything that is not a DataEntityBase.
            return entity == null ? null : entity.DataEntityState.PkSnapSet;
        }

        public void SetPkSnapshot(object dataEntity, PkSnapshotSet pkSnapshotSet)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            if (entity != null)
            {
                entity.DataEntityState.PkSnapSet = pkSnapshotSet;
            }
        }

        public override string ToString()
        {
            return this._type.FullName;
        }
    }

    /// <summary>A property of a .NET data-entity class (reads and writes through its PropertyInfo).</summary>
    public abstract class DataEntityProperty : IDataEntityProperty, ICustomAttributeProvider
    {
        private readonly PropertyInfo _pi;
        private readonly int _ordinal;

        protected DataEntityProperty(PropertyInfo pi, int ordinal)
        {
            this._pi = pi;
            this._ordinal = ordinal;
        }

        internal static DataEntityProperty Create(PropertyInfo pi, int ordinal)
        {
            // The checks run in a fixed order: a property carrying several of these attributes
            // becomes simple before complex before collection. Attributes are looked up with
            // inheritance, so an attribute on an overridden base property still counts. Returning
            // null makes EnsureProperties skip the member.
            if (Attribute.IsDefined(pi, typeof(SimplePropertyAttribute), true))
            {
                return new SimpleDataEntityProperty(pi, ordinal);
            }
            if (Attribute.IsDefined(pi, typeof(ComplexPropertyAttribute), true))
            {
                return new ComplexDataEntityProperty(pi, ordinal);
            }
            if (Attribute.IsDefined(pi, typeof(CollectionPropertyAttribute), true))
            {
                return new CollectionDataEntityProperty(pi, ordinal);
            }
            return null;
        }

        /// <summary>The reflected property.</summary>
        public PropertyInfo PPropertyInfo { get { return this._pi; } }

        public string Name { get { return this._pi.Name; } }

        public virtual string Alias { get { return this._pi.Name; } }

        public Type PropertyType { get { return this._pi.PropertyType; } }

        /// <summary>
        /// A setter of any visibility counts as writable, because GetSetMethod(true) also returns
        /// non-public setters.
        /// </summary>
        public bool IsReadOnly { get { return !this._pi.CanWrite || this._pi.GetSetMethod(true) == null; } }

        public bool IsDbIgnore { get { return Attribute.IsDefined(this._pi, typeof(DbIgnoreAttribute), true); } }

        public int Ordinal { get { return this._ordinal; } }

        public bool HasDefaultValue { get { return Attribute.IsDefined(this._pi, typeof(DefaultValueAttribute), true); } }

        /// <summary>The [DefaultValue] of the property (null when none).</summary>
        public object DefaultValue
        {
            get
            {
                // Inherited [DefaultValue] attributes are included, and the first one found is
                // used.
                DefaultValueAttribute att = (DefaultValueAttribute)Attribute.GetCustomAttributes(this._pi, typeof(DefaultValueAttribute), true).FirstOrDefault();
                return att == null ? null : att.Value;
            }
        }

        public virtual object GetValue(object dataEntity)
        {
            return this._pi.GetValue(dataEntity, null);
        }

        public object GetValueFast(object dataEntity)
        {
            return this.GetValue(dataEntity);
        }

        public virtual void SetValue(object dataEntity, object newValue)
        {
            // Private and other non-public setters are accepted; only a property with no setter at
            // all throws.
            if (this._pi.GetSetMethod(true) == null)
            {
                throw new InvalidOperationException(string.Format("The property {0}.{1} is read-only.", this._pi.DeclaringType.Name, this._pi.Name));
            }
            this._pi.SetValue(dataEntity, newValue, null);
        }

        public void SetValueFast(object dataEntity, object newValue)
        {
            this.SetValue(dataEntity, newValue);
        }

        public object[] GetCustomAttributes(bool inherit)
        {
            return Attribute.GetCustomAttributes(this._pi, inherit);
        }

        public object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            return Attribute.GetCustomAttributes(this._pi, attributeType, inherit);
        }

        public bool IsDefined(Type attributeType, bool inherit)
        {
            return Attribute.IsDefined(this._pi, attributeType, inherit);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    internal sealed class SimpleDataEntityProperty : DataEntityProperty, ISimpleProperty
    {
        private readonly SimplePropertyAttribute _att;

        public SimpleDataEntityProperty(PropertyInfo pi, int ordinal)
            : base(pi, ordinal)
        {
            // First() cannot fail here, because Create builds this class only after IsDefined
            // found the attribute.
            this._att = (SimplePropertyAttribute)Attribute.GetCustomAttributes(pi, typeof(SimplePropertyAttribute), true).First();
        }

        public override string Alias
        {
            // An empty or null alias falls back to the CLR property name.
            get { return string.IsNullOrEmpty(this._att.Alias) ? this.Name : this._att.Alias; }
        }

        public bool IsPrimaryKey { get { return this._att.IsPrimaryKey; } }

        public DbType DbType
        {
            // An explicitly set DbType wins; otherwise the type is derived from the CLR property
            // type by DynamicSimpleProperty.DbTypeOf.
            get { return this._att.IsDbTypeSet ? this._att.DbType : DynamicSimpleProperty.DbTypeOf(this.PropertyType); }
        }

        public TypeConverter Converter
        {
            get { return TypeDescriptor.GetConverter(this.PropertyType); }
        }

        public override void SetValue(object dataEntity, object newValue)
        {
            // Incoming values are passed through DynamicSimpleProperty.ConvertValue for the
            // property type before the reflected setter runs.
            base.SetValue(dataEntity, DynamicSimpleProperty.ConvertValue(newValue, this.PropertyType));
        }

        /// <summary>Back to the [DefaultValue] (else the type's default).</summary>
        public void ResetValue(object dataEntity)
        {
            object value = this.DefaultValue;
            // With no [DefaultValue], a non-nullable value type gets its zero value; for example,
            // an int property gets 0. Reference types and Nullable<T> keep null.
            if (value == null && this.PropertyType.IsValueType && Nullable.GetUnderlyingType(this.PropertyType) == null)
            {
                value = Activator.CreateInstance(this.PropertyType);
            }
            base.SetValue(dataEntity, DynamicSimpleProperty.ConvertValue(value, this.PropertyType));
        }
    }

    internal sealed class ComplexDataEntityProperty : DataEntityProperty, IComplexProperty
    {
        public ComplexDataEntityProperty(PropertyInfo pi, int ordinal)
            : base(pi, ordinal)
        {
        }

        public IDataEntityType ComplexPropertyType
        {
            // The complex type is the declared CLR property type, resolved through the shared
            // cache.
            get { return DataEntityType.GetDataEntityType(this.PropertyType); }
        }
    }

    internal sealed class CollectionDataEntityProperty : DataEntityProperty, ICollectionProperty
    {
        private readonly Type _itemType;

        public CollectionDataEntityProperty(PropertyInfo pi, int ordinal)
            : base(pi, ordinal)
        {
            CollectionPropertyAttribute att = (CollectionPropertyAttribute)Attribute.GetCustomAttributes(pi, typeof(CollectionPropertyAttribute), true).First();
            // The item type comes first from an explicit type on the attribute, then from the
            // collection type's element type, and otherwise is object.
            this._itemType = att.CollectionItemPropertyType ?? ItemTypeOf(pi.PropertyType) ?? typeof(object);
        }

        /// <summary>T of the first IEnumerable&lt;T&gt; the list type implements.</summary>
        private static Type ItemTypeOf(Type listType)
        {
            // The list type itself is checked before its interfaces, so IEnumerable<Order> and
            // List<Order> both yield Order. When a type implements several IEnumerable<T> forms,
            // the one met first in GetInterfaces order is taken.
            foreach (Type t in new[] { listType }.Concat(listType.GetInterfaces()))
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                {
                    return t.GetGenericArguments()[0];
                }
            }
            // As a fallback, the first generic type with a single argument, on the type or one of
            // its base classes, supplies that argument as the item type.
            for (Type t = listType; t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericArguments().Length == 1)
                {
                    return t.GetGenericArguments()[0];
                }
            }
            return null;
        }

        public IDataEntityType CollectionItemPropertyType
        {
            get { return DataEntityType.GetDataEntityType(this._itemType); }
        }
    }

    /// <summary>The properties of a .NET data-entity class.</summary>
    public sealed class DataEntityPropertyCollection : IDataEntityPropertyCollection
    {
        private readonly List<DataEntityProperty> _items;
        private readonly Dictionary<string, DataEntityProperty> _byName;

        internal DataEntityPropertyCollection(List<DataEntityProperty> items)
        {
            this._items = items;
            // Name lookup ignores case while the list keeps every property. Of two properties
            // whose names differ only in case, such as Id and ID, only the first is reachable by
            // name; both stay reachable by index and by enumeration.
            this._byName = new Dictionary<string, DataEntityProperty>(StringComparer.OrdinalIgnoreCase);
            foreach (DataEntityProperty p in items)
            {
                if (!this._byName.ContainsKey(p.Name))
                {
                    this._byName[p.Name] = p;
                }
            }
        }

        public int Count { get { return this._items.Count; } }

        public IDataEntityProperty this[int index] { get { return this._items[index]; } }

        /// <summary>
        /// A missing or null name yields null instead of throwing.
        /// </summary>
        public IDataEntityProperty this[string name]
        {
            get
            {
                IDataEntityProperty p;
                this.TryGetValue(name, out p);
                return p;
            }
        }

        public bool Contains(string name)
        {
            return this.ContainsKey(name);
        }

        public bool ContainsKey(string name)
        {
            return name != null && this._byName.ContainsKey(name);
        }

        public bool TryGetValue(string name, out IDataEntityProperty property)
        {
            DataEntityProperty p = null;
            // A null name returns false instead of letting the dictionary throw.
            bool found = name != null && this._byName.TryGetValue(name, out p);
            property = p;
            return found;
        }

        public IEnumerator<IDataEntityProperty> GetEnumerator()
        {
            // Enumeration follows the build order, base-class members first.
            return this._items.Cast<IDataEntityProperty>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
