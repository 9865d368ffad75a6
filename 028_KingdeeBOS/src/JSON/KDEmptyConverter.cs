/*
 * Converter that CanConvert never selects. Where it is attached directly, reading yields null for
 * any input and writing emits nothing.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    public class KDEmptyConverter : JsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            return false;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            object val = null;
            return val;
        }
    }

}
