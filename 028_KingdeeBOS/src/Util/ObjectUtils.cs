/*
 * Converts loosely typed values, such as database column values where DBNull means no value, into
 * bools, strings, numbers and enums with fallback defaults, and makes deep copies of objects. The
 * numeric and bool converters share one pattern. IsNullOrEmptyOrWhiteSpace screens empty input to
 * the default, and a value already of the exact type is returned as is. Otherwise the text is
 * parsed, and Convert is tried last with failures swallowed. Deep copies either serialize the
 * object and read it back, or go through CloneByReflection. That walker copies fields recursively
 * and uses a reference-identity map so that shared and cyclic references stay intact.
 */
using System;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 对象工具
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// 两个值是否相等（都为null时相等；否则按Equals）
        /// </summary>
        public static bool IsEqual(object value1, object value2)
        {
            // With one null the result is false, with both null it is true; Equals is the runtime
            // type's, so a boxed int 1 and a boxed long 1 are not equal.
            if (value1 == null || value2 == null)
            {
                return value1 == null && value2 == null;
            }
            return value1.Equals(value2);
        }

        /// <summary>
        /// 为null或转成文本后为空
        /// </summary>
        public static bool IsNullOrEmpty(this object value)
        {
            // A value whose ToString is "" counts as empty; " " does not here, but does in
            // IsNullOrEmptyOrWhiteSpace.
            return value == null || value == DBNull.Value || value.ToString().Length == 0;
        }

        /// <summary>
        /// 为null或转成文本后为空白
        /// </summary>
        public static bool IsNullOrEmptyOrWhiteSpace(this object value)
        {
            return value == null || value == DBNull.Value || string.IsNullOrWhiteSpace(value.ToString());
        }

        /// <summary>
        /// 转成布尔值：布尔值原样；"true"/"false"（不分大小写）；数值非0为true；其余为false
        /// </summary>
        public static bool Object2Bool(this object value)
        {
            return Object2Bool(value, false);
        }

        /// <summary>
        /// 转成布尔值，为空或转换不了时为defaultValue
        /// </summary>
        public static bool Object2Bool(this object value, bool defaultValue)
        {
            // Traces: " yes " fails both parses and gives defaultValue; "0.0" parses as decimal 0
            // and gives false; "-2" gives true.
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return defaultValue;
            }
            if (value is bool)
            {
                return (bool)value;
            }
            string text = value.ToString().Trim();
            bool result;
            if (bool.TryParse(text, out result))
            {
                return result;
            }
            decimal number;
            // This decimal parse uses the current culture and default number style, unlike the
            // invariant parse in ToDecimal.
            return decimal.TryParse(text, out number) ? number != 0m : defaultValue;
        }

        /// <summary>
        /// 对象的文本，空值（null、DBNull）为空串
        /// </summary>
        public static string Object2String(this object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// 对象的文本，空值为空串
        /// </summary>
        public static string GetString(this object value)
        {
            return Object2String(value) ?? string.Empty;
        }

        /// <summary>
        /// 对象按其类型序列化成的JSON文本
        /// </summary>
        public static string Serializer(Type type, object value)
        {
            // The value is serialized with the given type as its declared type and no extra
            // serializer settings.
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, type, null);
        }

        /// <summary>
        /// JSON文本按类型读回成对象（Serializer的逆过程）
        /// </summary>
        public static object Deserialize(Type type, string value)
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject(value, type);
        }

        /// <summary>
        /// 转成T（不变区域）；null、DBNull或转换不了时为defaultValue
        /// </summary>
        public static T ConvertTo<T>(object value, T defaultValue)
        {
            if (value == null || value == DBNull.Value)
            {
                return defaultValue;
            }
            // For a nullable T such as int?, a boxed int also passes this test and is returned
            // without conversion.
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                // A nullable T is converted to its underlying type, e.g. int for int?, and the
                // boxed result then casts back to T.
                Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (target.IsEnum)
                {
                    // Enum text is parsed without regard to case and may be a member name or
                    // numeric text; non-text values go through Enum.ToObject, which does not check
                    // that the number is a defined member.
                    return (T)(value is string ? Enum.Parse(target, (string)value, true) : Enum.ToObject(target, value));
                }
                return (T)Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                // Any failure here, such as an unknown enum name, bad format or overflow, gives
                // defaultValue instead of an exception.
                return defaultValue;
            }
        }

        /// <summary>
        /// 转成十进制数，转换不了时为0
        /// </summary>
        public static decimal ToDecimal(this object value)
        {
            return ToDecimal(value, 0m);
        }

        /// <summary>
        /// 转成整数（按长整数读，再取int）；空值为0
        /// </summary>
        public static int Long2Int(this object value)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return 0;
            }
            // No default is used here: text like "12.7" throws FormatException, "3000000000"
            // throws OverflowException in ToInt32, and a boxed double 12.7 rounds to 13.
            return Convert.ToInt32(Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 转成十进制数，转换不了时为defaultValue
        /// </summary>
        public static decimal ToDecimal(object value, decimal defaultValue)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return defaultValue;
            }
            if (value is decimal)
            {
                return (decimal)value;
            }
            decimal result;
            // NumberStyles.Any with the invariant culture accepts group separators, exponents and
            // parentheses: "1,234.5" gives 1234.5, "1e3" gives 1000 and "(5)" gives -5.
            if (decimal.TryParse(value.ToString().Trim(), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            try
            {
                // Reached for values whose text does not parse, e.g. a boxed true, whose text
                // "True" fails above but which Convert turns into 1.
                return Convert.ToDecimal(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 对象的深拷贝（二进制序列化后读回）
        /// </summary>
        public static object CreateCopy(this object value)
        {
            // Uses BinaryFormatter, so every type in the object graph must be serializable or
            // Serialize throws SerializationException.
            return CreateCopy(value, FormatterType.BinaryFormatter);
        }

        /// <summary>
        /// 对象的深拷贝（二进制序列化后读回）
        /// </summary>
        public static T DeepClone<T>(T value)
        {
            return (T)CreateCopy(value);
        }

        /// <summary>
        /// 对象的深拷贝：按formatterType（二进制或契约）序列化后读回
        /// </summary>
        public static object CreateCopy(object value, FormatterType formatterType)
        {
            if (value == null)
            {
                return null;
            }
            using (var stream = new System.IO.MemoryStream())
            {
                // NetDataContractSerializer is used only for NetDataContract; every other
                // FormatterType value gets BinaryFormatter.
                System.Runtime.Serialization.IFormatter formatter = formatterType == FormatterType.NetDataContract
                    ? (System.Runtime.Serialization.IFormatter)new System.Runtime.Serialization.NetDataContractSerializer()
                    : new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, value);
                // Rewinding is needed because after Serialize the stream sits at its end, where
                // Deserialize would find nothing to read.
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// 转成整数，转换不了时为0
        /// </summary>
        public static int Object2Int(this object value)
        {
            return Object2Int(value, 0);
        }

        /// <summary>
        /// 转成整数，转换不了时为defaultValue
        /// </summary>
        public static int Object2Int(this object value, int defaultValue)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return defaultValue;
            }
            if (value is int)
            {
                return (int)value;
            }
            int result;
            // int.TryParse takes integer text only, so "12.5" falls through to Convert.ToInt32,
            // which throws for that text and yields the default; a boxed double 12.5 instead
            // rounds to even, giving 12.
            if (int.TryParse(value.ToString().Trim(), out result))
            {
                return result;
            }
            try
            {
                return Convert.ToInt32(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 转成长整数，转换不了时为0
        /// </summary>
        public static long Object2Int64(this object value)
        {
            return Object2Int64(value, 0L);
        }

        /// <summary>
        /// 转成长整数，转换不了时为defaultValue
        /// </summary>
        public static long Object2Int64(this object value, long defaultValue)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return defaultValue;
            }
            if (value is long)
            {
                return (long)value;
            }
            long result;
            // Same as Object2Int: integer text only here, everything else goes through
            // Convert.ToInt64 with the same fallback.
            if (long.TryParse(value.ToString().Trim(), out result))
            {
                return result;
            }
            try
            {
                return Convert.ToInt64(value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// 主键值是否为空：null、DBNull、空白文本或数值0；数据包取其主键的值
        /// </summary>
        public static bool IsEmptyPrimaryKey(this object value)
        {
            // For a DynamicObject the test applies to its primary key value rather than to the
            // object itself.
            DynamicObject dataEntity = value as DynamicObject;
            if (dataEntity != null)
            {
                value = dataEntity.GetPrimaryKeyValue(false);
            }
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return true;
            }
            string text = value.ToString().Trim();
            decimal number;
            // Numeric text equal to zero, such as "0", "0.00" or a boxed 0L, counts as empty;
            // non-numeric text such as a Guid string counts as not empty.
            return decimal.TryParse(text, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number) && number == 0m;
        }

        /// <summary>
        /// 是否运行时生成的动态表单标识（以Guid为标识）
        /// </summary>
        public static bool IsDynamicFromId(string formId)
        {
            Guid id;
            // Any text that Guid.TryParse accepts after trimming counts, with or without hyphens
            // or braces.
            return !string.IsNullOrWhiteSpace(formId) && Guid.TryParse(formId.Trim(), out id);
        }

        /// <summary>
        /// 用反射逐个字段深拷贝（含基类的字段；文本、值类型、委托与Type原样引用；同一对象只拷一次）
        /// </summary>
        public static object CloneByReflection(object value)
        {
            // The identity-keyed map copies two distinct objects separately even when their Equals
            // says they are equal, and lets cyclic graphs finish.
            return CloneByReflection(value, new System.Collections.Generic.Dictionary<object, object>(ReferenceComparer.Instance));
        }

        private static object CloneByReflection(object value, System.Collections.Generic.Dictionary<object, object> copies)
        {
            // Leaf values such as strings, enums, decimal, DateTime and primitives are shared, not
            // copied; other structs, such as Guid, go through the field walk below.
            if (value == null || value is string || value is Delegate || value is Type || value is Enum || value is decimal || value is DateTime || value.GetType().IsPrimitive)
            {
                return value;
            }
            object copy;
            // An object already seen returns its existing copy, which keeps shared references
            // shared and stops recursion on cycles.
            if (copies.TryGetValue(value, out copy))
            {
                return copy;
            }
            Type type = value.GetType();
            Array array = value as Array;
            if (array != null)
            {
                // Clone gives a shallow copy with the same rank and bounds; it is recorded before
                // recursing so that an element pointing back to the array finds this copy.
                Array newArray = (Array)array.Clone();
                copies[value] = newArray;
                // Arrays of primitives are already complete after Clone.
                if (!type.GetElementType().IsPrimitive)
                {
                    int[] index = new int[array.Rank];
                    for (int i = 0; i < array.Length; i++)
                    {
                        // Turns the flat position i into per-dimension indices, last dimension
                        // fastest, and adds each lower bound; in a zero-based 2x3 array, i=4 gives
                        // index[1]=4%3=1, rest=1, index[0]=1, so [1,1].
                        int rest = i;
                        for (int d = array.Rank - 1; d >= 0; d--)
                        {
                            int length = array.GetLength(d);
                            index[d] = array.GetLowerBound(d) + rest % length;
                            rest /= length;
                        }
                        newArray.SetValue(CloneByReflection(array.GetValue(index), copies), index);
                    }
                }
                return newArray;
            }
            // No constructor or field initializer runs on the copy; all of its state comes from
            // the copied fields.
            copy = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
            // Only reference types are recorded, so each occurrence of a boxed struct is copied
            // afresh.
            if (!type.IsValueType)
            {
                copies[value] = copy;
            }
            // DeclaredOnly on each level of the base-type chain reaches base classes' private
            // fields, which GetFields on the derived type does not return.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (System.Reflection.FieldInfo field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // For a struct, SetValue writes into the boxed copy, and that box is what gets
                    // returned.
                    field.SetValue(copy, CloneByReflection(field.GetValue(value), copies));
                }
            }
            return copy;
        }

        /// <summary>
        /// Matches by reference and hashes with RuntimeHelpers.GetHashCode, so overridden Equals or
        /// GetHashCode on copied types cannot merge distinct objects.
        /// </summary>
        private sealed class ReferenceComparer : System.Collections.Generic.IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            /// <summary>
            /// new hides the inherited static object.Equals(object, object), which has the same
            /// signature.
            /// </summary>
            public new bool Equals(object x, object y)
            {
                return object.ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
