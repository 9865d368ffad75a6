using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.DataEntity.Metadata.Service
{
    /// <summary>
    /// A property of a DTOType. Its value is read and written on an instance of the DTO's generated class
    /// (by the property of the same name) or on a dictionary of names and values (a request read as JSON).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    [KnownType(typeof(DTOSimpleProperty))]
    [KnownType(typeof(DTOPKProperty))]
    [KnownType(typeof(DTOComplexProperty))]
    [KnownType(typeof(DTOCollectionProperty))]
    [KnownType(typeof(DTOReferProperty))]
    public abstract class DTOProperty
    {
        [DataMember]
        private string _clrTypeName;
        [NonSerialized]
        private Type _clrType;

        [DataMember]
        public string Name { get; set; }

        /// <summary>Class of the value (kept by its assembly-qualified name).</summary>
        public virtual Type CLRType
        {
            get
            {
                if (this._clrType == null && !string.IsNullOrEmpty(this._clrTypeName))
                {
                    this._clrType = Type.GetType(this._clrTypeName, false) ?? TypesContainer.GetOrRegister(this._clrTypeName);
                }
                return this._clrType;
            }
            set
            {
                this._clrType = value;
                this._clrTypeName = value == null ? null : value.AssemblyQualifiedName;
            }
        }

        public virtual object GetValue(object dto)
        {
            if (dto == null)
            {
                return null;
            }
            IDictionary<string, object> dict = dto as IDictionary<string, object>;
            if (dict != null)
            {
                object value;
                return this.Name != null && dict.TryGetValue(this.Name, out value) ? value : null;
            }
            PropertyInfo pi = this.FindProperty(dto);
            return pi == null || !pi.CanRead ? null : pi.GetValue(dto, null);
        }

        public virtual void SetValue(object dto, object value)
        {
            if (dto == null)
            {
                throw new ArgumentNullException("dto");
            }
            IDictionary<string, object> dict = dto as IDictionary<string, object>;
            if (dict != null)
            {
                dict[this.Name] = value;
                return;
            }
            PropertyInfo pi = this.FindProperty(dto);
            if (pi == null || !pi.CanWrite)
            {
                throw new ArgumentException(string.Format("{0} has no writable property {1}.", dto.GetType().FullName, this.Name));
            }
            if (value != null && !pi.PropertyType.IsInstanceOfType(value))
            {
                value = DynamicSimpleProperty.ConvertValue(value, pi.PropertyType);
            }
            pi.SetValue(dto, value, null);
        }

        private PropertyInfo FindProperty(object dto)
        {
            Type type = dto.GetType();
            return type.GetProperty(this.Name, BindingFlags.Instance | BindingFlags.Public)
                ?? type.GetProperty(this.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    /// <summary>A property holding a plain value of CLRType.</summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOSimpleProperty : DTOProperty
    {
        public DTOSimpleProperty()
        {
        }

        public DTOSimpleProperty(string name, Type clrType)
        {
            this.Name = name;
            this.CLRType = clrType;
        }
    }

    /// <summary>The simple property holding the key of the entity the DTO stands for.</summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOPKProperty : DTOSimpleProperty
    {
        public DTOPKProperty()
        {
        }

        public DTOPKProperty(string name, Type clrType)
            : base(name, clrType)
        {
        }
    }

    /// <summary>A property holding one object of the DTO type Type.</summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOComplexProperty : DTOProperty
    {
        [DataMember]
        public DTOType Type { get; set; }

        /// <summary>The generated class of Type (object when no type is given).</summary>
        public override Type CLRType
        {
            get { return this.Type == null ? typeof(object) : this.Type.CLRType; }
            set { }
        }
    }

    /// <summary>A property holding a list of objects of the DTO type ItemType (the same as Type).</summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOCollectionProperty : DTOComplexProperty
    {
        public DTOType ItemType
        {
            get { return this.Type; }
            set { this.Type = value; }
        }

        /// <summary>List of the generated class of ItemType.</summary>
        public override Type CLRType
        {
            get { return typeof(List<>).MakeGenericType(base.CLRType); }
            set { }
        }

        /// <summary>
        /// Gives the property of the object an empty list when it has none: collectionType is the list
        /// class, or a generic definition (List&lt;&gt;) made for the item class.
        /// </summary>
        public void InitializeValue(object dto, Type collectionType)
        {
            if (this.GetValue(dto) != null)
            {
                return;
            }
            Type listType = collectionType == null ? this.CLRType
                : (collectionType.IsGenericTypeDefinition ? collectionType.MakeGenericType(base.CLRType) : collectionType);
            this.SetValue(dto, Activator.CreateInstance(listType));
        }
    }

    /// <summary>
    /// A property that stands for a property of another object: the value of ReferPropertyName on the
    /// object held by ReferProperty (e.g. a wrapper's ResponseStatus is that of its Result).
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class DTOReferProperty : DTOProperty
    {
        [DataMember]
        public DTOProperty ReferProperty { get; set; }

        [DataMember]
        public string ReferPropertyName { get; set; }

        private DTOProperty Target(object inner)
        {
            DTOComplexProperty complex = this.ReferProperty as DTOComplexProperty;
            DTOProperty target = null;
            if (complex != null && complex.Type != null)
            {
                target = complex.Type.FindProperty(this.ReferPropertyName);
            }
            return target ?? new DTOSimpleProperty(this.ReferPropertyName, this.CLRType);
        }

        public override object GetValue(object dto)
        {
            object inner = this.ReferProperty == null ? null : this.ReferProperty.GetValue(dto);
            return inner == null ? null : this.Target(inner).GetValue(inner);
        }

        /// <summary>Sets the value on the referred object (made first when the object has none).</summary>
        public override void SetValue(object dto, object value)
        {
            if (this.ReferProperty == null)
            {
                return;
            }
            object inner = this.ReferProperty.GetValue(dto);
            if (inner == null)
            {
                DTOComplexProperty complex = this.ReferProperty as DTOComplexProperty;
                if (complex == null || complex.Type == null || complex is DTOCollectionProperty)
                {
                    return;
                }
                inner = complex.Type.NewInstance();
                complex.SetValue(dto, inner);
            }
            this.Target(inner).SetValue(inner, value);
        }
    }
}
