/*
 * Json.NET converters that give this library a fixed JSON shape for several kinds of value: its
 * own JSON tree types, framework values written by name or number (Type, Encoding, CultureInfo),
 * decimals written as text, the concurrent collections, and DynamicObjectType metadata. Each
 * ReadJson accepts the form its WriteJson produces, so a value written by one of these converters
 * is read back by the same converter. The tree converters and the DynamicObjectType converter hand
 * nested values back to the serializer, so whatever converters the serializer holds also apply to
 * the items inside.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.JSON
{
    /// <summary>Reads any JSON object into a JSONObject and writes one as a plain object.</summary>
    public class JSONObjectConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // IsAssignableFrom admits subclasses of JSONObject as well as JSONObject itself.
            return typeof(JSONObject).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // ReadToken builds the whole JSONObject/JSONArray tree from the current token and
            // leaves the reader on the value's last token, which is where Json.NET expects a
            // converter to stop.
            object value = JsonReading.ReadToken(reader);
            // A string token is taken as JSON text held inside a string, so a property whose value
            // is the string "{\"a\":1}" still comes back as an object with key a.
            if (value is string)
            {
                return JSONObject.Parse((string)value);
            }
            return value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (KeyValuePair<string, object> kv in (JSONObject)value)
            {
                writer.WritePropertyName(kv.Key);
                // Each value goes back through the serializer, so nested JSONObject and JSONArray
                // values reach these converters again, and any other value uses the converters
                // registered on the serializer.
                serializer.Serialize(writer, kv.Value);
            }
            writer.WriteEndObject();
        }
    }

    /// <summary>Reads any JSON array into a JSONArray and writes one as a plain array.</summary>
    public class JSONArrayConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(JSONArray).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // Reading follows JSONObjectConverter: ReadToken builds the tree, and a string token
            // is parsed as array text held inside a string.
            object value = JsonReading.ReadToken(reader);
            if (value is string)
            {
                return JSONArray.Parse((string)value);
            }
            return value;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            foreach (object item in (JSONArray)value)
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
        }
    }

    /// <summary>A System.Type as its assembly-qualified name ("Type, Assembly").</summary>
    public class KDTypeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Type).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // The token value is turned into text whatever its token type, and null or empty text
            // gives a null Type.
            string name = Convert.ToString(reader.Value);
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // With throwOnError false, Type.GetType returns null for a name it cannot resolve
            // instead of throwing, and the name then goes to TypesContainer.GetOrRegister.
            Type type = Type.GetType(name, false);
            if (type == null)
            {
                type = TypesContainer.GetOrRegister(name);
            }
            return type;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            Type type = (Type)value;
            // Only the simple assembly name follows the full type name, with no version, culture
            // or key, e.g. type Shop.Order in assembly Shop.Model is written "Shop.Order,
            // Shop.Model".
            writer.WriteValue(string.Format("{0}, {1}", type.FullName, type.Assembly.GetName().Name));
        }
    }

    /// <summary>
    /// A decimal as a string, so its scale is kept (1.50 stays "1.50"); read back from a string or a number.
    /// (028's Kingdee.BOS.JSON.Converters.DecimalConverter does the same for non-null decimals.)
    /// </summary>
    public class DecimalJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(decimal) || objectType == typeof(decimal?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null and a blank string such as "" or "  " both count as no value.
            if (reader.TokenType == JsonToken.Null || (reader.Value is string && string.IsNullOrWhiteSpace((string)reader.Value)))
            {
                // A nullable target gets null and a plain decimal gets 0, so a blank field still
                // reads into a non-nullable decimal without an error.
                return objectType == typeof(decimal?) ? (object)null : 0m;
            }
            // Convert.ToDecimal accepts both token kinds: a string such as "1.50" is parsed, and a
            // number token is converted.
            return Convert.ToDecimal(reader.Value);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The value is written as a JSON string token, which ReadJson reads back through its
            // string branch.
            writer.WriteValue(value.ToString());
        }
    }

    /// <summary>A text Encoding as its code page.</summary>
    public class EncodingJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(Encoding).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // An integer token is taken as a code page, the form WriteJson produces, e.g. 65001
            // gives UTF-8; any other token is taken as an encoding name such as "utf-8".
            if (reader.TokenType == JsonToken.Integer)
            {
                return Encoding.GetEncoding(Convert.ToInt32(reader.Value));
            }
            return Encoding.GetEncoding(Convert.ToString(reader.Value));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((Encoding)value).CodePage);
        }
    }

    /// <summary>A CultureInfo as its name (e.g. "zh-CN").</summary>
    public class CultureInfoConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(CultureInfo).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // An integer token is taken as a culture identifier (LCID), and any other token as a
            // culture name, the form WriteJson produces.
            if (reader.TokenType == JsonToken.Integer)
            {
                return new CultureInfo(Convert.ToInt32(reader.Value));
            }
            return new CultureInfo(Convert.ToString(reader.Value));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((CultureInfo)value).Name);
        }
    }

    /// <summary>Base of the converters that write a concurrent collection as a JSON array of its items.</summary>
    public abstract class ConcurrentCollectionConverter : JsonConverter
    {
        /// <summary>
        /// The open generic type, e.g. ConcurrentQueue&lt;&gt;, that a subclass handles; CanConvert
        /// matches every closed form of it.
        /// </summary>
        protected abstract Type GenericDefinition { get; }

        public override bool CanConvert(Type objectType)
        {
            return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == this.GenericDefinition;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            // The item type is the collection's single generic argument, e.g. int for
            // ConcurrentBag<int>.
            Type itemType = objectType.GetGenericArguments()[0];
            // The serializer first reads the array as a List<T>, so converters for the items still
            // apply and the items keep their written order.
            IList items = (IList)serializer.Deserialize(reader, typeof(List<>).MakeGenericType(itemType));
            return this.Create(objectType, itemType, items);
        }

        /// <summary>The collection holding the items in the order they were written.</summary>
        protected virtual object Create(Type objectType, Type itemType, IList items)
        {
            // Each of the three concurrent collections has a constructor taking IEnumerable<T>,
            // which the List<T> matches, and it adds the items in list order.
            return Activator.CreateInstance(objectType, items);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartArray();
            // ItemsInOrder lets a subclass choose the written order, so that Create rebuilds the
            // same collection from it.
            foreach (object item in this.ItemsInOrder((IEnumerable)value))
            {
                serializer.Serialize(writer, item);
            }
            writer.WriteEndArray();
        }

        protected virtual IEnumerable ItemsInOrder(IEnumerable value)
        {
            return value;
        }
    }

    /// <summary>ConcurrentStack&lt;T&gt; as an array from bottom to top, so reading pushes them back in the same order.</summary>
    public class ConcurrentStackConverter : ConcurrentCollectionConverter
    {
        protected override Type GenericDefinition { get { return typeof(ConcurrentStack<>); } }

        protected override IEnumerable ItemsInOrder(IEnumerable value)
        {
            // A stack enumerates from top to bottom, so after pushing 1, 2, 3 it yields 3, 2, 1.
            // Reversing writes [1, 2, 3], and the constructor pushes the items in that order,
            // which leaves 3 on top again.
            return value.Cast<object>().Reverse();
        }
    }

    /// <summary>
    /// A queue enumerates from head to tail and its constructor enqueues in list order, so the
    /// default order already round-trips.
    /// </summary>
    public class ConcurrentQueueConverter : ConcurrentCollectionConverter
    {
        protected override Type GenericDefinition { get { return typeof(ConcurrentQueue<>); } }
    }

    /// <summary>
    /// A bag keeps no order, so its items are written in whatever order it enumerates them.
    /// </summary>
    public class ConcurrentBagConverter : ConcurrentCollectionConverter
    {
        protected override Type GenericDefinition { get { return typeof(ConcurrentBag<>); } }
    }

    /// <summary>
    /// The JSON form of a DynamicObjectType (on the class): its name and its properties in order, each
    /// with its value type and primary-key flag, or the item type of a collection or the type of a
    /// complex property; reading it back registers the same properties on a new type.
    /// </summary>
    public class DynamicObjectTypeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(DynamicObjectType).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Written shape, e.g.
            // {"Name":"Order","Properties":[{"Name":"Id","PropertyType":"System.Int64,
            // ...","IsPrimaryKey":true},{"Name":"Lines","ItemType":{...}}]}.
            DynamicObjectType dt = (DynamicObjectType)value;
            writer.WriteStartObject();
            writer.WritePropertyName("Name");
            writer.WriteValue(dt.Name);
            writer.WritePropertyName("Properties");
            writer.WriteStartArray();
            foreach (DynamicProperty p in dt.Properties)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("Name");
                writer.WriteValue(p.Name);
                if (p is DynamicCollectionProperty)
                {
                    writer.WritePropertyName("ItemType");
                    // The nested type goes through the serializer, which reaches this converter
                    // again when the converter is registered there, so nested types get the same
                    // shape.
                    serializer.Serialize(writer, ((DynamicCollectionProperty)p).CollectionItemPropertyType);
                }
                else if (p is DynamicComplexProperty)
                {
                    writer.WritePropertyName("ComplexType");
                    serializer.Serialize(writer, ((DynamicComplexProperty)p).ComplexPropertyType);
                }
                else
                {
                    writer.WritePropertyName("PropertyType");
                    // The full assembly-qualified name is written because ReadType resolves it
                    // with Type.GetType.
                    writer.WriteValue(p.PropertyType.AssemblyQualifiedName);
                    writer.WritePropertyName("IsPrimaryKey");
                    // The flag compares by reference identity with the type's PrimaryKey, so at
                    // most one property of a type is written with true.
                    writer.WriteValue(object.ReferenceEquals(p, dt.PrimaryKey));
                }
                writer.WriteEndObject();
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // JObject.Load reads the whole object, nested types included, before any property is
            // registered.
            return reader.TokenType == JsonToken.Null ? null : ReadType(JObject.Load(reader));
        }

        private static DynamicObjectType ReadType(JObject json)
        {
            // Nested ItemType and ComplexType objects are read by calling ReadType directly rather
            // than through the serializer, so they must have this same shape.
            DynamicObjectType dt = new DynamicObjectType((string)json["Name"]);
            // Properties are registered in the written order, so each one takes the same position
            // it had in the type that was written.
            foreach (JObject p in json["Properties"])
            {
                string name = (string)p["Name"];
                if (p["ItemType"] != null)
                {
                    dt.RegisterCollectionProperty(name, ReadType((JObject)p["ItemType"]));
                }
                else if (p["ComplexType"] != null)
                {
                    dt.RegisterComplexProperty(name, ReadType((JObject)p["ComplexType"]));
                }
                else
                {
                    // Only a property with neither ItemType nor ComplexType is read this way, and
                    // it must carry both PropertyType and IsPrimaryKey; Type.GetType returns null
                    // for a name it cannot resolve.
                    dt.RegisterSimpleProperty(name, Type.GetType((string)p["PropertyType"]), null, false, new SimplePropertyAttribute((bool)p["IsPrimaryKey"]));
                }
            }
            return dt;
        }
    }
}
