/*
 * Turns data entities into XML and applies such XML back onto entities, with the binder supplying
 * names, types, instances, converters and error handling throughout. Writing starts at Serialize
 * and recurses through WriteEntity, which compares each property with a base entity or a cached
 * default instance and hands it to WriteSimple, WriteComplex or WriteCollection, so only
 * differences are emitted. Reading loads the whole document into an XElement; ReadEntity then
 * binds each element to a type, creates or reuses an entity and hands child elements to
 * ReadSimple, ReadComplex or ReadCollection. Entities supporting ISupportInitialize stay in
 * BeginInit until the whole read ends, tracked in a field that every Deserialize call replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Exceptions.SerializationException;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Serialization
{
    /// <summary>
    /// Writes data entities as XML and reads them back. An entity is an element named after its type
    /// (the binder's name) holding one element per property: a simple value as text, a complex value
    /// as the element of the held entity, a collection as the elements of its items. Only what differs
    /// from a base entity is written (a new entity of the type when no base is given): collection items
    /// carry action="add|edit|remove" and the key of the item (oid), values that became empty carry
    /// action="setnull". Reading applies such an XML to a given entity, or to a new one.
    /// </summary>
    public class DcxmlSerializer
    {
        private const string ActionAttribute = "action";
        private const string OidAttribute = "oid";
        private readonly DcxmlBinder _binder;
        /// <summary>
        /// Default entity per type, built on first use; a null result (abstract, interface or
        /// failed creation) is cached too, so creation is tried once per type.
        /// </summary>
        private readonly Dictionary<IDataEntityType, object> _defaults = new Dictionary<IDataEntityType, object>();
        /// <summary>
        /// Read routine per property type, resolved through the binder once and reused for every
        /// later property of that type.
        /// </summary>
        private readonly Dictionary<Type, Action<ISimpleProperty, XmlReader, object>> _readActions = new Dictionary<Type, Action<ISimpleProperty, XmlReader, object>>();
        /// <summary>
        /// One context object reused for every converter call; SetInstance points it at the current
        /// property and entity just before each use.
        /// </summary>
        private readonly DcxmlTypeDescriptorContext _context = new DcxmlTypeDescriptorContext(null);
        /// <summary>
        /// Entities in BeginInit during the current read; replaced at the start of each Deserialize
        /// and emptied in its finally block.
        /// </summary>
        private Stack<ISupportInitialize> _initializing;

        public DcxmlSerializer(DcxmlBinder binder)
        {
            if (binder == null)
            {
                throw new ArgumentNullException("binder");
            }
            this._binder = binder;
            // Properties without a column are written by default; Skip still drops them when the
            // binder asks for database properties only.
            this.NeedDBIgnore = true;
        }

        public DcxmlSerializer(IEnumerable<IDataEntityType> dts)
            : this(new ListDcxmlBinder(dts))
        {
        }

        public DcxmlBinder Binder
        {
            get { return this._binder; }
        }

        /// <summary>On reading, the keys of collection items are left empty (the items count as new).</summary>
        public bool ColloctionIgnorePKValue { get; set; }

        /// <summary>On reading, texts are taken as texts of 2052 (the default language) as well.</summary>
        public bool ResetLoacaleValueBy2052 { get; set; }

        /// <summary>On writing, only the language texts (LocaleValue) among the simple values are written.</summary>
        public bool OnlyLocaleVale { get; set; }

        /// <summary>Properties without column (DbIgnore) are written too (the default).</summary>
        public bool NeedDBIgnore { get; set; }

        #region writing

        public string SerializeToString(object entity, object baseEntity = null)
        {
            StringBuilder sb = new StringBuilder();
            // No XML declaration and no indentation, so the string holds just the root element.
            XmlWriterSettings settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false };
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                this.Serialize(writer, entity, baseEntity);
            }
            return sb.ToString();
        }

        public void Serialize(XmlWriter writer, object entity, object baseEntity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            IDataEntityType dt = this._binder.GetDataEntityType(entity);
            // The root is compared with a base like any entity, but its element is written even
            // when nothing differs.
            XElement element = this.WriteEntity(entity, dt, baseEntity, true) ?? new XElement(this.ElementName(dt));
            element.WriteTo(writer);
        }

        private XName ElementName(IDataEntityType dt)
        {
            // Bound names are encoded so that names holding characters not allowed in XML names
            // survive; ReadEntity decodes them back.
            return XmlConvert.EncodeLocalName(this._binder.BindToName(dt));
        }

        /// <summary>The default a property is compared with when no base is given: a new entity of the type.</summary>
        private object DefaultEntity(IDataEntityType dt)
        {
            object value;
            if (!this._defaults.TryGetValue(dt, out value))
            {
                try
                {
                    // Abstract and interface types cannot be instantiated and get no default; then
                    // every property is compared with nothing.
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

        private bool Skip(IDataEntityProperty p)
        {
            // A DbIgnore property is left out when the binder wants database properties only, or
            // when NeedDBIgnore is false.
            return (this._binder.OnlyDbProperty || !this.NeedDBIgnore) && p.IsDbIgnore;
        }

        /// <summary>The element of an entity; null when it holds nothing new and root is false.</summary>
        private XElement WriteEntity(object entity, IDataEntityType dt, object baseEntity, bool root)
        {
            IDataEntityType baseType = baseEntity == null ? null : this._binder.GetDataEntityType(baseEntity);
            // A base of another bound type cannot be compared property by property, so it is
            // replaced by the default instance of the written type, e.g. a base bound as X next to
            // an entity bound as Y.
            if (baseEntity == null || !this._binder.BindToName(baseType).Equals(this._binder.BindToName(dt)))
            {
                baseEntity = this.DefaultEntity(dt);
                // baseType stays null when no default can be made, so no base property is looked
                // up below.
                baseType = baseEntity == null ? null : dt;
            }
            XElement element = new XElement(this.ElementName(dt));
            // Extra attributes come from the binder; a null answer means none.
            foreach (KeyValuePair<string, string> att in this._binder.GetDataEntityAttributes(entity) ?? new Dictionary<string, string>())
            {
                element.SetAttributeValue(att.Key, att.Value);
            }
            foreach (IDataEntityProperty p in dt.Properties)
            {
                if (this.Skip(p))
                {
                    continue;
                }
                IDataEntityProperty baseProperty = null;
                if (baseType != null)
                {
                    baseType.Properties.TryGetValue(p.Name, out baseProperty);
                }
                XElement child = null;
                if (p is ISimpleProperty)
                {
                    child = this.WriteSimple((ISimpleProperty)p, entity, baseProperty, baseEntity);
                }
                else if (p is IComplexProperty)
                {
                    child = this.WriteComplex((IComplexProperty)p, entity, baseProperty, baseEntity);
                }
                else if (p is ICollectionProperty)
                {
                    child = this.WriteCollection((ICollectionProperty)p, entity, baseProperty, baseEntity);
                }
                if (child != null)
                {
                    element.Add(child);
                }
            }
            return element;
        }

        private static bool DefaultEquals(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            // Locale texts are equal when they hold the same languages with the same texts; byte
            // arrays compare element by element, not by reference.
            if (a is ILocaleValue && b is ILocaleValue)
            {
                ILocaleValue la = (ILocaleValue)a, lb = (ILocaleValue)b;
                return la.Count == lb.Count && la.All(kv => lb[kv.Key] == kv.Value);
            }
            if (a is byte[] && b is byte[])
            {
                return ((byte[])a).SequenceEqual((byte[])b);
            }
            return a.Equals(b);
        }

        private string DefaultToString(ISimpleProperty property, object dataEntity, object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is ILocaleValue)
            {
                // Only the text of the binder's culture is written; other languages of the value
                // are not part of this element.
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
            if (value is Type)
            {
                Type t = (Type)value;
                // A type is written as full name and assembly name, which FromString hands to
                // TypesContainer when reading.
                return string.Format("{0},{1}", t.FullName, t.Assembly.GetName().Name);
            }
            if (value is DateTime)
            {
                // Invariant culture and a fixed pattern keep the text independent of machine
                // settings; FFFFFFF drops trailing zero fractions.
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            }
            if (value is bool)
            {
                return (bool)value ? "true" : "false";
            }
            if (value is Enum)
            {
                return value.ToString();
            }
            // Numbers and other formattable values use the invariant culture, e.g. 1234.5 is
            // written as 1234.5, never with a comma.
            if (value is IFormattable)
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            // Last resort before ToString: the property's TypeConverter, told which property and
            // entity it serves.
            this._context.SetInstance(property, dataEntity);
            TypeConverter converter = property.Converter;
            if (converter != null && converter.CanConvertTo(this._context, typeof(string)))
            {
                return converter.ConvertToString(this._context, this._binder.Culture, value);
            }
            return value.ToString();
        }

        private XElement WriteSimple(ISimpleProperty p, object entity, IDataEntityProperty baseProperty, object baseEntity)
        {
            // OnlyLocaleVale limits writing to language texts; other simple properties produce no
            // element.
            if (this.OnlyLocaleVale && !typeof(ILocaleValue).IsAssignableFrom(p.PropertyType))
            {
                return null;
            }
            object value = p.GetValue(entity);
            object baseValue = baseProperty == null ? null : baseProperty.GetValue(baseEntity);
            // The binder may supply its own comparison for the type and receives DefaultEquals to
            // fall back on.
            Func<object, object, bool> equals = this._binder.BindEqualsFunc(p.PropertyType, DefaultEquals) ?? DefaultEquals;
            // Without a base property a non-null value is always written and null is skipped; with
            // one, equal values are skipped, e.g. 5 over a base of 5 gives nothing, while null
            // over a base of 5 gives action=setnull.
            if ((baseProperty != null || value == null) && equals(value, baseValue))
            {
                return null;
            }
            XName name = XmlConvert.EncodeLocalName(p.Name);
            if (value == null)
            {
                return new XElement(name, new XAttribute(ActionAttribute, "setnull"));
            }
            bool isCData;
            // The binder may supply its own text conversion for the type and decide whether the
            // text goes into a CDATA section.
            Func<ISimpleProperty, object, object, string> toString = this._binder.BindToStringFunc(p.PropertyType, this.DefaultToString, out isCData) ?? this.DefaultToString;
            string text = toString(p, entity, value);
            // A conversion that yields null is written like a null value.
            if (text == null)
            {
                return new XElement(name, new XAttribute(ActionAttribute, "setnull"));
            }
            return isCData ? new XElement(name, new XCData(text)) : new XElement(name, text);
        }

        private XElement WriteComplex(IComplexProperty p, object entity, IDataEntityProperty baseProperty, object baseEntity)
        {
            object value = p.GetValue(entity);
            object baseValue = baseProperty == null ? null : baseProperty.GetValue(baseEntity);
            XName name = XmlConvert.EncodeLocalName(p.Name);
            if (value == null)
            {
                // Null is written only when the base held something; null over null gives nothing.
                return baseValue == null ? null : new XElement(name, new XAttribute(ActionAttribute, "setnull"));
            }
            IDataEntityType dt = this._binder.GetDataEntityType(value);
            XElement inner = this.WriteEntity(value, dt, baseValue, false);
            // An unchanged held entity of the same bound type is left out; a held entity of
            // another bound type is written even when empty, so its element still names the type
            // to create.
            if (baseValue != null && !inner.HasElements && !inner.HasAttributes && object.Equals(this._binder.BindToName(dt), this._binder.BindToName(this._binder.GetDataEntityType(baseValue))))
            {
                return null;
            }
            return new XElement(name, inner);
        }

        private string OidOf(object item)
        {
            IDataEntityType dt = this._binder.GetDataEntityType(item);
            ISimpleProperty pk = dt == null ? null : dt.PrimaryKey;
            if (pk == null)
            {
                return null;
            }
            object value = pk.GetValue(item);
            if (value == null)
            {
                return null;
            }
            string text = value is IFormattable ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture) : value.ToString();
            // Zero and empty keys count as no key, e.g. a new row whose key is still 0 has no oid.
            if (string.IsNullOrEmpty(text) || text == "0")
            {
                return null;
            }
            return text;
        }

        private XElement WriteCollection(ICollectionProperty p, object entity, IDataEntityProperty baseProperty, object baseEntity)
        {
            IEnumerable items = p.GetValue(entity) as IEnumerable;
            IEnumerable baseItems = baseProperty == null ? null : baseProperty.GetValue(baseEntity) as IEnumerable;
            List<object> current = items == null ? new List<object>() : items.Cast<object>().Where(i => i != null).ToList();
            List<object> previous = baseItems == null ? new List<object>() : baseItems.Cast<object>().Where(i => i != null).ToList();
            XElement element = new XElement(XmlConvert.EncodeLocalName(p.Name));
            // Matching by oid is used only when every current and every base item has a key; a
            // single row without a key sends the whole collection down the unkeyed path.
            bool keyed = current.All(i => this.OidOf(i) != null) && previous.All(i => this.OidOf(i) != null);
            if (keyed)
            {
                Dictionary<string, object> byOid = new Dictionary<string, object>();
                foreach (object b in previous)
                {
                    // With duplicate base keys the last item wins.
                    byOid[this.OidOf(b)] = b;
                }
                HashSet<string> kept = new HashSet<string>();
                foreach (object item in current)
                {
                    string oid = this.OidOf(item);
                    object baseItem;
                    // The first current item with a known oid is an edit; an unknown oid, or a
                    // repeated one, is written as a new item without oid.
                    if (byOid.TryGetValue(oid, out baseItem) && kept.Add(oid))
                    {
                        XElement edited = this.WriteEntity(item, this._binder.GetDataEntityType(item), baseItem, false);
                        // An edit is written only when a property changed; attributes from the
                        // binder alone do not count.
                        if (edited.HasElements)
                        {
                            edited.SetAttributeValue(ActionAttribute, "edit");
                            edited.SetAttributeValue(OidAttribute, oid);
                            element.Add(edited);
                        }
                    }
                    else
                    {
                        element.Add(this.WriteEntity(item, this._binder.GetDataEntityType(item), null, false));
                    }
                }
                // Base items whose oid no current item claimed become remove elements holding only
                // the type name and the key.
                foreach (KeyValuePair<string, object> b in byOid)
                {
                    if (!kept.Contains(b.Key))
                    {
                        XElement removed = new XElement(this.ElementName(this._binder.GetDataEntityType(b.Value)));
                        removed.SetAttributeValue(ActionAttribute, "remove");
                        removed.SetAttributeValue(OidAttribute, b.Key);
                        element.Add(removed);
                    }
                }
            }
            else
            {
                // Items without keys cannot be matched: when the lists differ, the list is written whole.
                List<XElement> written = current.Select(i => this.WriteEntity(i, this._binder.GetDataEntityType(i), null, false)).ToList();
                List<XElement> before = previous.Select(i => this.WriteEntity(i, this._binder.GetDataEntityType(i), null, false)).ToList();
                // Both lists are rendered against defaults and compared element by element in
                // order, so the same items in another order still count as a change.
                if (written.Count == before.Count && written.Zip(before, (a, b) => XNode.DeepEquals(a, b)).All(x => x))
                {
                    return null;
                }
                if (previous.Count > 0)
                {
                    // clear tells the reader to empty the list before adding; with an empty base
                    // it is left out, as there is nothing to clear.
                    element.SetAttributeValue(ActionAttribute, "clear");
                }
                element.Add(written);
                return element;
            }
            // A keyed collection with no adds, edits or removes writes nothing.
            return element.HasElements ? element : null;
        }

        #endregion

        #region reading

        public object DeserializeFromString(string xml, object entity = null)
        {
            // Empty or blank XML changes nothing and returns the given entity as it is, possibly
            // null.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return entity;
            }
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true }))
            {
                return this.Deserialize(reader, entity);
            }
        }

        /// <summary>Reads the XML file (or URI).</summary>
        public object Deserialize(string uri, object entity)
        {
            using (XmlReader reader = XmlReader.Create(uri, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true }))
            {
                return this.Deserialize(reader, entity);
            }
        }

        public object Deserialize(XmlReader reader, object entity)
        {
            // The whole document is loaded first, so ReadEntity works on XElements rather than on
            // the reader.
            XElement root = XElement.Load(reader, LoadOptions.None);
            this._initializing = new Stack<ISupportInitialize>();
            try
            {
                // Without an entity the root element's name alone decides the type; with one, that
                // entity is filled, or replaced if the XML names another type.
                IDataEntityType dt = entity == null ? null : this._binder.GetDataEntityType(entity);
                return this.ReadEntity(root, dt, entity);
            }
            finally
            {
                // EndInit runs for every entity put in BeginInit, in reverse order of BeginInit,
                // even when reading fails.
                while (this._initializing.Count > 0)
                {
                    this._initializing.Pop().EndInit();
                }
            }
        }

        private void Fault(string code, string message, bool canIgnore, Exception inner = null)
        {
            // The binder decides whether to throw; when it returns, the callers skip the faulty
            // part and carry on.
            this._binder.ThrowException(new SerializationException(code, message, new SerializationExceptionData { CanIgnore = canIgnore, OnReading = true }, inner));
        }

        private static Dictionary<string, string> AttributesOf(XElement element)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (XAttribute att in element.Attributes())
            {
                // Only local names are kept, so attributes differing only by namespace overwrite
                // each other.
                result[att.Name.LocalName] = att.Value;
            }
            return result;
        }

        private IDataEntityType BindToType(string name, Dictionary<string, string> attributes, IDataEntityType canUseType)
        {
            // canUseType is a fallback for names the binder cannot bind, matched by bound name
            // under the binder's case rule.
            IDataEntityType dt = this._binder.BindToType(name, attributes);
            if (dt == null && canUseType != null)
            {
                string canUseName = this._binder.BindToName(canUseType);
                if (string.Equals(canUseName, name, this._binder.IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal))
                {
                    dt = canUseType;
                }
            }
            if (dt == null)
            {
                // When this fault returns, the caller gets null and skips the element.
                this.Fault("DCArchitecture_14", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("未能找到{0}对应的数据类型，请检查是否Xml中拼写错误。", "002016030014032", Kingdee.BOS.Resource.SubSystemType.SERVICE), name), false);
            }
            return dt;
        }

        private object ReadEntity(XElement element, IDataEntityType canUseType, object entity)
        {
            string name = XmlConvert.DecodeName(element.Name.LocalName);
            Dictionary<string, string> attributes = AttributesOf(element);
            IDataEntityType dt;
            if (entity == null)
            {
                dt = this.BindToType(name, attributes, canUseType);
                if (dt == null)
                {
                    return null;
                }
                // NoClass types are not instantiated; such an element yields null.
                if (dt.Flag == DataEntityTypeFlag.NoClass)
                {
                    return null;
                }
                entity = this._binder.CreateInstance(dt);
            }
            else
            {
                IDataEntityType current = this._binder.GetDataEntityType(entity);
                // The given entity's own type is the fallback when the binder cannot bind the
                // element name.
                dt = this.BindToType(name, attributes, current ?? canUseType);
                if (dt == null)
                {
                    return entity;
                }
                // When the XML names another type, a new instance replaces the given entity
                // without its old values, and the caller must store the returned object.
                if (current != null && !object.Equals(dt, current) && dt.Flag != DataEntityTypeFlag.NoClass)
                {
                    entity = this._binder.CreateInstance(dt);
                }
            }
            ISupportInitialize init = entity as ISupportInitialize;
            if (init != null)
            {
                // BeginInit opens before any property is set; the matching EndInit waits for the
                // end of Deserialize.
                init.BeginInit();
                this._initializing.Push(init);
            }
            foreach (XElement child in element.Elements())
            {
                string propertyName = XmlConvert.DecodeName(child.Name.LocalName);
                IDataEntityProperty p;
                // Unknown properties, and DbIgnore ones when the binder reads database properties
                // only, are reported as ignorable and skipped.
                if (!dt.Properties.TryGetValue(propertyName, out p) || (this._binder.OnlyDbProperty && p.IsDbIgnore))
                {
                    this.Fault("DCArchitecture_5", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("XML中出现的节点{0}不正确，在类型{1}上未发现此名称的属性。", "002016030013996", Kingdee.BOS.Resource.SubSystemType.SERVICE), propertyName, dt.Name), true);
                    continue;
                }
                string action = (string)child.Attribute(ActionAttribute);
                try
                {
                    if (p is ISimpleProperty)
                    {
                        this.ReadSimple((ISimpleProperty)p, child, action, entity);
                    }
                    else if (p is IComplexProperty)
                    {
                        this.ReadComplex((IComplexProperty)p, child, action, entity);
                    }
                    else if (p is ICollectionProperty)
                    {
                        this.ReadCollection((ICollectionProperty)p, child, action, entity);
                    }
                }
                catch (SerializationException)
                {
                    // SerializationExceptions from deeper levels pass through unchanged; other
                    // failures are wrapped with the property, its type and the raw text.
                    throw;
                }
                catch (Exception ex)
                {
                    this.Fault("DCArchitecture_8", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("在赋值{0}:{1}的值'{2}'时失败，{3}", "002016030013999", Kingdee.BOS.Resource.SubSystemType.SERVICE), p.Name, p.PropertyType.Name, child.Value, ex.Message), true, ex);
                }
            }
            return entity;
        }

        private void DefaultReadAction(ISimpleProperty property, XmlReader reader, object entity)
        {
            string text = reader.ReadString();
            Type type = property.PropertyType;
            if (typeof(ILocaleValue).IsAssignableFrom(type))
            {
                ILocaleValue localeValue = (ILocaleValue)property.GetValue(entity);
                if (localeValue == null)
                {
                    // An interface or abstract property type gets a LocaleValue; a concrete one is
                    // created from its own type.
                    localeValue = type.IsInterface || type.IsAbstract ? new LocaleValue() : (ILocaleValue)Activator.CreateInstance(type);
                    localeValue[this._binder.Culture.LCID] = text;
                    property.SetValue(entity, localeValue);
                }
                else
                {
                    // An existing value is updated in place, so texts of other languages already
                    // present are kept.
                    localeValue[this._binder.Culture.LCID] = text;
                }
                // With ResetLoacaleValueBy2052 the text is stored under 2052 as well, unless the
                // culture already is 2052.
                if (this.ResetLoacaleValueBy2052 && this._binder.Culture.LCID != 2052)
                {
                    localeValue[2052] = text;
                }
                return;
            }
            property.SetValue(entity, this.FromString(property, entity, text));
        }

        private object FromString(ISimpleProperty property, object entity, string text)
        {
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Strings and object-typed properties get the raw text, so an empty element gives an
            // empty string, not null.
            if (type == typeof(string) || type == typeof(object))
            {
                return text;
            }
            // Empty text for a nullable type gives null; for a non-nullable value type it goes on
            // to parsing.
            if (string.IsNullOrEmpty(text) && Nullable.GetUnderlyingType(property.PropertyType) != null)
            {
                return null;
            }
            if (type == typeof(byte[]))
            {
                return Convert.FromBase64String(text);
            }
            if (type == typeof(Type))
            {
                return Kingdee.BOS.TypesContainer.GetOrRegister(text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
            }
            if (type == typeof(bool))
            {
                string t = text.Trim();
                // Only 1 and true (any case, spaces trimmed) read as true; any other text, such as
                // yes, reads as false.
                return t == "1" || t.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
            if (type.IsEnum)
            {
                // Enum names are matched ignoring case.
                return Enum.Parse(type, text, true);
            }
            // Primitive types and decimal parse with the invariant culture, matching how
            // DefaultToString wrote them.
            if (typeof(IConvertible).IsAssignableFrom(type) && type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            this._context.SetInstance(property, entity);
            // All other types rely on the property's TypeConverter.
            return property.Converter.ConvertFromString(this._context, this._binder.Culture, text);
        }

        private void ReadSimple(ISimpleProperty p, XElement element, string action, object entity)
        {
            // A missing action means the element's text is the new value.
            switch (action ?? "setvalue")
            {
                case "setnull":
                    p.SetValue(entity, null);
                    return;
                case "reset":
                    p.ResetValue(entity);
                    return;
                case "setvalue":
                    break;
                default:
                    this.Fault("DCArchitecture_8", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("不能识别的属性操作符{0}", "002016030014005", Kingdee.BOS.Resource.SubSystemType.SERVICE), action), true);
                    return;
            }
            Action<ISimpleProperty, XmlReader, object> read;
            // Lookup is by property type, so two properties of one type share one routine.
            if (!this._readActions.TryGetValue(p.PropertyType, out read))
            {
                read = this._binder.GetReadAction(p.PropertyType, this.DefaultReadAction) ?? this.DefaultReadAction;
                this._readActions[p.PropertyType] = read;
            }
            using (XmlReader reader = element.CreateReader())
            {
                // MoveToContent puts the reader on the property's element, where the read routine
                // reads its text.
                reader.MoveToContent();
                read(p, reader, entity);
            }
        }

        private void ReadComplex(IComplexProperty p, XElement element, string action, object entity)
        {
            if (action == "setnull")
            {
                p.SetValue(entity, null);
                return;
            }
            // Only the first child element is read; its name gives the type of the held entity.
            XElement inner = element.Elements().FirstOrDefault();
            if (inner == null)
            {
                return;
            }
            object value = p.GetValue(entity);
            // The current value is filled in place when its type matches; a different returned
            // object is stored unless the property is read-only.
            object read = this.ReadEntity(inner, p.ComplexPropertyType, value);
            if (!p.IsReadOnly && !object.ReferenceEquals(value, read))
            {
                p.SetValue(entity, read);
            }
        }

        private IList ListOf(ICollectionProperty p, object entity)
        {
            object value = p.GetValue(entity);
            if (value == null && !p.IsReadOnly)
            {
                // A missing list is created from the declared property type when the property is
                // writable.
                value = Activator.CreateInstance(p.PropertyType);
                p.SetValue(entity, value);
            }
            IList list = value as IList;
            // A value that is not an IList, including a read-only property left null, gives a
            // fault and null, and the collection element is then skipped.
            if (list == null)
            {
                this.Fault("DCArchitecture_13", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("集合属性{0}必须支持IList接口", "002016030014029", Kingdee.BOS.Resource.SubSystemType.SERVICE), p.Name), true);
            }
            return list;
        }

        private int FindByOid(IList list, string oid)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Linear search comparing oid texts formatted the same way as when writing; the
                // first match wins.
                if (list[i] != null && this.OidOf(list[i]) == oid)
                {
                    return i;
                }
            }
            return -1;
        }

        private void ReadCollection(ICollectionProperty p, XElement element, string action, object entity)
        {
            IList list = this.ListOf(p, entity);
            if (list == null)
            {
                return;
            }
            // clear and setnull both empty the list before the item elements are applied, so the
            // XML then holds the whole list.
            if (action == "clear" || action == "setnull")
            {
                list.Clear();
            }
            foreach (XElement itemElement in element.Elements())
            {
                // Items without action are added; an oid is needed only for edit and remove.
                string itemAction = (string)itemElement.Attribute(ActionAttribute) ?? "add";
                string oid = (string)itemElement.Attribute(OidAttribute);
                switch (itemAction)
                {
                    case "add":
                    {
                        object item = this.ReadEntity(itemElement, p.CollectionItemPropertyType, null);
                        if (item != null)
                        {
                            // With ColloctionIgnorePKValue the added row's key is reset, so it
                            // does not keep the key written in the XML.
                            if (this.ColloctionIgnorePKValue)
                            {
                                ISimpleProperty pk = this._binder.GetDataEntityType(item).PrimaryKey;
                                if (pk != null)
                                {
                                    pk.ResetValue(item);
                                }
                            }
                            list.Add(item);
                        }
                        break;
                    }
                    case "edit":
                    {
                        int index = oid == null ? -1 : this.FindByOid(list, oid);
                        if (index < 0)
                        {
                            this.Fault("DCArchitecture_11", Kingdee.BOS.Resource.ResManager.LoadKDString("试图编辑的节点在现有集合中没有找到。", "002016030014008", Kingdee.BOS.Resource.SubSystemType.SERVICE), true);
                            break;
                        }
                        object read = this.ReadEntity(itemElement, p.CollectionItemPropertyType, list[index]);
                        // If the edit named another type, the new object takes the old row's
                        // place.
                        if (!object.ReferenceEquals(read, list[index]))
                        {
                            list[index] = read;
                        }
                        break;
                    }
                    case "remove":
                    {
                        int index = oid == null ? -1 : this.FindByOid(list, oid);
                        if (index < 0)
                        {
                            this.Fault("DCArchitecture_11", Kingdee.BOS.Resource.ResManager.LoadKDString("试图删除的节点在现有集合中没有找到。", "002016030014011", Kingdee.BOS.Resource.SubSystemType.SERVICE), true);
                            break;
                        }
                        // Removing shifts later rows down; later edits and removes find their rows
                        // by oid, so shifted positions do not matter.
                        list.RemoveAt(index);
                        break;
                    }
                    default:
                        this.Fault("DCArchitecture_11", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("不能识别的集合操作符{0}", "002016030014014", Kingdee.BOS.Resource.SubSystemType.SERVICE), itemAction), true);
                        break;
                }
            }
        }

        #endregion
    }
}
