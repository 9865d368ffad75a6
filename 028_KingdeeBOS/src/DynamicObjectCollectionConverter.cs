/*
 * Write-only Json.NET converter for DynamicObjectCollection. Collections that support
 * deserialization are handed to a shared DynamicObjectCollectionV9Converter. All others are
 * written as a plain JSON array, with each element serialized by the current serializer.
 */
using System;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;


namespace Kingdee.BOS
{
    public class DynamicObjectCollectionConverter : JsonConverter
    {
        static readonly DynamicObjectCollectionV9Converter converter = new DynamicObjectCollectionV9Converter();

        public DynamicObjectCollectionConverter()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DynamicObjectCollection);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        /// <summary>
        /// With CanRead false, Json.NET does not call ReadJson, so reading this type uses its
        /// default handling.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var obj = value as DynamicObjectCollection;
            if (obj == null)
            {
                // A value that is not a DynamicObjectCollection, including null, makes this
                // converter write nothing.
                return;
            }

            if (obj.SupportDeserialize)
            {
                converter.WriteJson(writer, value, serializer);
                return;
            }

            writer.WriteStartArray();
            foreach (var dynamicObject in obj)
            {
                serializer.Serialize(writer, dynamicObject);
            }
            writer.WriteEndArray();
        }
    }
}
