using System;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 对象工具
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// 为null或转成文本后为空
        /// </summary>
        public static bool IsNullOrEmpty(this object value)
        {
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
        public static bool Object2Bool(object value)
        {
            if (value.IsNullOrEmptyOrWhiteSpace())
            {
                return false;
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
            return decimal.TryParse(text, out number) && number != 0m;
        }

        /// <summary>
        /// 转成整数，转换不了时为0
        /// </summary>
        /// <summary>
        /// 对象的文本，空值为null
        /// </summary>
        public static string Object2String(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }
            return value.ToString();
        }

        /// <summary>
        /// 对象的文本，空值为空串
        /// </summary>
        public static string GetString(object value)
        {
            return Object2String(value) ?? string.Empty;
        }

        /// <summary>
        /// 对象按其类型序列化成的JSON文本
        /// </summary>
        public static string Serializer(Type type, object value)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(value, type, null);
        }

        /// <summary>
        /// 对象的深拷贝（二进制序列化后读回）
        /// </summary>
        public static object CreateCopy(object value)
        {
            if (value == null)
            {
                return null;
            }
            using (var stream = new System.IO.MemoryStream())
            {
                var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                formatter.Serialize(stream, value);
                stream.Position = 0;
                return formatter.Deserialize(stream);
            }
        }

        public static int Object2Int(object value)
        {
            return Object2Int(value, 0);
        }

        /// <summary>
        /// 转成整数，转换不了时为defaultValue
        /// </summary>
        public static int Object2Int(object value, int defaultValue)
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
    }
}
