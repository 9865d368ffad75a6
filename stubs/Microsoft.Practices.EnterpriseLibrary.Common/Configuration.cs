// Stand-in for Microsoft.Practices.EnterpriseLibrary.Common.Configuration (Enterprise Library, not
// served by a registry): the configuration element of a call handler and the attribute that names
// the element type of a handler, written from their callers in Kingdee.BOS.Cache.
using System;
using System.ComponentModel;
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Names the configuration element class that describes the marked class.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ConfigurationElementTypeAttribute : Attribute
    {
        public ConfigurationElementTypeAttribute(Type configurationType)
        {
            this.ConfigurationType = configurationType;
        }

        public Type ConfigurationType { get; private set; }
    }

    /// <summary>Configuration element of one call handler: its name, its type and its order.</summary>
    public class CallHandlerData : ConfigurationElement
    {
        private const string NameProperty = "name";
        private const string TypeProperty = "type";
        private const string OrderProperty = "order";

        public CallHandlerData()
        {
        }

        public CallHandlerData(string handlerName, Type handlerType)
        {
            this.Name = handlerName;
            this.Type = handlerType;
        }

        [ConfigurationProperty(NameProperty, IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)base[NameProperty]; }
            set { base[NameProperty] = value; }
        }

        [ConfigurationProperty(TypeProperty)]
        [TypeConverter(typeof(TypeNameConverter))]
        public Type Type
        {
            get { return (Type)base[TypeProperty]; }
            set { base[TypeProperty] = value; }
        }

        [ConfigurationProperty(OrderProperty, DefaultValue = 0)]
        public int Order
        {
            get { return (int)base[OrderProperty]; }
            set { base[OrderProperty] = value; }
        }
    }

    /// <summary>Call handler element for a handler class that takes its other attributes as a
    /// name/value collection in its constructor.</summary>
    public class CustomCallHandlerData : CallHandlerData
    {
    }
}
