using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    /// <summary>Something of the data-entity metadata that has a name.</summary>
    public interface IMetadata
    {
        string Name { get; }
    }

    /// <summary>Base of the dynamic metadata (types and properties): something with a name.</summary>
    [Serializable]
    public abstract class DynamicMetadata : IMetadata
    {
        private readonly string _name;

        /// <summary>A metadata item named after its class (types that set up their own properties).</summary>
        protected DynamicMetadata()
        {
            this._name = this.GetType().Name;
        }

        protected DynamicMetadata(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            this._name = name;
        }

        public string Name
        {
            get { return this._name; }
        }

        /// <summary>The attributes of the item that are of attributeType.</summary>
        public abstract object[] GetCustomAttributes(Type attributeType, bool inherit);
    }

    /// <summary>
    /// Kinds of data-entity types. Class (= None, the default) is a type whose instances are created;
    /// NoClass a type that only describes data; Abstract/Interface types need the concrete type named
    /// by the data.
    /// </summary>
    [Serializable]
    public enum DataEntityTypeFlag
    {
        Class = 0,
        None = 0,
        NONE = 0,
        Default = 0,
        Normal = 0,
        Abstract = 1,
        Base = 1,
        Interface = 2,
        Primitive = 3,
        NoClass = 4,
        Serializble = 5,
    }

    /// <summary>The type of a data entity: its properties and how to create and track it.</summary>
    public interface IDataEntityType : IMetadata
    {
        string ExtendName { get; }
        DataEntityTypeFlag Flag { get; }
        IDataEntityPropertyCollection Properties { get; }
        ISimpleProperty PrimaryKey { get; }
        object CreateInstance();
        object[] GetCustomAttributes(bool inherit);
        object[] GetCustomAttributes(Type attributeType, bool inherit);
        IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity);
        IEnumerable<IDataEntityProperty> GetDirtyProperties(object dataEntity, bool includehasDefault);
        void SetDirty(object dataEntity, bool newValue);
        void SetFromDatabase(object dataEntity);
        PkSnapshotSet GetPkSnapshot(object dataEntity);
        void SetPkSnapshot(object dataEntity, PkSnapshotSet pkSnapshotSet);
    }

    /// <summary>A property of a data-entity type.</summary>
    public interface IDataEntityProperty : IMetadata
    {
        string Alias { get; }
        Type PropertyType { get; }
        bool IsReadOnly { get; }
        bool IsDbIgnore { get; }
        int Ordinal { get; }
        bool HasDefaultValue { get; }
        object GetValue(object dataEntity);
        object GetValueFast(object dataEntity);
        void SetValue(object dataEntity, object newValue);
        void SetValueFast(object dataEntity, object newValue);
        object[] GetCustomAttributes(bool inherit);
        object[] GetCustomAttributes(Type attributeType, bool inherit);
    }

    /// <summary>A property holding a plain value.</summary>
    public interface ISimpleProperty : IDataEntityProperty
    {
        bool IsPrimaryKey { get; }
        System.Data.DbType DbType { get; }
        TypeConverter Converter { get; }
        void ResetValue(object dataEntity);
    }

    /// <summary>A property holding one other data entity.</summary>
    public interface IComplexProperty : IDataEntityProperty
    {
        IDataEntityType ComplexPropertyType { get; }
    }

    /// <summary>A property holding a list of data entities.</summary>
    public interface ICollectionProperty : IDataEntityProperty
    {
        IDataEntityType CollectionItemPropertyType { get; }
    }

    /// <summary>
    /// The properties of a data-entity type, by position and by name. (Enumerable by pattern as
    /// IDataEntityProperty, so a collection of a narrower kind can also list its own kind.)
    /// </summary>
    public interface IDataEntityPropertyCollection : System.Collections.IEnumerable
    {
        new IEnumerator<IDataEntityProperty> GetEnumerator();
        bool Contains(string name);
        int Count { get; }
        IDataEntityProperty this[int index] { get; }
        IDataEntityProperty this[string name] { get; }
        bool ContainsKey(string name);
        bool TryGetValue(string name, out IDataEntityProperty property);
    }
}

namespace Kingdee.BOS.Orm.Metadata.DataEntity
{
    /// <summary>
    /// Put on the simple property that holds the key of a referenced entity: ReferenceObjectProperty
    /// names the complex property that holds the referenced entity itself.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ReferenceAttribute : Attribute
    {
        public ReferenceAttribute(string referenceObjectProperty)
        {
            this.ReferenceObjectProperty = referenceObjectProperty;
        }

        public string ReferenceObjectProperty { get; set; }
    }
}
