/*
 * A dynamic data entity whose values live in an array indexed by each property's position in its
 * DynamicObjectType. Reads and writes by name, by property or by index go through the
 * DynamicProperty objects. The internal slot members (GetSlot, SetSlot, MarkDirty,
 * RaisePropertyChanged and the IDataStorage view returned by DataStorage) handle the stored
 * values, dirty bits and change events. SlotOf maps a property to its array position and grows the
 * array when the type has gained properties since the object was made. BeginInit and EndInit
 * suspend dirty marking and change events.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>
    /// A data entity whose shape is a DynamicObjectType: one value per registered property, read and
    /// written by property or by property name. Setting a value marks the property dirty in the
    /// object's DataEntityState and raises PropertyChanged.
    /// </summary>
    [Serializable]
    public class DynamicObject : DataEntityBase, INotifyPropertyChanged, ISupportInitialize
    {
        /// <summary>
        /// The type is fixed for the object's life, and its property list decides how many slots
        /// there are and in what order.
        /// </summary>
        private readonly DynamicObjectType _dt;
        /// <summary>
        /// One slot per property, at the property's position in _dt.Properties.
        /// </summary>
        private object[] _values;
        private BoolDataEntityState _state;
        /// <summary>
        /// Handlers, the storage view and the init count are not serialized. After deserialization
        /// there are no handlers, the storage view is rebuilt on first use, and initialization
        /// counts as finished.
        /// </summary>
        [NonSerialized]
        private PropertyChangedEventHandler _propertyChanged;
        [NonSerialized]
        private Storage _storage;
        [NonSerialized]
        private int _initializing;

        /// <summary>An empty object of an empty type, a placeholder where an object is needed before data arrive.</summary>
        public static readonly DynamicObject None = new DynamicObject(new DynamicObjectType("None"));

        public DynamicObject(DynamicObjectType dt)
        {
            if (dt == null)
            {
                throw new ArgumentNullException("dt");
            }
            this._dt = dt;
            // Collection properties keep a null slot, and every other property gets its initial
            // value from CreateInitialValue.
            this._values = new object[dt.Properties.Count];
            for (int i = 0; i < this._values.Length; i++)
            {
                DynamicProperty p = dt.Properties[i];
                if (!(p is DynamicCollectionProperty))
                {
                    this._values[i] = p.CreateInitialValue(this);
                }
            }
        }

        public DynamicObjectType DynamicObjectType
        {
            get { return this._dt; }
        }

        public new DynamicObjectType GetDataEntityType()
        {
            return this._dt;
        }

        protected override IDataEntityType GetDataEntityTypeCore()
        {
            return this._dt;
        }

        public override DataEntityState DataEntityState
        {
            get
            {
                if (this._state == null)
                {
                    // Created on first use over the same property list, so its dirty flags line up
                    // with the slot positions that MarkDirty passes.
                    this._state = new BoolDataEntityState(this._dt.Properties, null, null, false);
                }
                return this._state;
            }
        }

        /// <summary>When serialized with the object converters, the type is not written (a parent wrote it).</summary>
        public bool IgnoreDt { get; set; }

        /// <summary>The JSON form of this object carries what is needed to read it back (type, dirty flags).</summary>
        public bool SupportDeserialize { get; set; }

        /// <summary>Value by property name; an unknown name throws.</summary>
        public object this[string propertyName]
        {
            get { return this.FindProperty(propertyName).GetValue(this); }
            set { this.FindProperty(propertyName).SetValue(this, value); }
        }

        public object this[DynamicProperty property]
        {
            get { return property.GetValue(this); }
            set { property.SetValue(this, value); }
        }

        public object this[int index]
        {
            get { return this._dt.Properties[index].GetValue(this); }
            set { this._dt.Properties[index].SetValue(this, value); }
        }

        private DynamicProperty FindProperty(string propertyName)
        {
            DynamicProperty p;
            if (!this._dt.Properties.TryGetValue(propertyName, out p))
            {
                // Unlike TryGetValue, an unknown name throws an ArgumentException that names both
                // the type and the property.
                throw new ArgumentException(string.Format("The type {0} has no property {1}.", this._dt.Name, propertyName), "propertyName");
            }
            return p;
        }

        /// <summary>The value of the named property; false (and null) when the type has no such property.</summary>
        public bool TryGetValue(string propertyName, out object value)
        {
            DynamicProperty p;
            // A null name returns false here rather than throwing.
            if (propertyName == null || !this._dt.Properties.TryGetValue(propertyName, out p))
            {
                value = null;
                return false;
            }
            value = p.GetValue(this);
            return true;
        }

        /// <summary>The value of the type's primary key (see OrmUtils.GetPrimaryKeyValue).</summary>
        public object GetPrimaryKeyValue(bool throwOnError = true)
        {
            return OrmUtils.GetPrimaryKeyValue(this, throwOnError);
        }

        /// <summary>True when the type has a property of that name.</summary>
        public bool Contains(string propertyName)
        {
            return this._dt.Properties.ContainsKey(propertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { this._propertyChanged += value; }
            remove { this._propertyChanged -= value; }
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = this._propertyChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region slots

        internal IDataStorage DataStorage
        {
            get
            {
                if (this._storage == null)
                {
                    this._storage = new Storage(this);
                }
                return this._storage;
            }
        }

        private int SlotOf(DynamicProperty property)
        {
            int ordinal = property.Ordinal;
            // The property's own Ordinal is used only when that position in this type holds that
            // very property object.
            if (ordinal < 0 || ordinal >= this._dt.Properties.Count || !object.ReferenceEquals(this._dt.Properties[ordinal], property))
            {
                // Otherwise the property is found by reference and then by name, so a property
                // object taken from another type with a property of the same name still maps to
                // this type's slot.
                ordinal = this._dt.Properties.IndexOf(property);
                if (ordinal < 0)
                {
                    DynamicProperty same;
                    if (this._dt.Properties.TryGetValue(property.Name, out same))
                    {
                        ordinal = this._dt.Properties.IndexOf(same);
                    }
                }
                if (ordinal < 0)
                {
                    throw new ArgumentException(string.Format("The property {0} does not belong to the type {1}.", property.Name, this._dt.Name));
                }
            }
            // E.g. an object made when the type had 3 properties has 3 slots; after a fourth
            // property is registered, asking for ordinal 3 grows the array to 4 and gives the new
            // slot its initial value.
            if (ordinal >= this._values.Length)
            {
                // Properties registered after the object was made: give them their first value now.
                int old = this._values.Length;
                Array.Resize(ref this._values, this._dt.Properties.Count);
                for (int i = old; i < this._values.Length; i++)
                {
                    DynamicProperty p = this._dt.Properties[i];
                    if (!(p is DynamicCollectionProperty))
                    {
                        this._values[i] = p.CreateInitialValue(this);
                    }
                }
            }
            return ordinal;
        }

        internal object GetSlot(DynamicProperty property)
        {
            return this._values[this.SlotOf(property)];
        }

        internal void SetSlot(DynamicProperty property, object value)
        {
            int i = this.SlotOf(property);
            this._values[i] = value;
            DataEntityBase child = value as DataEntityBase;
            // A collection stored in a collection property gets this object as its Parent.
            if (property is DynamicCollectionProperty && value is DynamicObjectCollection)
            {
                ((DynamicObjectCollection)value).Parent = this;
            }
        }

        internal void MarkDirty(DynamicProperty property)
        {
            // Nothing is marked dirty while a BeginInit is in effect, and outside it the dirty
            // flag's index is the property's slot position.
            if (this._initializing > 0)
            {
                return;
            }
            ((BoolDataEntityState)this.DataEntityState).SetDirty(this.SlotOf(property), true);
        }

        internal void RaisePropertyChanged(DynamicProperty property)
        {
            // Events are skipped while initializing and when no handler is attached, which also
            // saves building the event args.
            if (this._initializing > 0 || this._propertyChanged == null)
            {
                return;
            }
            this.OnPropertyChanged(new PropertyChangedEventArgs(property.Name));
        }

        #endregion

        void ISupportInitialize.BeginInit()
        {
            // Nested BeginInit calls are counted, so marking and events resume only after the same
            // number of EndInit calls.
            this._initializing++;
        }

        void ISupportInitialize.EndInit()
        {
            // An EndInit with no matching BeginInit leaves the count at zero instead of letting it
            // go negative.
            if (this._initializing > 0)
            {
                this._initializing--;
            }
        }

        public override string ToString()
        {
            DynamicSimpleProperty pk = this._dt.PrimaryKey;
            // The key is read straight from its slot, e.g. "Order:1001", and a type without a
            // primary key gives just its name.
            return pk == null ? this._dt.Name : string.Format("{0}:{1}", this._dt.Name, this.GetSlot(pk));
        }

        [Serializable]
        private sealed class Storage : IDataStorage
        {
            private readonly DynamicObject _owner;

            public Storage(DynamicObject owner)
            {
                this._owner = owner;
            }

            public object GetLocalValue(DynamicProperty property)
            {
                return this._owner.GetSlot(property);
            }

            public void SetLocalValue(DynamicProperty property, object value)
            {
                this._owner.SetSlot(property, value);
            }
        }
    }
}
