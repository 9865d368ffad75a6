using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Kingdee.BOS.DataEntity.Metadata.Service
{
    /// <summary>
    /// The name of something a web service publishes (a DTO type, a service model): its name, the CLR
    /// namespace of its generated class and the XML namespace of its data contract.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schema.kingdee.example/servicetypes")]
    public class TypeName
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Namespace { get; set; }

        [DataMember]
        public string ServiceNamespace { get; set; }

        public override string ToString()
        {
            return string.IsNullOrEmpty(this.Namespace) ? this.Name : this.Namespace + "." + this.Name;
        }
    }

    /// <summary>An attribute to put on a generated service class: its type and the values of its named properties.</summary>
    [Serializable]
    public class ServiceModelAttrDef
    {
        private readonly Dictionary<string, object> _propertyValues = new Dictionary<string, object>(StringComparer.Ordinal);

        public Type AttributeType { get; set; }

        /// <summary>Named property values of the attribute (e.g. Namespace).</summary>
        public Dictionary<string, object> PropertyValues
        {
            get { return this._propertyValues; }
        }

        /// <summary>Sets the attribute's Namespace property; gives this definition back.</summary>
        public ServiceModelAttrDef SetNSPropertyValue(string ns)
        {
            this._propertyValues["Namespace"] = ns;
            return this;
        }
    }

    /// <summary>Checks of the arguments a service receives and returns.</summary>
    public static class G
    {
        /// <summary>Throws when the object is not of the type (a null object or a type not given passes).</summary>
        public static void MustBeType(object obj, Type type)
        {
            if (obj == null || type == null || type.IsInstanceOfType(obj))
            {
                return;
            }
            throw new ArgumentException(string.Format("The object must be of type {0}; it is of type {1}.", type.FullName, obj.GetType().FullName));
        }
    }
}
