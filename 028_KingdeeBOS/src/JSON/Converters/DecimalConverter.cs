/*
 * Writes decimals as JSON strings and reads them back with Convert.ToDecimal, which takes either a
 * string or a numeric token.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON.Converters
{
    public class DecimalConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // ToString formats with the current culture.
            writer.WriteValue(value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            return Convert.ToDecimal(reader.Value);
        }

        public override bool CanConvert(Type valueType)
        {
            return valueType == typeof(decimal);
        }
    }
}
