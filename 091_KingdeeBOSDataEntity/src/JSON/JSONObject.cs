/*
 * A small JSON document model. JSONObject is a string-keyed dictionary and JSONArray a list;
 * JsonReading fills both from a Json.NET token stream, and the converters declared on the classes
 * write them back as plain JSON. JsonReading.CreateReader fixes how scalar values are read,
 * ReadToken turns the token stream into the tree, and ConvertTo gives the typed getters lenient
 * conversion rules under which a failed conversion returns the caller's default instead of
 * throwing. Getters that expect an object or array also parse a string value as JSON text when
 * they find one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// A JSON object as a dictionary of names and values. Parsed values are string, long, decimal,
    /// bool, DateTime, null, JSONObject or JSONArray.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(JSONObjectConverter))]
    public class JSONObject : Dictionary<string, object>
    {
        public JSONObject()
        {
        }

        public JSONObject(IDictionary<string, object> dictionary)
            : base(dictionary)
        {
        }

        protected JSONObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public static JSONObject Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                // Empty or whitespace text gives an empty object rather than an error.
                return new JSONObject();
            }
            using (JsonTextReader reader = JsonReading.CreateReader(json))
            {
                // The reader starts before the first token, so it is moved onto that token before
                // ReadToken. The text must hold an object, because an array or a plain value fails
                // the cast.
                reader.Read();
                return (JSONObject)JsonReading.ReadToken(reader);
            }
        }

        /// <summary>The JSON value of the text (object, array or plain value); defaultValue when the text is empty or not JSON.</summary>
        public static object Parse(string text, object defaultValue)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return defaultValue;
            }
            try
            {
                using (JsonTextReader reader = JsonReading.CreateReader(text))
                {
                    if (!reader.Read())
                    {
                        return defaultValue;
                    }
                    object value = JsonReading.ReadToken(reader);
                    // A further token after the value means the text as a whole is not a single
                    // JSON value, so defaultValue is returned.
                    return reader.Read() ? defaultValue : value;
                }
            }
            catch (JsonException)
            {
                // JsonReaderException derives from JsonException, so malformed text also yields
                // defaultValue.
                return defaultValue;
            }
        }

        /// <summary>Sets the value of a name (adds or replaces).</summary>
        public void Put(string key, object value)
        {
            // The indexer adds a new key or overwrites an existing one, whereas Dictionary.Add
            // throws on a duplicate key.
            this[key] = value;
        }

        /// <summary>Same as Put.</summary>
        public void Set(string key, object value)
        {
            this[key] = value;
        }

        /// <summary>The value of a name; null when absent.</summary>
        public object Get(string key)
        {
            object value;
            // A null key gives null here, where the dictionary's own lookup would throw
            // ArgumentNullException.
            return key != null && this.TryGetValue(key, out value) ? value : null;
        }

        public T GetValue<T>(string key, T defaultValue = default(T))
        {
            object value;
            // A missing key and a stored null both give defaultValue before any conversion is
            // tried.
            if (key == null || !this.TryGetValue(key, out value) || value == null)
            {
                return defaultValue;
            }
            // ConvertTo applies the lenient rules, e.g. with T as int a stored string "12" gives
            // 12 and "abc" gives defaultValue.
            return JsonReading.ConvertTo<T>(value, defaultValue);
        }

        /// <summary>The value of key; with ignoreCase, of the first key equal to it ignoring case.</summary>
        public bool TryGetValue(string key, out object value, bool ignoreCase)
        {
            // The exact, case-sensitive lookup is tried first, and the linear scan runs only when
            // it misses.
            if (key != null && this.TryGetValue(key, out value))
            {
                return true;
            }
            if (key != null && ignoreCase)
            {
                foreach (KeyValuePair<string, object> item in this)
                {
                    // When several keys differ only by case, e.g. "Id" and "ID", the first one in
                    // enumeration order wins.
                    if (string.Equals(item.Key, key, StringComparison.OrdinalIgnoreCase))
                    {
                        value = item.Value;
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }

        public bool TryGetValue<T>(string key, T defaultValue, out T value)
        {
            object raw;
            if (key == null || !this.TryGetValue(key, out raw))
            {
                value = defaultValue;
                return false;
            }
            // Returns true whenever the key exists, even when the stored value is null or fails to
            // convert, in which case value is defaultValue.
            value = raw == null ? defaultValue : JsonReading.ConvertTo<T>(raw, defaultValue);
            return true;
        }

        public string GetString(string key)
        {
            object value = this.Get(key);
            // Non-string values use the invariant culture, e.g. decimal 1.5 gives "1.5" and true
            // gives "True"; a nested JSONObject gives its JSON text through ToString.
            return value == null ? null : (value is string ? (string)value : Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public int GetInt(string key)
        {
            // Parsed integers are long, so this goes through ConvertTo's IConvertible path; a
            // value outside the int range throws inside ConvertTo and gives 0.
            return this.GetValue<int>(key, 0);
        }

        public long GetLong(string key)
        {
            return this.GetValue<long>(key, 0L);
        }

        public bool GetBool(string key)
        {
            // A string counts as true only when it is "1" or "true" in any case; a number goes
            // through Convert, so 0 is false and any other number is true.
            return this.GetValue<bool>(key, false);
        }

        public JSONObject GetJSONObject(string key)
        {
            object value = this.Get(key);
            // A string value is parsed as JSON text into a new object that is not stored back, so
            // changes to it do not reach this object.
            if (value is string)
            {
                return Parse((string)value);
            }
            return value as JSONObject;
        }

        public JSONArray GetJSONArray(string key)
        {
            object value = this.Get(key);
            if (value is string)
            {
                return JSONArray.Parse((string)value);
            }
            return value as JSONArray;
        }

        /// <summary>The object made from this JSON (by its property names).</summary>
        public T ConvertToObject<T>()
        {
            // The object is serialized to text and then deserialized as T, so Json.NET matches T's
            // members against the keys by its own rules.
            return JsonConvert.DeserializeObject<T>(this.ToJSONString());
        }

        public object ConvertToObject(Type type)
        {
            return JsonConvert.DeserializeObject(this.ToJSONString(), type);
        }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this, Formatting.None);
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }

    /// <summary>A JSON array; parsed items are as in JSONObject.</summary>
    [Serializable]
    [JsonConverter(typeof(JSONArrayConverter))]
    public class JSONArray : List<object>
    {
        public JSONArray()
        {
        }

        public JSONArray(string json)
        {
            if (!string.IsNullOrWhiteSpace(json))
            {
                // Parse builds a separate array, and its items are copied into this one.
                this.AddRange(Parse(json));
            }
        }

        public JSONArray(IEnumerable<object> items)
            : base(items)
        {
        }

        public static JSONArray Parse(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return new JSONArray();
            }
            using (JsonTextReader reader = JsonReading.CreateReader(json))
            {
                reader.Read();
                return (JSONArray)JsonReading.ReadToken(reader);
            }
        }

        public void Put(object value)
        {
            this.Add(value);
        }

        public object Get(int index)
        {
            // An index outside 0..Count-1 gives null instead of throwing
            // ArgumentOutOfRangeException.
            return index >= 0 && index < this.Count ? this[index] : null;
        }

        public string GetString(int index)
        {
            object value = this.Get(index);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public JSONObject GetJSONObject(int index)
        {
            // Unlike JSONObject.GetJSONObject, a string item is not parsed, and any item that is
            // not already a JSONObject gives null.
            return this.Get(index) as JSONObject;
        }

        /// <summary>The item at index as JSON text (a text item as it is); null when there is none.</summary>
        public string GetJsonString(int index)
        {
            object value = this.Get(index);
            if (value == null)
            {
                return null;
            }
            // A string item is returned as it stands, with no quotes, while other items are
            // serialized, e.g. 5 gives "5".
            return value as string ?? JsonConvert.SerializeObject(value, Formatting.None);
        }

        public T ConvertToObject<T>()
        {
            return JsonConvert.DeserializeObject<T>(this.ToJSONString());
        }

        public string ToJSONString()
        {
            return JsonConvert.SerializeObject(this, Formatting.None);
        }

        /// <summary>The JSON text as UTF-8, in Base64.</summary>
        public string SerializeToBase64()
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.ToJSONString()));
        }

        public override string ToString()
        {
            return this.ToJSONString();
        }
    }

    /// <summary>Reads JSON tokens into JSONObject/JSONArray trees.</summary>
    internal static class JsonReading
    {
        internal static JsonTextReader CreateReader(string json)
        {
            return new JsonTextReader(new StringReader(json))
            {
                FloatParseHandling = FloatParseHandling.Decimal,
                DateParseHandling = DateParseHandling.None,
            };
        }

        /// <summary>Reads the value at the reader's current token (leaves the reader on its last token).</summary>
        internal static object ReadToken(JsonReader reader)
        {
            // Comment tokens are skipped so that the switch starts on a value token.
            while (reader.TokenType == JsonToken.Comment)
            {
                reader.Read();
            }
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    JSONObject obj = new JSONObject();
                    while (reader.Read() && reader.TokenType != JsonToken.EndObject)
                    {
                        if (reader.TokenType == JsonToken.Comment)
                        {
                            continue;
                        }
                        // Inside an object the reader stands on a PropertyName token, and the next
                        // Read moves it onto that name's value, which may itself be an object or
                        // an array.
                        string name = (string)reader.Value;
                        reader.Read();
                        // A repeated name keeps its last value, because the indexer overwrites.
                        obj[name] = ReadToken(reader);
                    }
                    // The loop ends with the reader on EndObject, the last token of this value, so
                    // the caller's next Read continues after the object.
                    return obj;
                }
                case JsonToken.StartArray:
                {
                    JSONArray array = new JSONArray();
                    while (reader.Read() && reader.TokenType != JsonToken.EndArray)
                    {
                        if (reader.TokenType == JsonToken.Comment)
                        {
                            continue;
                        }
                        array.Add(ReadToken(reader));
                    }
                    return array;
                }
                case JsonToken.Null:
                case JsonToken.Undefined:
                case JsonToken.None:
                    return null;
                case JsonToken.Float:
                    // A reader not made by CreateReader, such as the serializer's reader in the
                    // converters, may give a double. A finite double below about 7.9e28 in size,
                    // within decimal's range, becomes a decimal so trees hold decimals either way;
                    // any other double stays as it is.
                    return reader.Value is double && !double.IsNaN((double)reader.Value) && !double.IsInfinity((double)reader.Value) && Math.Abs((double)reader.Value) < 7.9e28 ? (decimal)(double)reader.Value : reader.Value;
                default:
                    // Other tokens keep the reader's value: strings, long integers, booleans, and
                    // dates when the reader parses them.
                    return reader.Value;
            }
        }

        internal static T ConvertTo<T>(object value, T defaultValue)
        {
            if (value is T)
            {
                // A value already of type T, a subclass included, is returned without conversion.
                return (T)value;
            }
            // Nullable targets use their underlying type, so int? follows the int rules.
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type == typeof(string))
                {
                    // Any value can become text; a JSONObject or JSONArray becomes its JSON
                    // through ToString.
                    return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
                }
                if (type == typeof(JSONObject) && value is string)
                {
                    return (T)(object)JSONObject.Parse((string)value);
                }
                if (type == typeof(JSONArray) && value is string)
                {
                    return (T)(object)JSONArray.Parse((string)value);
                }
                if (type.IsEnum)
                {
                    // Enum names are matched ignoring case, e.g. "red" for a member Red, and a
                    // number maps to the member with that value.
                    return (T)(value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, value));
                }
                if (type == typeof(bool) && value is string)
                {
                    string s = ((string)value).Trim();
                    // Any other text, including "yes" or "0", gives false rather than an error.
                    return (T)(object)(s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase));
                }
                if (type == typeof(DateTime) && value is string)
                {
                    return (T)(object)DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    // Convert.ChangeType applies its own rounding, e.g. decimal 2.5 to int gives
                    // 2; a value out of range throws and gives defaultValue.
                    return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                if (value is JSONObject || value is JSONArray)
                {
                    // A nested object or array becomes T by a round trip through JSON text.
                    return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
                }
            }
            catch (Exception)
            {
                // Any exception thrown by the conversions above ends as defaultValue.
                return defaultValue;
            }
            // Reached when no rule matches the pair of value and target type.
            return defaultValue;
        }
    }
}
