/*
 * Binds names to the public instance properties of a CLR type so they can be read and written
 * through the same IMemberValueHandler shape as the other field bindings. The constructor records
 * the type's property names once. TryGetValueHander checks a name against that set and, on a
 * match, returns a handler that holds only the name and resolves the property through PropertyUtil
 * on every get or set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    // Clr类型属性绑定, 将字段绑定统一为值控制器形式
    internal class ClrMemberBinder
    {
        /// <summary>
        /// Shared binder for the CLR properties declared on DynamicObject itself, created when the
        /// class is first used.
        /// </summary>
        public static readonly ClrMemberBinder DynamicObjectBinder = new ClrMemberBinder(typeof(DynamicObject));
        
        private HashSet<string> _properties;
        public ClrMemberBinder(Type clrType)
        {
            PropertyInfo[] properties = clrType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Ordinal comparison makes lookups case-sensitive, so "Id" and "ID" count as different
            // names.
            _properties = new HashSet<string>(StringComparer.Ordinal);
            foreach (var item in properties)
            {
                _properties.Add(item.Name);
            }
        }

        public bool TryGetValueHander(string propertyName, out IMemberValueHandler valueHandler)
        {
            if (_properties.Contains(propertyName))
            {
                valueHandler = new ClrMemberValueHander { PropertyName = propertyName };
                return true;
            }
            valueHandler = null;
            return false;
        }

        private struct ClrMemberValueHander : IMemberValueHandler
        {
            public string PropertyName;

            public ClrMemberValueHander(string propertyName)
            {
                PropertyName = propertyName;
            }

            #region IMemberValueHander 成员

            public object GetValue(object obj)
            {
                return PropertyUtil.GetPropertyValue(obj, PropertyName);
            }

            /// <summary>
            /// rowIndex is ignored here; the value goes straight to the named property of obj.
            /// </summary>
            public void SetValue(object obj, int rowIndex, object value)
            {
                PropertyUtil.SetPropertyValue(obj, PropertyName, value);
            }

            /// <summary>
            /// 属性是否只读
            /// </summary>
            public bool IsReadonly
            {
                get { return false; }
            }

            #endregion
        }
    }
}
