/*
 * Json.NET converter that claims only the ElementType enum; it supports writing only, because
 * reading always throws NotSupportedException.
 */
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.Core.Metadata.JsonConverts
{
    /// <summary>
    /// 元素类型枚举的Json转换器 
    /// </summary>
    public class ElementTypeConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(ElementType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The direct cast throws InvalidCastException for any value that is not an
            // ElementType.
            ElementType elementType = (ElementType)value;
            writer.WriteStartObject();
        }
    }
}
