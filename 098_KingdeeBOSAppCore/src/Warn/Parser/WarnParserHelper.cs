using System;
using System.Reflection;

namespace Kingdee.BOS.App.Core.Warn.Parser
{
    /// <summary>
    /// 预警解析辅助: sets a member of an object by name.
    /// </summary>
    public static class WarnParserHelper
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Sets the writable property, else the field, named name on target (its own type or a base type) to value,
        /// converted to the member's type where it differs. Nothing happens when target is null or has no such member.
        /// </summary>
        public static void SetPropertyField(object target, string name, object value)
        {
            if (target == null || string.IsNullOrEmpty(name))
            {
                return;
            }
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, Flags | BindingFlags.DeclaredOnly);
                if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, ConvertTo(value, property.PropertyType));
                    return;
                }
                FieldInfo field = type.GetField(name, Flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(target, ConvertTo(value, field.FieldType));
                    return;
                }
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            return target.IsEnum ? Enum.Parse(target, value.ToString(), true) : Convert.ChangeType(value, target);
        }
    }
}
