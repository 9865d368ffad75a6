/*
 * Writes a data entity as JSON holding only its differences from a base entity, and reads such
 * JSON back. WriteEntity walks the entity type's properties and passes each one to WriteSimple,
 * WriteComplex or WriteCollection. These return null when nothing differs, so that property is
 * left out; nested entities and collection rows recurse into WriteEntity. When no usable base is
 * given, a default instance made by the binder serves as the base, and that instance is cached per
 * type. Reading is done by DcJsonSerializerReaderImplement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Serialization;

namespace Kingdee.BOS.JSON.DynamicObjectSerialization
{
    /// <summary>
    /// 数据实体与JSON互转（与DcJsonSerializerReaderImplement读取的格式相同）：每个实体是一个对象，
    /// "_Type_"中放类型名Name、绑定器给出的特性及操作action/oid；只写与基准实体（没有时为新建实体）不同的值
    /// </summary>
    public sealed class DcJsonSerializer
    {
        private const string TypeKey = "_Type_";

        private readonly DcxmlBinder _binder;

        /// <summary>
        /// One context object is reused for every converter call and is pointed at the current
        /// property and entity just before each use.
        /// </summary>
        private readonly DcxmlTypeDescriptorContext _context = new DcxmlTypeDescriptorContext(null);

        /// <summary>
        /// A null default is cached too, because TryGetValue then succeeds. As a result, abstract
        /// types, interface types and types that fail to construct are each tried only once.
        /// </summary>
        private readonly Dictionary<IDataEntityType, object> _defaults = new Dictionary<IDataEntityType, object>();

        public DcJsonSerializer(DcxmlBinder binder)
        {
            if (binder == null)
            {
                throw new ArgumentNullException("binder");
            }
            this._binder = binder;
            this.SerializeComplexProperty = true;
        }

        /// <summary>
        /// 是否写复杂属性（引用的实体）
        /// </summary>
        public bool SerializeComplexProperty { get; set; }

        /// <summary>
        /// 把实体写成JSON文本，只写与baseEntity不同的部分
        /// </summary>
        public string SerializeToString(object entity, object baseEntity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // A null baseEntity makes WriteEntity compare against a default instance of the
            // entity's type.
            return this.WriteEntity(entity, this._binder.GetDataEntityType(entity), baseEntity).ToJSONString();
        }

        /// <summary>
        /// 从JSON文本读出实体：entity不为空时写入该实体，否则新建
        /// </summary>
        public object DeserializeFromString(string json, object entity)
        {
            JSONObject token = JSONObject.Parse(json);
            DcJsonSerializerReaderImplement reader = new DcJsonSerializerReaderImplement(this._binder, false);
            object result = reader.ReadElement(token, this._binder.GetDataEntityType(entity), entity);
            // EndInitialize is called only after ReadElement has finished reading the whole tree.
            reader.EndInitialize();
            return result;
        }

        private object DefaultEntity(IDataEntityType dt)
        {
            object value;
            if (!this._defaults.TryGetValue(dt, out value))
            {
                try
                {
                    // Abstract and interface types cannot be instantiated, so they get no default.
                    // Any exception thrown by CreateInstance is also turned into a null default.
                    value = dt.Flag == DataEntityTypeFlag.Abstract || dt.Flag == DataEntityTypeFlag.Interface ? null : this._binder.CreateInstance(dt);
                }
                catch (Exception)
                {
                    value = null;
                }
                this._defaults[dt] = value;
            }
            return value;
        }

        private JSONObject TypeInfo(object entity, IDataEntityType dt)
        {
            JSONObject typeInfo = new JSONObject();
            typeInfo["Name"] = this._binder.BindToName(dt);
            // If the binder returns no attribute dictionary, the type info holds only the Name
            // entry.
            foreach (KeyValuePair<string, string> att in this._binder.GetDataEntityAttributes(entity) ?? new Dictionary<string, string>())
            {
                typeInfo[att.Key] = att.Value;
            }
            return typeInfo;
        }

        private JSONObject WriteEntity(object entity, IDataEntityType dt, object baseEntity)
        {
            IDataEntityType baseType = baseEntity == null ? null : this._binder.GetDataEntityType(baseEntity);
            // A base whose type name differs cannot be compared, so the default instance replaces
            // it. If there is no default either, baseType stays null and every non-null simple
            // value is written.
            if (baseEntity == null || !string.Equals(this._binder.BindToName(baseType), this._binder.BindToName(dt)))
            {
                baseEntity = this.DefaultEntity(dt);
                baseType = baseEntity == null ? null : dt;
            }
            JSONObject obj = new JSONObject();
            // _Type_ is always present, so an entity with no differences has exactly one key.
            // WriteComplex and WriteCollection test for that count.
            obj[TypeKey] = this.TypeInfo(entity, dt);
            foreach (IDataEntityProperty p in dt.Properties)
            {
                // When the binder's OnlyDbProperty is set, properties marked IsDbIgnore are
                // neither compared nor written.
                if (this._binder.OnlyDbProperty && p.IsDbIgnore)
                {
                    continue;
                }
                IDataEntityProperty baseProperty = null;
                if (baseType != null)
                {
                    // Base properties are matched by name. A property that the base type lacks has
                    // no base value, and is handled as if no base existed.
                    baseType.Properties.TryGetValue(p.Name, out baseProperty);
                }
                object baseValue = baseProperty == null ? null : baseProperty.GetValue(baseEntity);
                object token = null;
                if (p is ISimpleProperty)
                {
                    token = this.WriteSimple((ISimpleProperty)p, entity, baseProperty != null, baseValue);
                }
                else if (p is IComplexProperty)
                {
                    token = this.SerializeComplexProperty ? this.WriteComplex((IComplexProperty)p, entity, baseValue) : null;
                }
                else if (p is ICollectionProperty)
                {
                    token = this.WriteCollection((ICollectionProperty)p, entity, baseValue);
                }
                if (token != null)
                {
                    obj[p.Name] = token;
                }
            }
            return obj;
        }

        private static bool DefaultEquals(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            if (a is ILocaleValue && b is ILocaleValue)
            {
                ILocaleValue la = (ILocaleValue)a, lb = (ILocaleValue)b;
                // Locale values are equal when they hold the same number of entries and each key
                // of a maps to an equal value (compared with ==) in b.
                return la.Count == lb.Count && la.All(kv => lb[kv.Key] == kv.Value);
            }
            if (a is byte[] && b is byte[])
            {
                // Byte arrays are compared by content rather than by reference.
                return ((byte[])a).SequenceEqual((byte[])b);
            }
            return a.Equals(b);
        }

        private string DefaultToString(ISimpleProperty property, object dataEntity, object value)
        {
            if (value is ILocaleValue)
            {
                // Only the text for the binder culture's LCID is written; other languages are
                // dropped from the output.
                return ((ILocaleValue)value)[this._binder.Culture.LCID];
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            if (value is DateTime)
            {
                // The F specifiers drop trailing zeros of the fraction. A time with no fraction is
                // written without the fractional part and without its dot.
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", System.Globalization.CultureInfo.InvariantCulture);
            }
            // The context must point at this property and entity before the converter is asked,
            // because converters may look at the instance they convert for.
            this._context.SetInstance(property, dataEntity);
            System.ComponentModel.TypeConverter converter = property.Converter;
            if (converter != null && converter.CanConvertTo(this._context, typeof(string)))
            {
                return converter.ConvertToString(this._context, this._binder.Culture, value);
            }
            // Without a converter that can produce text, the value's own ToString is used. For
            // culture-sensitive types this follows the current thread culture.
            return value.ToString();
        }

        /// <summary>
        /// 简单属性的值：布尔与整数按JSON值写，其余写成文本；与基准相同时为null；值为空时为{"action":"setnull"}
        /// </summary>
        private object WriteSimple(ISimpleProperty p, object entity, bool hasBase, object baseValue)
        {
            object value = p.GetValue(entity);
            // The binder may supply a comparison for this property type; if it returns null,
            // DefaultEquals is used.
            Func<object, object, bool> equals = this._binder.BindEqualsFunc(p.PropertyType, DefaultEquals) ?? DefaultEquals;
            // Without a base property, a value is skipped only when it is null. For example, a
            // base of 5 and a value of 5 with hasBase set is skipped, while a value of 5 with no
            // base is written as 5.
            if ((hasBase || value == null) && equals(value, baseValue))
            {
                return null;
            }
            if (value == null)
            {
                // A null that differs from the base gets an explicit setnull marker. This keeps it
                // distinct from an omitted property, which means unchanged.
                return new JSONObject { { "action", "setnull" } };
            }
            if (value is bool || value is int || value is long)
            {
                // bool, int and long stay JSON values. Other numbers, such as decimal, go through
                // the text conversion below.
                return value;
            }
            bool isCData;
            Func<ISimpleProperty, object, object, string> toString = this._binder.BindToStringFunc(p.PropertyType, this.DefaultToString, out isCData) ?? this.DefaultToString;
            string text = toString(p, entity, value);
            // A converter that returns null text is also written as setnull.
            return text == null ? (object)new JSONObject { { "action", "setnull" } } : text;
        }

        private object WriteComplex(IComplexProperty p, object entity, object baseValue)
        {
            object value = p.GetValue(entity);
            if (value == null)
            {
                // A null reference is omitted when the base is also null. Otherwise it is written
                // as a nested object whose _Type_ holds only action setnull.
                return baseValue == null ? null : new JSONObject { { TypeKey, new JSONObject { { "action", "setnull" } } } };
            }
            IDataEntityType dt = this._binder.GetDataEntityType(value);
            JSONObject inner = this.WriteEntity(value, dt, baseValue);
            // A count of 1 means only _Type_ was written, so no property differs; with the same
            // type name as the base, the reference is omitted. If the type changed, or there was
            // no base reference, the object is kept so that its type is recorded.
            if (baseValue != null && inner.Count == 1 && string.Equals(this._binder.BindToName(dt), this._binder.BindToName(this._binder.GetDataEntityType(baseValue))))
            {
                return null;
            }
            return inner;
        }

        private string OidOf(object item)
        {
            IDataEntityType dt = this._binder.GetDataEntityType(item);
            ISimpleProperty pk = dt == null ? null : dt.PrimaryKey;
            object value = pk == null ? null : pk.GetValue(item);
            string text = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            // An empty key or "0" counts as no key. For example, an integer key of 0 converts to
            // "0" and gives null.
            return string.IsNullOrEmpty(text) || text == "0" ? null : text;
        }

        /// <summary>
        /// 集合：能按主键对上基准集合时写增(add)、改(edit)、删(remove)，否则把各行都按新增写出
        /// </summary>
        private object WriteCollection(ICollectionProperty p, object entity, object baseValue)
        {
            IEnumerable items = p.GetValue(entity) as IEnumerable;
            List<object> current = items == null ? new List<object>() : items.Cast<object>().Where(i => i != null).ToList();
            // Null rows are dropped from both lists, and a value that is not enumerable counts as
            // an empty list.
            List<object> previous = baseValue is IEnumerable ? ((IEnumerable)baseValue).Cast<object>().Where(i => i != null).ToList() : new List<object>();
            Dictionary<string, object> byOid = new Dictionary<string, object>();
            // Rows are matched by key only when the base has rows and every current and base row
            // has a key. Otherwise byOid stays empty, every current row is written as new against
            // a default base, and no removals are written.
            if (previous.Count > 0 && current.All(i => this.OidOf(i) != null) && previous.All(i => this.OidOf(i) != null))
            {
                foreach (object b in previous)
                {
                    // If base keys are duplicated, the last row with that key wins.
                    byOid[this.OidOf(b)] = b;
                }
            }
            JSONArray array = new JSONArray();
            HashSet<string> kept = new HashSet<string>();
            foreach (object item in current)
            {
                string oid = byOid.Count > 0 ? this.OidOf(item) : null;
                object baseItem;
                // kept.Add fails for a second current row with an already used key, so that row is
                // written as a new row.
                if (oid != null && byOid.TryGetValue(oid, out baseItem) && kept.Add(oid))
                {
                    JSONObject edited = this.WriteEntity(item, this._binder.GetDataEntityType(item), baseItem);
                    // An unchanged row has only _Type_ and is left out entirely.
                    if (edited.Count > 1)
                    {
                        JSONObject typeInfo = (JSONObject)edited[TypeKey];
                        // The edit action and the key go into the row's _Type_ object, next to
                        // Name and the binder's attributes.
                        typeInfo["action"] = "edit";
                        typeInfo["oid"] = oid;
                        array.Add(edited);
                    }
                }
                else
                {
                    array.Add(this.WriteEntity(item, this._binder.GetDataEntityType(item), null));
                }
            }
            // Base rows whose key no current row claimed are written as remove entries that carry
            // only _Type_.
            foreach (KeyValuePair<string, object> b in byOid)
            {
                if (!kept.Contains(b.Key))
                {
                    JSONObject typeInfo = this.TypeInfo(b.Value, this._binder.GetDataEntityType(b.Value));
                    typeInfo["action"] = "remove";
                    typeInfo["oid"] = b.Key;
                    array.Add(new JSONObject { { TypeKey, typeInfo } });
                }
            }
            // An empty array is omitted, so a collection with no differences adds nothing to the
            // parent object.
            return array.Count > 0 ? array : null;
        }
    }
}
