/*
 * Defines a type whose shape is set at run time: properties are registered on a DynamicObjectType
 * one by one and stored in a DynamicPropertyCollection that keeps list order and two name indexes,
 * one exact and one case-insensitive. A derived type first copies its base type's properties,
 * primary key and schema type, so inherited properties hold the first ordinals and its own
 * properties follow. Each property's ordinal is the index it gets when it is added here, and
 * DynamicProperty uses it to find the value slot. Custom attributes map the type to storage and
 * are read back through the reflection-style provider methods. The state methods simply pass
 * through to a DataEntityBase's DataEntityState and do nothing for other objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    /// <summary>Where the table of a dynamic type lives.</summary>
    [Serializable]
    public enum DataSourceSchemaType
    {
        /// <summary>
        /// Default and Normal share the value 0, so they compare equal, and a type whose SchemaType
        /// is never set gets this value.
        /// </summary>
        Default = 0,
        Normal = 0,
        Cloud = 1,
        Other = 2,
    }

    /// <summary>How loaded objects of a dynamic type are cached.</summary>
    [Serializable]
    public enum DataEntityCacheType
    {
        /// <summary>
        /// Zero is the value CacheType holds until something sets it.
        /// </summary>
        None = 0,
        ORM_CACHE = 1,
        Share = 2,
    }

    /// <summary>
    /// A data-entity type built at run time: a name, the properties registered on it (simple, complex,
    /// collection), the attributes that map it to a table, and an optional base type whose properties
    /// come first. CreateInstance gives a DynamicObject (or the DynamicObject subclass named by
    /// dataEntityType).
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonConverter(typeof(Kingdee.BOS.JSON.DynamicObjectTypeJsonConverter))]
    public class DynamicObjectType : DynamicMetadata, IDataEntityType, IDeserializationCallback, System.Reflection.ICustomAttributeProvider
    {
        private readonly DynamicObjectType _baseType;
        private readonly Type _clrType;
        private readonly DataEntityTypeFlag _flag;
        /// <summary>
        /// Own attributes only; a base type's attributes are added on read when inherit is true.
        /// </summary>
        private readonly List<object> _attributes;
        /// <summary>
        /// Holds inherited properties first, then this type's own properties in registration order;
        /// list positions and ordinals line up this way.
        /// </summary>
        private readonly DynamicPropertyCollection _properties;
        /// <summary>
        /// Set by whichever registration last brought a primary-key property, or copied from the
        /// base type; cleared when that property is deleted.
        /// </summary>
        private DynamicSimpleProperty _primaryKey;

        /// <summary>A type named after its class, with no base type (subclasses that register their own properties).</summary>
        protected DynamicObjectType()
        {
            // No base type here, so instances are plain DynamicObjects and the property list
            // starts empty.
            this._clrType = typeof(DynamicObject);
            this._attributes = new List<object>();
            this._properties = new DynamicObjectDynamicProperyCollection(this);
        }

        public DynamicObjectType(string name, DynamicObjectType baseType = null, Type dataEntityType = null, DataEntityTypeFlag flag = DataEntityTypeFlag.Class, params object[] customAttributes)
            : base(name)
        {
            // Rejected early because CreateInstance casts whatever the instance class builds to
            // DynamicObject.
            if (dataEntityType != null && !typeof(DynamicObject).IsAssignableFrom(dataEntityType))
            {
                throw new ArgumentException("dataEntityType must derive from DynamicObject.", "dataEntityType");
            }
            this._baseType = baseType;
            // The first non-null choice wins: the explicit class, then the base type's class, then
            // DynamicObject; for example, a base created with a DynamicObject subclass passes that
            // subclass on to its derived types.
            this._clrType = dataEntityType ?? (baseType != null ? baseType._clrType : null) ?? typeof(DynamicObject);
            this._flag = flag;
            // Null attributes are dropped, so reading attributes later never yields null entries.
            this._attributes = (customAttributes ?? new object[0]).Where(a => a != null).ToList();
            this._properties = new DynamicObjectDynamicProperyCollection(this);
            if (baseType != null)
            {
                // This is a snapshot of the base at construction, so properties registered on the
                // base afterwards do not appear here. The copied properties keep the ReflectedType
                // and ordinal they got on the base.
                foreach (DynamicProperty p in baseType.Properties)
                {
                    this._properties.AddInherited(p);
                }
                // The base's key and schema type are the starting values; registering a
                // primary-key property or setting SchemaType on this type replaces them.
                this._primaryKey = baseType._primaryKey;
                this.SchemaType = baseType.SchemaType;
            }
        }

        private string _extendName;

        /// <summary>Name of the type this one extends (empty when none), unless another is set.</summary>
        public string ExtendName
        {
            // An explicitly set value wins, even an empty one; only null falls back to the base
            // type's name.
            get { return this._extendName ?? (this._baseType == null ? string.Empty : this._baseType.Name); }
            set { this._extendName = value; }
        }

        public DynamicObjectType BaseType { get { return this._baseType; } }

        /// <summary>The class of the instances (DynamicObject or a subclass).</summary>
        public Type ClrType { get { return this._clrType; } }

        public DataEntityTypeFlag Flag { get { return this._flag; } }

        public DynamicPropertyCollection Properties { get { return this._properties; } }

        IDataEntityPropertyCollection IDataEntityType.Properties { get { return this._properties; } }

        public DynamicSimpleProperty PrimaryKey { get { return this._primaryKey; } }

        ISimpleProperty IDataEntityType.PrimaryKey { get { return this._primaryKey; } }

        public DataSourceSchemaType SchemaType { get; set; }

        public string CvpRelationTable { get; set; }

        public DataEntityCacheType CacheType { get; set; }

        public bool IsDisableCache { get; set; }

        public string EsLogTable { get; set; }

        #region registration

        /// <summary>
        /// Each registered primary-key property replaces the previous _primaryKey, so when several
        /// are registered the last one is the key.
        /// </summary>
        public SimpleProperty RegisterSimpleProperty(string name, Type propertyType, object defaultValue = null, bool isReadOnly = false, params object[] attributes)
        {
            SimpleProperty property = new SimpleProperty(name, propertyType, defaultValue, isReadOnly, attributes);
            this.AddProperty(property);
            if (property.IsPrimaryKey)
            {
                this._primaryKey = property;
            }
            return property;
        }

        /// <summary>A writable simple property (the attributes follow the default value).</summary>
        public SimpleProperty RegisterSimpleProperty(string name, Type propertyType, object defaultValue, params object[] attributes)
        {
            // Passing isReadOnly as false means every extra argument is passed through as an
            // attribute.
            return this.RegisterSimpleProperty(name, propertyType, defaultValue, false, attributes);
        }

        public ComplexProperty RegisterComplexProperty(string name, DynamicObjectType complexType, bool isReadOnly = false, params object[] attributes)
        {
            ComplexProperty property = new ComplexProperty(name, complexType, isReadOnly, attributes);
            this.AddProperty(property);
            return property;
        }

        /// <summary>
        /// A null collectionType lets the property fall back to DynamicObjectCollection.
        /// </summary>
        public CollectionProperty RegisterCollectionProperty(string name, DynamicObjectType itemType, Type collectionType = null, params object[] attributes)
        {
            CollectionProperty property = new CollectionProperty(name, itemType, collectionType, attributes);
            this.AddProperty(property);
            return property;
        }

        /// <summary>Adds a property made elsewhere (any DynamicProperty kind).</summary>
        public DynamicProperty RegisterProperty(DynamicProperty property)
        {
            this.AddProperty(property);
            // Any simple property kind, not just SimpleProperty, can become the primary key
            // through this path.
            DynamicSimpleProperty simple = property as DynamicSimpleProperty;
            if (simple != null && simple.IsPrimaryKey)
            {
                this._primaryKey = simple;
            }
            return property;
        }

        /// <summary>
        /// Every registration path ends here, so the duplicate check and the ordinal assignment
        /// apply to all of them.
        /// </summary>
        private void AddProperty(DynamicProperty property)
        {
            // Only an exact, case-sensitive match is refused; "FName" may be added next to
            // "fname", and lookups that are not exact then resolve to the one registered first.
            if (this._properties.ContainsKey(property.Name) && string.Equals(this._properties[property.Name].Name, property.Name, StringComparison.Ordinal))
            {
                throw new ArgumentException(string.Format("The type {0} already has a property {1}.", this.Name, property.Name));
            }
            // A property already bound to a type keeps its ordinal. A new one gets the index it is
            // about to take: with 3 inherited properties, the first own property gets ordinal 3.
            if (property.ReflectedType == null)
            {
                property.ReflectedType = this;
                property._ordinal = this._properties.Count;
            }
            this._properties.AddInherited(property);
        }

        /// <summary>Removes a property; the properties after it move up one place.</summary>
        public void DeleteProperty(DynamicProperty property)
        {
            // Deleting null, or a property this type does not hold, does nothing.
            if (property == null || !this._properties.Contains(property))
            {
                return;
            }
            this._properties.Remove(property);
            // Deleting the key property leaves the type without a primary key until another is
            // registered.
            if (object.ReferenceEquals(this._primaryKey, property))
            {
                this._primaryKey = null;
            }
            if (object.ReferenceEquals(property.ReflectedType, this))
            {
                // Own properties that follow the deleted one take their new list index, e.g.
                // ordinals 3,4,5 become 3,4 after 3 is removed. Inherited properties keep the
                // ordinals they got on their base type.
                for (int i = 0; i < this._properties.Count; i++)
                {
                    if (object.ReferenceEquals(this._properties[i].ReflectedType, this))
                    {
                        this._properties[i]._ordinal = i;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// With inherit, the base's attributes are appended recursively after this type's own, so
        /// nearer types come first.
        /// </summary>
        public object[] GetCustomAttributes(bool inherit)
        {
            IEnumerable<object> atts = this._attributes;
            if (inherit && this._baseType != null)
            {
                atts = atts.Concat(this._baseType.GetCustomAttributes(true));
            }
            return atts.ToArray();
        }

        public override object[] GetCustomAttributes(Type attributeType, bool inherit)
        {
            // A null attributeType selects every attribute; otherwise subclasses of the given type
            // match too.
            return this.GetCustomAttributes(inherit).Where(a => attributeType == null || attributeType.IsInstanceOfType(a)).ToArray();
        }

        public bool IsDefined(Type attributeType, bool inherit)
        {
            return this.GetCustomAttributes(attributeType, inherit).Length > 0;
        }

        /// <summary>Adds an attribute (e.g. the table alias) after construction.</summary>
        public void AddCustomAttribute(object attribute)
        {
            if (attribute != null)
            {
                this._attributes.Add(attribute);
            }
        }

        public DynamicObject CreateInstance()
        {
            // Interface types are refused here as well as abstract ones.
            if (this._flag == DataEntityTypeFlag.Abstract || this._flag == DataEntityTypeFlag.Interface)
            {
                throw new InvalidOperationException(string.Format("The type {0} is abstract; no instance can be made.", this.Name));
            }
            if (this._clrType == typeof(DynamicObject))
            {
                return new DynamicObject(this);
            }
            // Activator needs a public constructor on the instance class that takes the
            // DynamicObjectType; otherwise this call throws.
            return (DynamicObject)Activator.CreateInstance(this._clrType, this);
        }

        object IDataEntityType.CreateInstance()
        {
            return this.CreateInstance();
        }

        /// <summary>True when dt is this type or extends it.</summary>
        public bool IsAssignableFrom(DynamicObjectType dt)
        {
            // Walks up dt's base chain by reference; a null dt, or an unrelated type with the same
            // name, gives false.
            for (DynamicObjectType t = dt; t != null; t = t._baseType)
            {
                if (object.ReferenceEquals(t, this))
                {
                    return true;
                }
            }
            return false;
        }

        #region state

        /// <summary>
        /// Objects that are not DataEntityBase have no state, so the members below return empty or
        /// null, or do nothing, for them.
        /// </summary>
        private static DataEntityState StateOf(object dataEntity)
        {
            DataEntityBase entity = dataEntity as DataEntityBase;
            return entity == null ? null : entity.DataEntityState;
        }

        public IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity)
        {
            return this.GetDirtyProperties(dataEntity, false);
        }

        /// <summary>
        /// includehasDefault is passed on unchanged to the state's own dirty-property lookup.
        /// </summary>
        public IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity, bool includehasDefault)
        {
            DataEntityState state = StateOf(dataEntity);
            if (state == null)
            {
                return Enumerable.Empty<IDataEntityProperty>();
            }
            return state.GetDirtyProperties(includehasDefault);
        }

        public void SetDirty(object dataEntity, bool newValue)
        {
            DataEntityState state = StateOf(dataEntity);
            if (state != null)
            {
                state.SetDirty(newValue);
            }
        }

        /// <summary>Marks the object as loaded: from the database and nothing changed.</summary>
        public void SetFromDatabase(object dataEntity)
        {
            DataEntityState state = StateOf(dataEntity);
            if (state != null)
            {
                state.FromDatabase = true;
                // FromDatabase is set before dirty flags are cleared, so afterwards the object
                // reads as loaded and unchanged.
                state.SetDirty(false);
            }
        }

        public PkSnapshotSet GetPkSnapshot(object dataEntity)
        {
            DataEntityState state = StateOf(dataEntity);
            // Returns null both for objects without state and for objects with no snapshot yet.
            return state == null ? null : state.PkSnapSet;
        }

        public void SetPkSnapshot(object dataEntity, PkSnapshotSet pkSnapshotSet)
        {
            DataEntityState state = StateOf(dataEntity);
            if (state != null)
            {
                state.PkSnapSet = pkSnapshotSet;
            }
        }

        #endregion

        /// <summary>
        /// The explicit interface member only forwards, so subclasses override the protected
        /// virtual instead.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            this.OnDeserialization(sender);
        }

        /// <summary>Called when a deserialized type is complete; subclasses look their properties up again here.</summary>
        protected virtual void OnDeserialization(object sender)
        {
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>
    /// The properties of a DynamicObjectType, in registration order. Names are looked up exactly first,
    /// then regardless of case.
    /// </summary>
    [Serializable]
    public class DynamicPropertyCollection : ReadOnlyCollection<DynamicProperty>, IDataEntityPropertyCollection
    {
        /// <summary>
        /// The same list instance the ReadOnlyCollection wraps, so adds and removes made here show
        /// up in Count, the indexer and enumeration.
        /// </summary>
        private readonly List<DynamicProperty> _items;
        /// <summary>
        /// Exact-name index; lookups try it first.
        /// </summary>
        private readonly Dictionary<string, DynamicProperty> _exact = new Dictionary<string, DynamicProperty>(StringComparer.Ordinal);
        /// <summary>
        /// Case-insensitive fallback index; it holds the first registered property for each
        /// case-folded name.
        /// </summary>
        private readonly Dictionary<string, DynamicProperty> _ignoreCase = new Dictionary<string, DynamicProperty>(StringComparer.OrdinalIgnoreCase);
        private readonly DynamicObjectType _reflectedType;

        public DynamicPropertyCollection(DynamicObjectType reflectedType)
            : this(reflectedType, new List<DynamicProperty>())
        {
        }

        /// <summary>The read-only view (Count, indexer, Contains, IndexOf, enumeration) is over the list the type adds its properties to.</summary>
        private DynamicPropertyCollection(DynamicObjectType reflectedType, List<DynamicProperty> items)
            : base(items)
        {
            this._items = items;
            this._reflectedType = reflectedType;
        }

        /// <summary>The type these properties belong to.</summary>
        public DynamicObjectType ReflectedType { get { return this._reflectedType; } }

        /// <summary>The property of that name; null when the type has none.</summary>
        public DynamicProperty this[string name]
        {
            // Unlike the int indexer, a name that is not found gives null instead of an exception.
            get
            {
                DynamicProperty p;
                this.TryGetValue(name, out p);
                return p;
            }
        }

        IDataEntityProperty IDataEntityPropertyCollection.this[int index] { get { return this._items[index]; } }

        IDataEntityProperty IDataEntityPropertyCollection.this[string name] { get { return this[name]; } }

        /// <summary>
        /// No duplicate check here: DynamicObjectType.AddProperty does it for new registrations.
        /// The exact index takes the newest property, while the case-insensitive index keeps the
        /// earliest.
        /// </summary>
        internal void AddInherited(DynamicProperty property)
        {
            this._items.Add(property);
            this._exact[property.Name] = property;
            if (!this._ignoreCase.ContainsKey(property.Name))
            {
                this._ignoreCase[property.Name] = property;
            }
        }

        internal void Remove(DynamicProperty property)
        {
            this._items.Remove(property);
            this._exact.Remove(property.Name);
            this._ignoreCase.Remove(property.Name);
            // After a removal, the first remaining property whose name differs only in case takes
            // the case-insensitive slot, so "FNAME" still finds "fname" once "FName" is deleted.
            DynamicProperty other = this._items.FirstOrDefault(p => string.Equals(p.Name, property.Name, StringComparison.OrdinalIgnoreCase));
            if (other != null)
            {
                this._ignoreCase[other.Name] = other;
            }
        }

        public bool ContainsKey(string name)
        {
            // A null name is treated as not found rather than passed to the dictionaries, which
            // would throw.
            return name != null && (this._exact.ContainsKey(name) || this._ignoreCase.ContainsKey(name));
        }

        public bool Contains(string name)
        {
            return this.ContainsKey(name);
        }

        public bool TryGetValue(string name, out DynamicProperty property)
        {
            property = null;
            if (name == null)
            {
                return false;
            }
            // The exact match wins. For example, with "FName" and "fname" both present, "fname"
            // finds itself and "FNAME" finds whichever of them was registered first.
            return this._exact.TryGetValue(name, out property) || this._ignoreCase.TryGetValue(name, out property);
        }

        bool IDataEntityPropertyCollection.TryGetValue(string name, out IDataEntityProperty property)
        {
            DynamicProperty p;
            bool found = this.TryGetValue(name, out p);
            property = p;
            return found;
        }

        IEnumerator<IDataEntityProperty> IDataEntityPropertyCollection.GetEnumerator()
        {
            // Enumeration follows list order: inherited properties first, then registration order.
            return this._items.Cast<IDataEntityProperty>().GetEnumerator();
        }
    }

    /// <summary>The properties of a DynamicObjectType (the collection its Properties hold).</summary>
    [Serializable]
    public class DynamicObjectDynamicProperyCollection : DynamicPropertyCollection
    {
        /// <summary>
        /// Just passes the type through; lookup, add and remove behaviour all come from
        /// DynamicPropertyCollection.
        /// </summary>
        public DynamicObjectDynamicProperyCollection(DynamicObjectType reflectedType)
            : base(reflectedType)
        {
        }
    }
}
