/*
 * Reads a JSON object whose declared type is abstract or an interface. It gathers the object's
 * properties into a JSONObject, turns that back into JSON text, and passes the text to
 * KDJsonConverterHelper.DeserializeByInstClassName. That call gets the type name resolved for the
 * declared type and the serializer's read converters. The converter never writes, so output for
 * these types comes from other converters or Json.NET's defaults.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    public class AbstractInterfaceJsonConverter : KDEntityBaseJsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            // Matches only abstract or interface types, and only when HasReadConverter, given this
            // converter, reports no read converter for the type.
            return (valueType.IsAbstract || valueType.IsInterface) 
                && !KDJsonConverterHelper.HasReadConverter(valueType, this, null);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object obj = null;
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            try
            {

                JSONObject jret = new JSONObject();
                // Moves from StartObject onto the first PropertyName; the loop stops when the
                // reader reaches EndObject.
                reader.Read();
                while (reader.TokenType == JsonToken.PropertyName)
                {
                    string propName = ((object) reader.Value).ToString();
                    reader.Read();
                    // Scalars come straight from reader.Value. Nested objects, arrays and JSON
                    // null have a null Value and go through serializer.Deserialize, which leaves
                    // the reader on the value's last token so the Read below reaches the next
                    // property name.
                    object propValue = reader.Value == null ? serializer.Deserialize(reader) : reader.Value;
                    jret[propName] = propValue;
                    reader.Read();
                }
                // The buffered properties are serialized again so the helper can deserialize the
                // whole object as text into the concrete type.
                string json = jret.ToJSONString();
                //通过类型识别
                string asmTypeName = KDJsonConverterHelper.GetInstTypeAsmStr(objectType, true);
                JsonConverter[] cvts = KDJsonConverterHelper.GetReadConverters(serializer);
                obj = KDJsonConverterHelper.DeserializeByInstClassName(json, asmTypeName, cvts);

            }
            catch (Exception exp)
            {
                throw exp;
            }
            return obj;
        }

        public override bool CanRead
        {
            get
            {
                return true;
            }
        }
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

    }
}
