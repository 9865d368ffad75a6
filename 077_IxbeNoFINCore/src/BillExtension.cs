/*
 * Static extension helpers for form models, filter plug-ins, report views and DynamicObject
 * entities, mostly reading a field or parameter and converting it to a requested type with a
 * fallback default. One pattern repeats: null yields the default, value types (and strings in most
 * overloads) go through Convert.ChangeType, and other types are cast directly. Most readers catch
 * conversion failures and return the default, but the form-model GetValue overloads have no
 * try/catch, so their exceptions reach the caller. The remaining members toggle field enablement
 * on filter views, add to dictionaries without overwriting, test for the default filter scheme and
 * flatten DynamicObjects into dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 常用的转换功能绝映射工具类
    /// </summary>
    public static class BillExtension
    {
        /// <summary>
        /// 获取基础资料字段的Id
        /// </summary>
        /// <param name="model"></param>
        /// <param name="fieldKey"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static long GetBaseDataID(this IDynamicFormModel model, string fieldKey, int row = 0)
        {
            // id stays 0 when the Id text isn't a valid long, because TryParse writes 0 on
            // failure.
            long id = 0;
            var field = model.BusinessInfo.GetField(fieldKey);
            // Only base data fields hold a DynamicObject with an Id; any other field type returns
            // 0, and a null field also fails this is-test.
            if (!(field is BaseDataField))
            {
                return 0;
            }
            // Header and sub-header fields hold a single value, so any row passed in is replaced
            // with 0 before reading.
            if (field.Entity is HeadEntity || field.Entity is SubHeadEntity)
            {
                row = 0;
            }

            // The as-cast yields null for a value that isn't a DynamicObject, which returns 0 just
            // like an empty field.
            var obj = model.GetValue(fieldKey, row) as DynamicObject;
            if (obj == null)
                return 0;
            else
                long.TryParse(obj["Id"].ToString(), out id);
            return id;
        }

        const string AND = " and ";
        const string GE = ">=";
        const string LE = "<=";

        /// <summary>
        /// 根据实体Key进行设置
        /// </summary>
        /// <param name="plug"></param>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        /// <param name="fieldKey"></param>
        /// <param name="value"></param>
        public static void SetEnable(this AbstractCommonFilterPlugIn plug, string entityKey,
            int rowIndex, string fieldKey, bool value)
        {
            // Resolves the entity, the field and the data object at rowIndex, then hands all three
            // to the style manager; the overload below passes only the field.
            var entity = plug.View.Model.BusinessInfo.GetEntity(entityKey);
            var field = plug.View.Model.BusinessInfo.GetField(fieldKey);
            var dyObj = plug.View.Model.GetEntityDataObject(entity, rowIndex);
            plug.View.StyleManager.SetEnabled(field, dyObj, fieldKey, value);
        }

        /// <summary>
        /// 根据字段Key进行设置
        /// </summary>
        /// <param name="plug"></param>
        /// <param name="fieldKey"></param>
        /// <param name="value"></param>
        public static void SetEnable(this AbstractCommonFilterPlugIn plug, string fieldKey, bool value)
        {
            var field = plug.View.Model.BusinessInfo.GetField(fieldKey);
            plug.View.StyleManager.SetEnabled(field, fieldKey, value);
        }

        /// <summary>
        /// 类型转换
        /// 目前支持转换 数值类型数据， 字符串类型与数值类型转换， 数值类型与字符串转换， 返回对象与 泛型类型相同
        /// 可用于转换DataEntity对象外的属性，如果去DataEntity对象的属性值，
        /// 请使用更方便使用GetDynamicObjectItemValue进行转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetValue<T>(object obj, T defValue = default(T))
        {
            // A null input returns defValue before any conversion is tried.
            if (obj == null)
            {
                return defValue;
            }
            try
            {
                // 值类型 进行类型转换
                if (typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    // Value-type targets (structs, enums, Nullable<T>) go through ChangeType, e.g.
                    // a boxed decimal 12.7 requested as int gives 13, and the string "42"
                    // requested as long gives 42; text like "abc" throws FormatException, which
                    // the catch turns into defValue.
                    return (T)Convert.ChangeType(obj, typeof(T));
                }
                //不是值类型， 直接强制转换
                return (T)obj;
            }
            catch
            {
                // Any failed conversion or cast lands here and yields defValue instead of
                // throwing. Strings are cast, not converted, so asking for a string from a boxed
                // int ends up here too.
                return defValue;
            }
        }

        /// <summary>
        /// 从DynamicObject中获取指定属性的值
        /// 支持值类型转换。 支持根据 属性名称获取枚举类型对应值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dyObj"></param>
        /// <param name="key"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetValue<T>(this DynamicObject dyObj, string key, T defValue)
        {
            if (dyObj == null)
            {
                return defValue;
            }
            // Delegates to GetDynamicObjectItemValue, which also returns defValue for a missing
            // property or a failed conversion.
            return GetDynamicObjectItemValue(dyObj, key, defValue);
        }

        /// <summary>
        /// Same as the overload above, with default(T) as the fallback: 0 for numbers, null for
        /// strings and objects.
        /// </summary>
        public static T GetValue<T>(this DynamicObject dyObj, string key)
        {
            return GetDynamicObjectItemValue(dyObj, key, default(T));
        }
        /// <summary>
        /// 获取表头字段的值（基础资料返回Id），并进行类型转换
        /// </summary>
        public static T GetValue<T>(this IDynamicFormModel model, string key)
        {
            // A header field: the row is -1, as the MFG form of this helper takes it.
            return GetValue<T>(model, key, -1, default(T));
        }

        /// <summary>
        /// 获取界面字段对应的值，基础资料返回Id， 并进行类型转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="model"></param>
        /// <param name="key"></param>
        /// <param name="row"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetValue<T>(this IDynamicFormModel model, string key, int row, T defValue = default(T))
        {
            // For base data fields this raw value is the referenced DynamicObject; its Id is taken
            // below.
            var value = model.GetValue(key, row);
            object subValue = null;
            if (value == null)
                return defValue;

            // Classifies the field through BillBusinessInfo, whereas GetBaseDataID uses
            // BusinessInfo. The cast below assumes a base data value is a DynamicObject.
            if (model.BillBusinessInfo.GetField(key) is BaseDataField)
            {
                subValue = ((DynamicObject)value)["Id"];
            }
            else
            {
                subValue = value;
            }

            // A base data reference whose Id is null returns defValue.
            if (subValue == null)
                return defValue;

            if (typeof(T).IsSubclassOf(typeof(ValueType)) || typeof(T).Equals(typeof(string)))
            {
                // String targets also go through ChangeType here, so an Id of 100 requested as
                // string gives "100". There is no catch, so a failed conversion throws to the
                // caller.
                return (T)Convert.ChangeType(subValue, typeof(T));
            }
            // Other reference targets get the raw value rather than subValue, so for a base data
            // field with T as DynamicObject the whole referenced object comes back.
            return (T)value;
        }

        /// <summary>
        /// 目前支持转换 数值类型数据， 字符串类型与数值类型转换， 数值类型与字符串转换， 返回对象与 泛型类型相同
        /// PropertyValue 。为null时属性不一致时返回 默认值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dynamicObject"></param>
        /// <param name="propertyName"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetDynamicObjectItemValue<T>(this DynamicObject dynamicObject, string propertyName, T defValue = default(T))
        {
            try
            {
                if (dynamicObject == null)
                {
                    return defValue;
                }
                DynamicProperty property = null;
                // TryGetValue avoids an exception for an unknown property name; property stays
                // null and defValue is returned.
                dynamicObject.DynamicObjectType.Properties.TryGetValue(propertyName, out property);
                if (property == null)
                {
                    return defValue;
                }
                object value = property.GetValue(dynamicObject);

                if (value == null)
                {
                    return defValue;
                }
                // 值类型 进行类型转换
                if (typeof(T).IsSubclassOf(typeof(ValueType)) || typeof(T).Equals(typeof(string)))
                {
                    // Unlike GetValue(object, T), strings are converted here too, e.g. a long 100
                    // requested as string gives "100", and as int gives 100.
                    return (T)Convert.ChangeType(value, typeof(T));
                }
                //不是值类型， 直接强制转换
                return (T)value;
            }
            catch
            {
                // Catches failed ChangeType calls and casts, as well as any exception raised while
                // reading the property.
                return defValue;
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="openParameter"></param>
        /// <param name="strKey"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetCustomParameter<T>(this ListOpenParameter openParameter, string strKey, T defValue = default(T))
        {
            // The open parameter is cast to DynamicFormOpenParameter to reach GetCustomParameter;
            // the conversion rules then follow GetValue(object, T).
            object customParameter = ((DynamicFormOpenParameter)openParameter).GetCustomParameter(strKey);

            // A null parameter or a failed conversion returns defValue; a string target is cast,
            // not converted.
            return GetValue(customParameter, defValue);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="openParameter"></param>
        /// <param name="strKey"></param>
        /// <param name="defValue"></param>
        /// <returns></returns>
        public static T GetCustomParameter<T>(this DynamicFormOpenParameter openParameter, string strKey, T defValue = default(T))
        {
            object customParameter = openParameter.GetCustomParameter(strKey);

            return GetValue(customParameter, defValue);
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <typeparam name="T">定义参数类型</typeparam>
        /// <param name="rptParams">报表参数</param>
        /// <param name="strKey">参数Key</param>
        /// <param name="defValue">参数默认值</param>
        /// <returns>返回参数指定类型的值</returns>
        public static T GetCustomParameter<T>(this IRptParams rptParams, string strKey, T defValue = default(T))
        {
            // Each of the three checks keeps the indexer below from throwing: a null params
            // object, a null dictionary or an absent key all yield defValue.
            if (rptParams == null || rptParams.CustomParams == null || !rptParams.CustomParams.ContainsKey(strKey))
            {
                return defValue;
            }

            object customParameter = rptParams.CustomParams[strKey];

            // Same conversion as GetValue(object, T): a numeric custom parameter requested as
            // string falls back to defValue.
            return GetValue(customParameter, defValue);
        }

        /// <summary>
        /// 向字典集添加项目
        /// </summary>
        public static void AddWithoutExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // The first value wins: adding (k,1) then (k,2) leaves 1, and no exception is raised
            // for the duplicate.
            if (!dictionary.ContainsKey(key))
            {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// 向字典集追加项目集合，键已存在时合并到原集合
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="values"></param>
        public static void AddOrExistsArray<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, IEnumerable<TValue> values)
        {
            if (dictionary.ContainsKey(key))
            {
                // For an existing key, the values are appended to the list already stored, so that
                // list changes in place for anyone else holding it.
                dictionary[key].AddRange(values);
                return;
            }

            // For a new key, ToList stores a fresh list, so later changes to the source sequence
            // don't reach the dictionary; e.g. adding [1,2] then [3] under one key gives [1,2,3].
            dictionary[key] = values.ToList();
        }

        /// <summary>
        /// 获取当前行值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="strFieldName">行值名</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        public static T GetCurrentRowValue<T>(this IDynamicFormView view, string strFieldName, T defValue = default(T))
        {
            if (!(view is ISysReportViewService))
            {
                // Views that aren't report views have no current-row service, so defValue is
                // returned.
                return defValue;
            }
            // The explicit cast picks the ISysReportViewService overload; without it the call
            // would resolve back to this same method.
            return GetCurrentRowValue((ISysReportViewService)view, strFieldName, defValue);
        }

        /// <summary>
        /// 获取当前行值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="view"></param>
        /// <param name="strFieldName">行值名</param>
        /// <param name="defValue">默认值</param>
        /// <returns></returns>
        public static T GetCurrentRowValue<T>(this ISysReportViewService view, string strFieldName, T defValue = default(T))
        {
            object res = view.GetCurrentRowValue(strFieldName);
            if (res == null)
            {
                return defValue;
            }
            try
            {
                if (typeof(T).Equals(typeof(string)) || typeof(T).IsSubclassOf(typeof(ValueType)))
                {
                    // Strings are converted here as well, so a numeric cell value 5 requested as
                    // string gives "5", while a failed conversion is caught and returns defValue.
                    return (T)Convert.ChangeType(res, typeof(T));
                }
                return (T)res;
            }
            catch
            {
                return defValue;
            }
        }

        /// <summary>
        /// 是否是[默认过滤方案]
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool IsDefaultFilterScheme(this IDynamicFormView view)
        {
            // The explicit cast means the view's model must implement ICommonFilterModelService,
            // or InvalidCastException is thrown.
            SchemeEntity entity = ((ICommonFilterModelService)view.Model).SchemeEntity;
            // All three must hold: a scheme exists, it carries the default flag, and its name
            // equals the default scheme name. A default-flagged scheme under another name returns
            // false.
            if (entity == null || entity.DefaultFlag != DefualtSchemeEnum.Default
                || entity.Name != SchemeEntity.DEFAULT_SCHEME_NAME)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// DynamicObject转换Dictionary<string,object>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ToDictionary(this DynamicObject obj)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string propertyName;
            // Adds one entry per property of the object's type; indexed assignment means a
            // repeated name overwrites instead of throwing.
            foreach (DynamicProperty dp in obj.DynamicObjectType.Properties)
            {
                propertyName = dp.Name;
                dic[propertyName] = obj[propertyName];
            }
            return dic;
        }

        /// <summary>
        /// DynamicObject转换Dictionary<string,object>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Dictionary<string, object> ToDictionary(this DynamicObject obj, bool isUpper)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            string propertyName;
            foreach (DynamicProperty dp in obj.DynamicObjectType.Properties)
            {
                // With isUpper set, the key is upper-cased with invariant culture, and that same
                // upper-cased name is what the indexer is asked for.
                propertyName = isUpper ? dp.Name.ToUpperInvariant() : dp.Name;
                dic[propertyName] = obj[propertyName];
            }
            return dic;
        }

        /// <summary>
        /// DynamicObject转换List<Dictionary<string, object>>
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> ToDictionaryEx(this List<DynamicObject> objs)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            // An empty input returns an empty list; a null input throws from Count().
            if (objs.Count() == 0)
            {
                return list;
            }
            Dictionary<string, object> dic;
            foreach (DynamicObject obj in objs)
            {
                // Each object becomes its own dictionary, in input order; a null element throws
                // inside ToDictionary.
                dic = obj.ToDictionary();
                list.Add(dic);
            }
            return list;
        }

        /// <summary>
        /// DynamicObject转换List<Dictionary<string, object>>
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public static List<Dictionary<string, object>> ToDictionaryEx(this List<DynamicObject> objs, bool isUpper)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            if (objs.Count() == 0)
            {
                return list;
            }

            Dictionary<string, object> dic;
            foreach (DynamicObject obj in objs)
            {
                // Same as the overload above, with the key casing chosen by isUpper for every
                // element.
                dic = obj.ToDictionary(isUpper);
                list.Add(dic);
            }
            return list;
        }
    }
}
