/*
 * Reads typed values by column from the current row of an IDataRecord and maps database null to a
 * default, so callers need no DBNull checks. The generic GetValue overloads do the main work. A
 * value already of type T is returned as it is, and any other value goes through
 * Convert.ChangeType to T, or to the underlying type when T is nullable. GetInt, GetDateTime and
 * GetString call the overload that takes a column name. GetBoolean has its own rules.
 */
using System;
using System.Data;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 按列名读取数据读取器当前行的值
    /// </summary>
    public static class DBReaderUtils
    {
        /// <summary>
        /// 列的值转成T；空值（DBNull）为T的默认值
        /// </summary>
        public static T GetValue<T>(this IDataRecord reader, string column)
        {
            object value = reader[column];
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            // For a nullable T, conversion targets the underlying type, because ChangeType cannot
            // produce Nullable<T>. For example, T = int? with a decimal 2.5 converts to 2, since
            // Convert rounds half to even.
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // A value that cannot be converted throws InvalidCastException, FormatException or
            // OverflowException, and the exception reaches the caller.
            return (T)Convert.ChangeType(value, target);
        }

        /// <summary>
        /// 第ordinal列的值转成T；空值（DBNull）为T的默认值
        /// </summary>
        public static T GetValue<T>(this IDataRecord reader, int ordinal)
        {
            // The column is chosen by position. Apart from that, the lookup and conversion rules
            // are the same as in the overload that takes a column name.
            object value = reader.GetValue(ordinal);
            if (value == null || value == DBNull.Value)
            {
                return default(T);
            }
            if (value is T)
            {
                return (T)value;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target);
        }

        /// <summary>
        /// 列的布尔值：true、非0数值、"1"/"true"（不分大小写）为true；空值为false
        /// </summary>
        public static bool GetBoolean(IDataRecord reader, string column)
        {
            object value = reader[column];
            if (value == null || value == DBNull.Value)
            {
                return false;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            if (value is string)
            {
                // Surrounding spaces are trimmed first. For example, " 1 " and "-2" give true,
                // while "0.0" and "yes" give false.
                string text = ((string)value).Trim();
                decimal number;
                return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase)
                    || (decimal.TryParse(text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out number) && number != 0m);
            }
            // Other types, such as int, decimal or byte, are compared with zero as decimals. A
            // type Convert cannot turn into a decimal, such as DateTime, throws.
            return Convert.ToDecimal(value) != 0m;
        }

        /// <summary>
        /// 列的整数值；空值为0
        /// </summary>
        public static int GetInt(IDataRecord reader, string column)
        {
            // A bigint column is converted to int, and a value outside the int range throws
            // OverflowException.
            return GetValue<int>(reader, column);
        }

        /// <summary>
        /// 列的时间值；空值为DateTime.MinValue
        /// </summary>
        public static DateTime GetDateTime(IDataRecord reader, string column)
        {
            // DateTime.MinValue is the default of DateTime, returned for a null column.
            return GetValue<DateTime>(reader, column);
        }

        /// <summary>
        /// 值转成T（按provider的格式，null为当前区域）；null或DBNull为defaultValue
        /// </summary>
        public static T ConvertTo<T>(object value, IFormatProvider provider, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
            {
                return defaultValue;
            }
            if (value is T)
            {
                return (T)value;
            }
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Text is parsed with the provider, or with the current culture when the provider is
            // null. For example, "1,5" read with a German culture becomes the decimal 1.5.
            return (T)Convert.ChangeType(value, target, provider);
        }

        /// <summary>
        /// 列的文本；空值为空串
        /// </summary>
        public static string GetString(IDataRecord reader, string column)
        {
            // Non-string values become text through ChangeType, so an int 5 gives "5". A null
            // column gives an empty string.
            return GetValue<string>(reader, column) ?? string.Empty;
        }
    }
}
