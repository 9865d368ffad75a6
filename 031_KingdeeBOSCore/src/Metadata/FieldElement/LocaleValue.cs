/*
 * Lets a multilingual property be read and written as one LocaleValue while the text is stored in
 * a collection of per-locale rows. The attribute keeps two property names. Its get handler builds
 * an OrmLocaleValue over the row collection the first time the property is read and caches it in
 * the object's data storage. Its set handler turns a string, a key/value sequence or a JSON-shaped
 * list into writes on that collection. OrmLocaleValue then reads, enumerates, adds and clears
 * values by locale id against the same rows, so changes made through the wrapper land directly in
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 多语言动态值的动态属性取值拦截器
    /// 主要用于静态类的多语言属性
    /// </summary>
    [Serializable]
    [Kingdee.BOS.JSON.JsonWithInstClassNameAttribute]
    internal sealed class LocalGetSetValueCallbackAttribute : GetSetValueCallbackAttribute
    {
        /// <summary>
        /// 类型是字段
        /// 多语言动态值的字段名
        /// </summary>
        public string LocalePropertyName { get; set; }
        /// <summary>
        /// 集合类型的多语言属性
        /// 动态对象集合中的多语言属性名
        /// </summary>
        public string InLocalPropertyName { get; set; }
        /// <summary>快速多语言动态值属性拦截器本地内部类</summary>
        public LocalGetSetValueCallbackAttribute() { }
        /// <summary>
        /// 集合类型的多语言属性
        /// 快速多语言动态值属性拦截器本地内部类构造器
        /// </summary>
        /// <param name="localeProperty">属性标识</param>
        /// <param name="inLocalProperty">动态对象集合中的多语言属性标识</param>
        public LocalGetSetValueCallbackAttribute(DynamicProperty localeProperty, DynamicProperty inLocalProperty)
        {
            // Only the names are kept, not the DynamicProperty objects; the handlers look the
            // properties up again by name on each call.
            this.LocalePropertyName = localeProperty.Name;
            this.InLocalPropertyName = inLocalProperty.Name;
        }
        /// <summary>
        /// <see cref="T:Kingdee.BOS.Orm.DataEntity.GetSetValueCallbackAttribute" />
        /// </summary>
        /// <param name="handlers">获取值的回调处理器</param>
        public override void BuildGetCallbackHandlers(IList<DynamicPropertyGetValueCallback> handlers)
        {
            // Clearing first means this attribute's callback replaces any handlers already in the
            // list instead of being added beside them.
            handlers.Clear();
            handlers.Add(new GetValueCallback(this));
        }
        /// <summary>
        /// <see cref="T:Kingdee.BOS.Orm.DataEntity.GetSetValueCallbackAttribute" />
        /// </summary>
        /// <param name="handlers">设置值的回调处理器</param>
        public override void BuildSetCallbackHandlers(IList<DynamicPropertySetValueCallback> handlers)
        {
            handlers.Clear();
            handlers.Add(new SetValueCallback(this));
        }
        //快速获取多语言动态值属性拦截器本地内部类
        private sealed class GetValueCallback : DynamicPropertyGetValueCallback
        {
            /// <summary>
            /// The owning attribute supplies the two property names used in each lookup.
            /// </summary>
            private LocalGetSetValueCallbackAttribute _att;
            //快速获取多语言动态值属性拦截器本地内部类构造器
            public GetValueCallback(LocalGetSetValueCallbackAttribute owner)
            {
                _att = owner;
            }
            //值处理器优先度
            public override int Priority
            {
                get
                {
                    return 0;
                }
            }
            public override object GetValue(DynamicObject obj, DynamicProperty property)
            {
                Kingdee.BOS.Orm.DataEntity.IDataStorage dataStorage = GetDataStorage(obj);
                // The data storage's local value slot caches the wrapper, so the collection and
                // property lookups below run only on the first read.
                object v = dataStorage.GetLocalValue(property);
                if (v == null)
                {
                    // Double-checked locking: the slot is read again under a lock on the storage,
                    // so two threads reading at the same time do not each build and store a
                    // different wrapper.
                    lock (dataStorage)
                    {
                        v = dataStorage.GetLocalValue(property);
                        if (v == null)
                        {
                            // The cast throws InvalidCastException if the named property holds
                            // something other than a LocalDynamicObjectCollection, and a null
                            // collection makes the OrmLocaleValue constructor throw
                            // ArgumentNullException.
                            LocalDynamicObjectCollection col = (LocalDynamicObjectCollection)obj[_att.LocalePropertyName];
                            DynamicProperty inLocaleProperty = col.DynamicCollectionItemPropertyType.Properties[_att.InLocalPropertyName];
                            v = new OrmLocaleValue(col, inLocaleProperty);
                            dataStorage.SetLocalValue(property, v);
                        }
                    }
                }
                return v;
            }
        }
        //快速设置多语言动态值属性拦截器本地内部类
        private sealed class SetValueCallback : DynamicPropertySetValueCallback
        {
            private LocalGetSetValueCallbackAttribute _att;
            //快速设置多语言动态值属性拦截器本地内部类构造器
            public SetValueCallback(LocalGetSetValueCallbackAttribute owner)
            {
                _att = owner;
            }
            //值处理器优先度
            public override int Priority
            {
                get
                {
                    return 0;
                }
            }
            public override void SetValue(DynamicObject obj, DynamicProperty property, object oldValue, ref object newValue)
            {
                // Both properties are resolved from the entity's type, and the collection is read
                // directly with GetValueFast instead of through the entity indexer.
                ICollectionProperty localeProperty = (ICollectionProperty)obj.DynamicObjectType.Properties[_att.LocalePropertyName];
                DynamicProperty inLocaleProperty = (DynamicProperty)localeProperty.CollectionItemPropertyType.Properties[_att.InLocalPropertyName];
                LocalDynamicObjectCollection col = (LocalDynamicObjectCollection)localeProperty.GetValueFast(obj);
                // A null assignment is passed to ClearValue for the row property instead of being
                // stored.
                if (newValue == null)
                {
                    col.ClearValue(inLocaleProperty);
                    return;
                }
                // The order of the type checks matters: string is itself an IEnumerable, so it has
                // to be caught before the enumerable branches, and a typed key/value sequence is
                // taken as is before the dictionary conversion is tried.
                Type vt = newValue.GetType();
                if (vt == typeof(string))
                {
                    // A plain string goes to SetCurrentLocaleValue, not to the per-locale
                    // SetValue.
                    col.SetCurrentLocaleValue(inLocaleProperty, newValue);
                    return;
                }
                if (typeof(IEnumerable<KeyValuePair<int, string>>).IsAssignableFrom(vt))
                {
                    col.SetValue(inLocaleProperty, (IEnumerable<KeyValuePair<int, string>>)newValue);
                    return;
                }
                // Any other sequence is read as a JSON-style list of dictionaries with "Key" and
                // "Value" entries; for example an item {"Key": "3", "Value": "abc"} becomes the
                // pair (3, "abc") through Convert.ToInt32.
                if (typeof(System.Collections.IEnumerable).IsAssignableFrom(vt))
                {
                    // All pairs are collected before SetValue runs, so a bad item stops the
                    // assignment before this method writes anything.
                    try
                    {
                        List<KeyValuePair<int, string>> list = new List<KeyValuePair<int, string>>();
                        foreach (Dictionary<string, object> localeObj in (System.Collections.IEnumerable)newValue)
                        {
                            list.Add(new KeyValuePair<int, string>(Convert.ToInt32(localeObj["Key"]), (string)localeObj["Value"]));
                        }
                        col.SetValue(inLocaleProperty, list);
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the conversion, such as an item that is not a dictionary
                        // or a missing key, is rethrown as InvalidCastException with a localized
                        // message, the original exception as inner exception and the rejected
                        // value under Data["Json"].
                        System.InvalidCastException newEx = new InvalidCastException(ResManager.LoadKDString("传入的JSON对象不正确，转换失败", "014010000001821", SubSystemType.BOS), ex);
                        newEx.Data["Json"] = newValue;
                        throw newEx;
                    }
                }
                else
                {
                    // Values of any other type, such as numbers, are rejected.
                    throw new InvalidCastException();
                }
            }
        }
    }//快速多语言动态值属性拦截器
    /// <summary>
    /// 主要用于动态类(直接支持, 使用DynamicObjectIo)和静态类(需帮助动态语言创建对象的请求, 使用LocalGetSetValueCallbackAttribute)的多语言属性
    /// </summary>
    [Serializable]
    internal sealed class OrmLocaleValue : LocaleValue
    {
        /// <summary>
        /// The locale rows of the owning entity; every read and write of this wrapper goes straight
        /// to them.
        /// </summary>
        private LocalDynamicObjectCollection _col;
        private DynamicProperty _inLocalProperty;
        /// <summary>OrmLocaleValue 构造器</summary>
        /// <param name="col">dynamicObject中的多语言属性</param>
        /// <param name="inLocalProperty">动态对象集合中的多语言属性标识</param>
        public OrmLocaleValue(LocalDynamicObjectCollection col, DynamicProperty inLocalProperty)
        {
            // Both arguments are required, so later members can use the fields without first
            // building anything.
            if (col == null)
                throw new ArgumentNullException("col");
            if (inLocalProperty == null)
                throw new ArgumentNullException("inLocalProperty");
            _col = col;
            _inLocalProperty = inLocalProperty;
        }
        /// <summary>
        /// <see cref="M:Kingdee.BOS.Core.LocaleValue.SetByLocaleId(System.Int32,System.String)" />
        /// </summary>
        /// <param name="localeId">语言ID</param>
        /// <param name="value">值</param>
        protected override void SetByLocaleId(int localeId, string value)
        {
            _col.SetValue(_inLocalProperty, localeId, value);
        }
        /// <summary>
        /// <see cref="M:Kingdee.BOS.Core.LocaleValue.TryGetValue(System.Int32,System.String@)" />
        /// </summary>
        /// <param name="localeId">语言ID</param>
        /// <param name="value">值</param>
        public override bool TryGetValue(int localeId, out string value)
        {
            // Any null from the collection yields false; an empty string still counts as found and
            // returns true.
            value = (string)_col.GetValue(_inLocalProperty, localeId);
            if (value == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// <see cref="M:Kingdee.BOS.Core.LocaleValue.GetEnumerator" />
        /// </summary>
        public override IEnumerator<KeyValuePair<int, string>> GetEnumerator()
        {
            // Rows with a null or empty value are skipped, so enumeration can yield fewer pairs
            // than Count, which counts all rows.
            foreach (DynamicObject dynamicObj in _col)
            {
                string value = (string)_inLocalProperty.GetValueFast(dynamicObj);
                // The locale id comes from each row through the collection's LocaleIdProperty and
                // is converted to int.
                int localeId = Convert.ToInt32(_col.LocaleIdProperty.GetValueFast(dynamicObj));
                if (!string.IsNullOrEmpty(value))
                {
                    yield return new KeyValuePair<int, string>(localeId, value);
                }
            }
        }
        /// <summary>
        /// <see cref="M:Kingdee.BOS.Core.LocaleValue.Add(System.Collections.Generic.KeyValuePair{System.Int32,System.String})" />
        /// </summary>
        /// <param name="item">语言ID和值</param>
        public override void Add(KeyValuePair<int, string> item)
        {
            _col.SetValue(_inLocalProperty, item.Key, item.Value);
        }
        /// <summary>
        /// <see cref="P:Kingdee.BOS.Core.LocaleValue.Count" />
        /// </summary>
        public override int Count
        {
            // Counts rows in the collection, whether or not this property has text in them.
            get { return _col.Count; }
        }
        /// <summary>
        /// <see cref="M:Kingdee.BOS.Core.LocaleValue.Clear" />
        /// </summary>
        public override void Clear()
        {
            _col.ClearValue(_inLocalProperty);
        }
        /// <summary>是否有空值
        /// 只要有一个为空就返回true
        /// </summary>
        public override bool HasEmptyValue()
        {
            // An empty collection counts as having an empty value; otherwise a single blank or
            // whitespace-only row is enough to return true.
            if ((_inLocalProperty == null) || (_col == null) || _col.Count == 0)
            {
                return true;
            }
            else
            {
                return _col.Any((DynamicObject item) => string.IsNullOrWhiteSpace(Convert.ToString(_inLocalProperty.GetValueFast(item))));
            }
        }
        /// <summary>是否有空值
        /// </summary>
        public override bool HasEmptyValue(Context ctx)
        {
            // Without a context, or with no system languages, there is nothing to check against,
            // so the value is treated as empty.
            if (ctx == null || ctx.SysLanguageIds == null || ctx.SysLanguageIds.Count == 0)
                return true;

            if (_inLocalProperty == null || _col == null || _col.Count == 0)
                return true;

            // Every system language needs a row whose text is not blank; for example with
            // languages {1, 2} and a row only for 1, language 2 finds no row and the method
            // returns true.
            foreach (var sysLanguageId in ctx.SysLanguageIds)
            {
                // Rows whose type has no LocaleId property never match, and only the first row
                // found for each language is examined.
                var langValue = _col.FirstOrDefault(o => o.DynamicObjectType.Properties.Contains("LocaleId") && Convert.ToInt32(o["LocaleId"]) == sysLanguageId);
                if (langValue == null)
                    return true;
                if (string.IsNullOrWhiteSpace(Convert.ToString(_inLocalProperty.GetValueFast(langValue))))
                    return true;
            }
            return false;
        }
    }//快速多语言动态值
}
