/*
 * Tells whether a CLR type has a public instance property with a given name and, if so, returns a
 * value handler that reads and writes that property by name through PropertyUtil. The names are
 * collected once in the constructor and compared case-sensitively.
 */
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 根据公共属性
    /// </summary>
    internal sealed class ClrPropertyBinder
    {
        public static readonly ClrPropertyBinder DynamicObjectBinder = new ClrPropertyBinder(typeof(DynamicObject));
        private HashSet<string> _properties;
        public ClrPropertyBinder(Type clrType)
        {
            PropertyInfo[] pis = clrType.GetProperties(BindingFlags.Instance | BindingFlags.Public);

            _properties = new HashSet<string>(StringComparer.Ordinal);
            foreach (var pi in pis)
            {
                _properties.Add(pi.Name);
            }
        }
        /// <summary>
        /// Checks the name only against the type the binder was built for, not against obj's
        /// runtime type. On a miss, valueHandler is null and false is returned.
        /// </summary>
        public bool TryGetValueHander(object obj, string propertyName, out IValueHandler valueHandler)
        {
            if (_properties.Contains(propertyName))
            {
                valueHandler = new ClrValueHander() { Obj = obj, PropertyName = propertyName };
                return true;
            }
            else
            {
                valueHandler = null;
                return false;
            }
        }
        /// <summary>
        /// Holds only the target and the name, so every GetValue or SetValue resolves the property
        /// again, and IsReadonly is false for every name.
        /// </summary>
        private struct ClrValueHander : IValueHandler
        {
            public object Obj;
            public string PropertyName;
            public object GetValue()
            {
                return PropertyUtil.GetPropertyValue(Obj, PropertyName);
            }

            public void SetValue(object value)
            {
                PropertyUtil.SetPropertyValue(Obj, PropertyName, value);
            }

            public bool IsReadonly
            {
                get { return false; }
            }
        }
    }
   
}
