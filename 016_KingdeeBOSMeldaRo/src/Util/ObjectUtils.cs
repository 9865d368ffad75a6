/*
 * Small object helpers: an emptiness test, deep copies and byte-array round trips through
 * BinaryFormatter, trimming of trailing decimal zeros, and array conversions. GetObjectSream and
 * GetObject are inverses of each other, and CreateCopy does both steps on one stream. Any object
 * passed to them must therefore be serializable by BinaryFormatter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MeldaRo.Util
{
    /// <summary>
    /// 对象工具类
    /// </summary>
    public static class ObjectUtils
    {
        /// <summary>
        /// 是否为空
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(this object value)
        {
            // Tests the ToString text, so null, an empty string, DBNull.Value and anything else
            // that prints as empty all count as empty. A value of 0 or a single space does not.
            if (value == null || value.ToString().Length == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 创建一个对象的拷贝
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static object CreateCopy(object obj)
        {
            // Makes the same deep copy as the two-argument overload, with BinaryFormatter.
            return CreateCopy(obj, FormatterType.BinaryFormatter);
        }

        /// <summary>
        /// 获取对象的二进制流
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] GetObjectSream(object obj)
        {
            // Null returns null, not an empty array. A type that is not marked serializable makes
            // Serialize throw SerializationException.
            if (obj == null)
                return null;
            byte[] ret = null;
            using (MemoryStream memoryStreamexample = new MemoryStream())
            {
                IFormatter formatterexample = new BinaryFormatter();

                formatterexample.Serialize(memoryStreamexample, obj);
                ret = memoryStreamexample.ToArray();
                memoryStreamexample.Close();
                memoryStreamexample.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 通过一个字节数组获取对象实体
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static object GetObject(byte[] bytes)
        {
            if (bytes == null)
                return null;
            object ret = null;
            using (MemoryStream memoryStreamexample = new MemoryStream(bytes))
            {
                IFormatter formatterexample = new BinaryFormatter();

                // The stream wraps the array, so reading starts at its first byte. The bytes must
                // be BinaryFormatter output, such as the result of GetObjectSream.
                ret = formatterexample.Deserialize(memoryStreamexample);
                memoryStreamexample.Close();
                memoryStreamexample.Dispose();
            }
            return ret;
        }

        /// <summary>
        /// 创建一个对象的拷贝
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="formatterType"></param>
        /// <returns></returns>
        public static object CreateCopy(object obj, FormatterType formatterType)
        {
            if (obj == null)
                return null;
            object ret = null;
            using (MemoryStream memoryStreamexample = new MemoryStream())
            {
                IFormatter formatterexample = null;
                if (formatterType != FormatterType.NetDataContract)
                {
                    formatterexample = new BinaryFormatter();
                }
                formatterexample.Serialize(memoryStreamexample, obj);
                // Serialize leaves the position at the end of the stream, so it is rewound before
                // Deserialize reads the same bytes back. The result is a new object graph that
                // shares no references with obj.
                memoryStreamexample.Position = 0;
                ret = formatterexample.Deserialize(memoryStreamexample);
                memoryStreamexample.Close();
                memoryStreamexample.Dispose();
                formatterexample = null;
            }
            return ret;
        }

        /// <summary>
        /// 去除数字类型小数末尾多余的0
        /// </summary>
        /// <param name="dValue"></param>
        /// <returns></returns>
        public static decimal TrimDecimalZero(decimal dValue)
        {
            decimal rValue = dValue;

            // Works on the text form. Decimal keeps its scale, so 1.500m prints as 1.500 and is
            // rebuilt as 1.5. A value such as 10m has no point and is returned unchanged, so zeros
            // before the point are never trimmed. ToString uses the current culture, so where the
            // separator is a comma the Contains check fails and the value comes back as it was.
            string sValue = dValue.ToString();
            if (StringUtils.IsNumeric(sValue) && sValue.Contains('.'))
            {
                string tValue = sValue.TrimEnd(new char[] { '0' });
                if (tValue.EndsWith("."))
                {
                    tValue = tValue.TrimEnd(new char[] { '.' });
                }
                if (StringUtils.IsNumeric(tValue))
                {
                    rValue = Convert.ToDecimal(tValue);
                }
            }
            return rValue;
        }

        /// <summary>
        /// 将对象数组转为字符串数组
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string[] ConvertToStringArgs(object[] args)
        {
            // Null elements become empty strings, and a null array makes Select throw
            // ArgumentNullException.
            return args.Select
            (
                a => (a == null ? string.Empty : a.ToString())
            ).ToArray();
        }

        /// <summary>
        /// 数组后追加元素
        /// </summary>
        public static T[] ArrayAppendEelement<T>(this T[] tArray, T elemeent)
        {
            // Allocates a new array one element longer and copies into it, leaving the original
            // untouched. Appending 3 to [1, 2] returns a new [1, 2, 3].
            var newTArray = new T[tArray.Length + 1];
            tArray.CopyTo(newTArray, 0);
            newTArray[tArray.Length] = elemeent;
            return newTArray;
        }

        /// <summary>
        /// Passed to CreateCopy(object, FormatterType); the one-argument overload passes
        /// BinaryFormatter.
        /// </summary>
        public enum FormatterType
        {
            /// <summary>
            /// 二进制方式
            /// </summary>
            BinaryFormatter,

            /// <summary>
            /// Net 数据结构
            /// </summary>
            NetDataContract
        }
    }
}
