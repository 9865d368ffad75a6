/*
 * Helper methods for the business-flow types. Convert casts the values that MixObjectWrapper gives
 * back, and it rebuilds a List<object> as a typed list. IsEmpty and CheckDuplicate test
 * LocaleValue text entries by language key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.BusinessFlow
{
    /// <summary>
    /// 类型助手类
    /// </summary>
    public static class TypeHelper
    {
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="source"></param>
        /// <returns></returns>
        public static T Convert<T>(object source)
        {
            // The List<object> built by MixObjectWrapper.GetValue lands here. T must be a generic
            // type whose arguments can build List<>, such as List<int>.
            var isList = source as List<object>;
            if (isList != null)
            {
                Type listType = typeof(List<>);
                Type[] typeArgs = typeof(T).GetGenericArguments();
                listType = listType.MakeGenericType(typeArgs);

                var list = Activator.CreateInstance(listType) as System.Collections.IList;
                foreach (var item in isList)
                {
                    // IList.Add on a typed List throws ArgumentException when an item's runtime
                    // type does not fit the element type.
                    list.Add(item);
                }

                return (T)(object)list;
            }
            else if (source == null)
            {
                return default(T);
            }
            else if (source is T)
            {
                return (T)source;
            }
            else
            {
                // This is an unboxing or reference cast, not a conversion, so a boxed int cast to
                // long throws InvalidCastException.
                return (T)source;
            }
        }

        /// <summary>
        /// 多语言值是否为空
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsEmpty(this LocaleValue value)
        {
            if (ReferenceEquals(value, null))
            {
                return true;
            }

            // A LocaleValue with no entries also counts as empty, because All returns true on an
            // empty sequence.
            return value.All(item => string.IsNullOrWhiteSpace(item.Value));
        }

        /// <summary>
        /// 检查两个多语言值是否有相同语言下的相同文本
        /// </summary>
        /// <param name="source"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static bool CheckDuplicate(this LocaleValue source, LocaleValue target)
        {
            // Stops at the first language key whose text matches in target; an empty source gives
            // false.
            foreach (KeyValuePair<int, string> item in source)
            {
                if (target[item.Key] == item.Value)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
