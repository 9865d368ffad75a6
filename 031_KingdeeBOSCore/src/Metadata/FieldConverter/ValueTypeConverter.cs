/*
 * TypeConverter that accepts value types and strings in both directions and converts between them
 * with Convert.ChangeType. ConvertFrom targets the type of the described property when the context
 * supplies a property descriptor; otherwise it defers to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
namespace Kingdee.BOS.Core.Metadata.FieldConverter
{
    public class ValueTypeConverter : TypeConverter
    {
        /// <summary>
        /// 从指定的值类型转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="sourceType"></param>
        /// <returns></returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Any struct or enum type qualifies, as does string; every other source type is
            // refused.
            if (typeof(ValueType).IsAssignableFrom(sourceType) ||
                sourceType == typeof(string))
                return true;
            return false;
        }
        /// <summary>
        /// 当给定一个源类型时，检查类型转换器是否能向指定类型转换
        /// </summary>
        /// <param name="context"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (typeof(ValueType).IsAssignableFrom(destinationType) ||
                destinationType == typeof(string))
                return true;
            return false;

        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Example: the string "12" for an Int32 property becomes 12; culture is not passed, so
            // Convert.ChangeType parses with the current thread culture.
            if (context != null && context.PropertyDescriptor != null)
            {
                // convert to property type
                return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Context and culture are ignored; a value that is not IConvertible or cannot be
            // parsed makes Convert.ChangeType throw.
            return Convert.ChangeType(value, destinationType);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public ValueTypeConverter()
        {
        }
    }
}
