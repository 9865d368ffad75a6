using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Exceptions.SerializationException;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Serialization
{
    /// <summary>
    /// Tells the data-entity serializers (XML here, JSON in Kingdee.BOS) which type an element name
    /// stands for and back, how entities are made, and how values of a type are written, read and
    /// compared. Subclasses know their own types.
    /// </summary>
    public class DcxmlBinder
    {
        private CultureInfo _culture = new CultureInfo(2052);

        /// <summary>Language of the texts (LocaleValue) read and written.</summary>
        public CultureInfo Culture
        {
            get { return this._culture; }
            set { this._culture = value ?? new CultureInfo(2052); }
        }

        /// <summary>Element names are matched regardless of case.</summary>
        public bool IgnoreCase { get; set; }

        /// <summary>Only the properties that have a column are written and read.</summary>
        public bool OnlyDbProperty { get; set; }

        /// <summary>The type an element stands for; null when the binder knows none.</summary>
        public virtual IDataEntityType BindToType(string elementName, IDictionary<string, string> attributes)
        {
            IDataEntityType dt;
            return this.TryBindToType(elementName, attributes ?? new Dictionary<string, string>(), out dt) ? dt : null;
        }

        public virtual bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            result = null;
            return false;
        }

        /// <summary>The element name of a type.</summary>
        public virtual string BindToName(IDataEntityType dt)
        {
            return dt.Name;
        }

        public virtual IDataEntityType GetDataEntityType(object dataEntity)
        {
            return dataEntity == null ? null : OrmUtils.GetDataEntityType(dataEntity);
        }

        public virtual object CreateInstance(IDataEntityType dt)
        {
            return dt.CreateInstance();
        }

        /// <summary>Attributes written on the element of an entity (read back into BindToType).</summary>
        public virtual IDictionary<string, string> GetDataEntityAttributes(object dataEntity)
        {
            return new Dictionary<string, string>();
        }

        /// <summary>How an XML element's value of this type is put into a property.</summary>
        protected virtual Action<ISimpleProperty, XmlReader, object> BindReadAction(Type dataType, Action<ISimpleProperty, XmlReader, object> defaultAction)
        {
            return defaultAction;
        }

        internal Action<ISimpleProperty, XmlReader, object> GetReadAction(Type dataType, Action<ISimpleProperty, XmlReader, object> defaultAction)
        {
            return this.BindReadAction(dataType, defaultAction);
        }

        /// <summary>How a JSON value of this type is put into a property.</summary>
        public virtual Action<ISimpleProperty, object, object> BindJSONReadAction(Type dataType, Action<ISimpleProperty, object, object> defaultAction)
        {
            return defaultAction;
        }

        /// <summary>How a value of this type is written as text (isCData: as a CDATA section).</summary>
        public virtual Func<ISimpleProperty, object, object, string> BindToStringFunc(Type dataType, Func<ISimpleProperty, object, object, string> defaultFunc, out bool isCData)
        {
            isCData = false;
            return defaultFunc;
        }

        /// <summary>How two values of this type are compared (equal values are not written).</summary>
        public virtual Func<object, object, bool> BindEqualsFunc(Type dataType, Func<object, object, bool> defaultFunc)
        {
            return defaultFunc;
        }

        /// <summary>A fault met while reading or writing; faults that can be skipped are skipped.</summary>
        public virtual void ThrowException(SerializationException exception)
        {
            if (exception.ExceptionData == null || !exception.ExceptionData.CanIgnore)
            {
                throw exception;
            }
        }
    }

    /// <summary>A binder that knows the types it is given, by their names.</summary>
    public class ListDcxmlBinder : DcxmlBinder
    {
        private readonly Dictionary<string, IDataEntityType> _byName = new Dictionary<string, IDataEntityType>(StringComparer.Ordinal);
        private readonly Dictionary<string, IDataEntityType> _byNameIgnoreCase = new Dictionary<string, IDataEntityType>(StringComparer.OrdinalIgnoreCase);

        public ListDcxmlBinder(IEnumerable<IDataEntityType> dts)
        {
            if (dts != null)
            {
                foreach (IDataEntityType dt in dts)
                {
                    this.Add(dt);
                }
            }
        }

        protected void Add(IDataEntityType dt)
        {
            if (dt == null)
            {
                return;
            }
            string name = this.BindToName(dt);
            this._byName[name] = dt;
            if (!this._byNameIgnoreCase.ContainsKey(name))
            {
                this._byNameIgnoreCase[name] = dt;
            }
        }

        public override bool TryBindToType(string elementName, IDictionary<string, string> attributes, out IDataEntityType result)
        {
            result = null;
            if (elementName == null)
            {
                return false;
            }
            return this._byName.TryGetValue(elementName, out result) || (this.IgnoreCase && this._byNameIgnoreCase.TryGetValue(elementName, out result));
        }
    }

    /// <summary>The ITypeDescriptorContext handed to converters: the property and entity being converted.</summary>
    public sealed class DcxmlTypeDescriptorContext : ITypeDescriptorContext
    {
        private ISimpleProperty _property;
        private object _instance;

        public DcxmlTypeDescriptorContext(IServiceProvider serviceProvider)
        {
            this.ServiceProvider = serviceProvider;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public void SetInstance(ISimpleProperty property, object instance)
        {
            this._property = property;
            this._instance = instance;
        }

        public ISimpleProperty Property
        {
            get { return this._property; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public object Instance
        {
            get { return this._instance; }
        }

        public PropertyDescriptor PropertyDescriptor
        {
            get { return null; }
        }

        public object GetService(Type serviceType)
        {
            return this.ServiceProvider == null ? null : this.ServiceProvider.GetService(serviceType);
        }

        public void OnComponentChanged()
        {
        }

        public bool OnComponentChanging()
        {
            return true;
        }
    }
}
