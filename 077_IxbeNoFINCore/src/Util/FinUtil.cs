/*
 * Shared helpers, mostly extension methods. They turn id lists into distinct typed arrays, compare
 * trimmed strings and add to a list only once. They also disable or hide form controls when the
 * context is the standard edition, and check whether a named property is among a DynamicObject's
 * dirty properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.Acctg;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Util
{
    /// <summary>
    /// 财务中心模块的公共类
    /// </summary>
    public static class FinUtil
    {
        /// <summary>
        /// Static, so one dictionary is shared by every caller in the process, and Dictionary does
        /// not synchronise concurrent writes.
        /// </summary>
        private static Dictionary<Type, EntityPropertyType> BalanceEntityTypeDic = new Dictionary<Type, EntityPropertyType>();

        /// <summary>
        /// 依赖转换数组
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pkIds"></param>
        /// <returns></returns>
        public static T[] ToObjectArray<T>(this IEnumerable<long> pkIds)
        {
            List<T> resultList = new List<T>();
            List<long> tempList = new List<long>();
            // Keeps the first occurrence of each positive id in input order and drops zero,
            // negatives and repeats, so [5, 0, 5, -2, 7] gives [5, 7]. A null pkIds throws on
            // enumeration.
            foreach (long pkId in pkIds)
            {
                if (!tempList.Contains(pkId) && pkId > 0)
                {
                    // Convert.ChangeType needs T to be a type a long converts to, such as long,
                    // int or string; other types throw, and a value too large for a smaller type
                    // such as int throws OverflowException.
                    T t = (T)Convert.ChangeType(pkId, typeof(T));

                    resultList.Add(t);
                    tempList.Add(pkId);
                }
            }
            return resultList.ToArray();
        }

        /// <summary>
        /// 字符串去掉前后空格后是否相等判断
        /// 1. a，b都是null或者空字符，则认为是相等
        /// 2. a，b有其中一个是null或者空字符，则认为不等
        /// 3. a，b都不为空，去掉前后空格后再判断是否相等
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool StrTrimEqual(this string a, string b)
        {
            // Whitespace-only counts as empty, and the final test is ordinal and case-sensitive: "
            // a " equals "a", but "A" does not equal "a".
            if (string.IsNullOrWhiteSpace(a) && string.IsNullOrWhiteSpace(b))
            {
                return true;
            }
            else if (string.IsNullOrWhiteSpace(a) || string.IsNullOrWhiteSpace(b))
            {
                return false;
            }
            else
            {
                return a.Trim().Equals(b.Trim());
            }
        }

        /// <summary>
        /// 如果该值不存在，则列表list添加value，返回值为添加了value的List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static List<T> AddDistinct<T>(this List<T> list, T value)
        {
            // A new list is created for null, but only the return value carries it, so callers
            // must use the result. Contains uses the type's default equality.
            if (list == null)
            {
                list = new List<T>();
            }
            if (!list.Contains(value))
            {
                list.Add(value);
            }
            return list;
        }

        /// <summary>
        /// 标准版锁定某个字段
        /// </summary>
        /// <param name="view"></param>
        /// <param name="controlItems"></param>
        public static void FINStdLockField(this IDynamicFormView view, params string[] controlItems)
        {
            // Outside the standard edition nothing changes; inside it, names that have no control
            // in the layout are skipped rather than causing a failure.
            if (view.Context.IsStandardEdition())
            {
                foreach (var item in controlItems)
                {
                    ControlAppearance appearance = view.LayoutInfo.GetControlAppearance(item);
                    if (appearance != null)
                    {
                        view.StyleManager.SetEnabled(appearance, "StandardEdition", false);//该控件不可编辑
                    }
                }
            }
        }

        /// <summary>
        /// 标准版，某些字段不可见
        /// </summary>
        /// <param name="view"></param>
        /// <param name="controlItems"></param>
        public static void FINStdVisibleField(this IDynamicFormView view, params string[] controlItems)
        {
            // Same rules as FINStdLockField, but this one hides the controls instead of disabling
            // them.
            if (view.Context.IsStandardEdition())
            {
                foreach (var item in controlItems)
                {
                    ControlAppearance appearance = view.LayoutInfo.GetControlAppearance(item);
                    if (appearance != null)
                    {
                        view.StyleManager.SetVisible(appearance, "StandardEdition", false);//该控件不可见
                    }
                }
            }
        }

        /// <summary>
        /// 判断一个DyObject是否被编辑过
        /// </summary>
        /// <param name="dyObject"></param>
        /// <param name="PropertyName"></param>
        /// <returns></returns>
        public static bool CheckGivenFieldIsChanged(DynamicObject dyObject, string PropertyName)
        {
            if (dyObject == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(PropertyName))
            {
                return false;
            }
            // 读取DynamicObject上改变属性
            IEnumerable<IDataEntityProperty> lst = dyObject.DataEntityState.GetDirtyProperties();
            if (lst == null || lst.Count() == 0)
            {
                return false;
            }
            foreach (var property in lst)
            {
                // Names match ignoring case, and only properties in the object's dirty list count
                // as changed.
                if (StringUtils.EqualsIgnoreCase(property.Name, PropertyName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
