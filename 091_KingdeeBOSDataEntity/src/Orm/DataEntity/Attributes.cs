using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Orm.DataEntity
{
    /// <summary>Base of the attributes that describe data-entity types and properties.</summary>
    [Serializable]
    public abstract class MetadataAttributeBase : Attribute
    {
    }

    /// <summary>Base of the attributes placed on properties.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public abstract class PropertyAttributeBase : MetadataAttributeBase
    {
    }

    /// <summary>Marks a class as data entity; Alias is its table.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    public class DataEntityTypeAttribute : MetadataAttributeBase
    {
        public string Alias { get; set; }

        /// <summary>Text describing the entity type.</summary>
        public string Description { get; set; }

        /// <summary>Name of the entity type as shown.</summary>
        public string DisplayName { get; set; }
    }

    /// <summary>A property holding a plain value; Alias is its column (also put on the static DynamicProperty fields of generated views).</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SimplePropertyAttribute : PropertyAttributeBase
    {
        private DbType _dbType = DbType.Object;
        private bool _dbTypeSet;

        public SimplePropertyAttribute()
        {
        }

        public SimplePropertyAttribute(bool primaryKey = false, bool isIdentityKey = false)
        {
            this.IsPrimaryKey = primaryKey;
            this.IsIdentityKey = isIdentityKey;
        }

        public string Alias { get; set; }

        public bool IsPrimaryKey { get; set; }

        /// <summary>Same as IsPrimaryKey.</summary>
        public bool PrimaryKey
        {
            get { return this.IsPrimaryKey; }
            set { this.IsPrimaryKey = value; }
        }

        public DbType DbType
        {
            get { return this._dbType; }
            set { this._dbType = value; this._dbTypeSet = true; }
        }

        /// <summary>True when DbType was given; else the column type follows the property type.</summary>
        public bool IsDbTypeSet
        {
            get { return this._dbTypeSet; }
        }

        public int Size { get; set; }

        public string TableGroup { get; set; }

        /// <summary>The database gives the column's value (identity column).</summary>
        public bool IsIdentityKey { get; set; }

        /// <summary>The column is stored encrypted, by FieldEncryptionType with SecretKey.</summary>
        public bool Encrypt { get; set; }

        public int FieldEncryptionType { get; set; }

        public string SecretKey { get; set; }

        /// <summary>Id of the cloud configuration provider of the column.</summary>
        public string CvpProviderId { get; set; }

        /// <summary>The property is written but not read back by the extension (delta) reader.</summary>
        public bool ExtendUnDeser { get; set; }
    }

    /// <summary>A property holding one other data entity.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ComplexPropertyAttribute : PropertyAttributeBase
    {
        public string Alias { get; set; }
    }

    /// <summary>A property holding a list of data entities; CollectionItemPropertyType names the item type when the list type does not.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class CollectionPropertyAttribute : PropertyAttributeBase
    {
        public CollectionPropertyAttribute()
        {
        }

        /// <summary>Names the item entity by its id (generated views).</summary>
        public CollectionPropertyAttribute(string collectionItemEntityId)
        {
            this.CollectionItemEntityId = collectionItemEntityId;
        }

        /// <summary>The id of the item entity, when named so.</summary>
        public string CollectionItemEntityId { get; private set; }

        public CollectionPropertyAttribute(Type collectionItemPropertyType)
        {
            this.CollectionItemPropertyType = collectionItemPropertyType;
        }

        public Type CollectionItemPropertyType { get; set; }

        public string Alias { get; set; }
    }

    /// <summary>The TypeConverter class that converts the values of a simple property (DynamicSimpleProperty.Converter).</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class PropertyConverterAttribute : PropertyAttributeBase
    {
        public PropertyConverterAttribute(Type converterType)
        {
            this.ConverterType = converterType;
        }

        public Type ConverterType { get; private set; }
    }

    /// <summary>The property has no column: it is neither loaded from nor saved to the database.</summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class DbIgnoreAttribute : PropertyAttributeBase
    {
    }

    /// <summary>
    /// Replaces the way a dynamic property reads and writes its value: the attribute fills the list of
    /// handlers that run for the property's get and set.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public abstract class GetSetValueCallbackAttribute : PropertyAttributeBase
    {
        public virtual void BuildGetCallbackHandlers(IList<DynamicPropertyGetValueCallback> handlers)
        {
        }

        public virtual void BuildSetCallbackHandlers(IList<DynamicPropertySetValueCallback> handlers)
        {
        }
    }

    /// <summary>Handler that gives the value of a dynamic property.</summary>
    [Serializable]
    public abstract class DynamicPropertyGetValueCallback
    {
        public virtual int Priority
        {
            get { return 0; }
        }

        public abstract object GetValue(DynamicObject obj, DynamicProperty property);

        /// <summary>The local (not persisted) value store of the object.</summary>
        protected static IDataStorage GetDataStorage(DynamicObject obj)
        {
            return obj.DataStorage;
        }
    }

    /// <summary>Handler that runs when a dynamic property is set; it may change the new value.</summary>
    [Serializable]
    public abstract class DynamicPropertySetValueCallback
    {
        public virtual int Priority
        {
            get { return 0; }
        }

        public abstract void SetValue(DynamicObject obj, DynamicProperty property, object oldValue, ref object newValue);

        protected static IDataStorage GetDataStorage(DynamicObject obj)
        {
            return obj.DataStorage;
        }
    }

    /// <summary>The value store of a dynamic object.</summary>
    public interface IDataStorage
    {
        object GetLocalValue(DynamicProperty property);
        void SetLocalValue(DynamicProperty property, object value);
    }
}
