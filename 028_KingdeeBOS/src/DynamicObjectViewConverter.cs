/*
 * Write-only Json.NET converter for DynamicObjectView and any subclass. It writes the view's
 * DataEntity first, then each public instance property not marked JsonIgnore. Dynamic object
 * values are serialized to a string with KDDynamicObjectJsonConvertHelper and parsed back into a
 * JSONObject, so they appear as nested JSON rather than as a quoted string.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;
using System;
using System.Reflection;

namespace Kingdee.BOS
{

    public class DynamicObjectViewConverter : JsonConverter
    {
        public DynamicObjectViewConverter()
        {
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(DynamicObjectView) || typeof(DynamicObjectView).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        public override bool CanRead { get { return false; } }

        public override bool CanWrite { get { return true; } }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var obj = value as DynamicObjectView;

            // Null, or a value of another type, writes nothing at all.
            if (obj == null) return;

            var valueType = value.GetType();

            writer.WriteStartObject();
            if (obj.DataEntity != null)
            {
                var jsonStr = KDDynamicObjectJsonConvertHelper.Serialize(obj.DataEntity);
                var json = JSONObject.Parse(jsonStr);
                writer.WritePropertyName("DataEntity");
                serializer.Serialize(writer, json);
            }


            // Properties are read from the runtime type, so a subclass's extra public properties
            // are written as well.
            PropertyInfo[] props = valueType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var prop in props)
            {
                if (KDJsonConverterHelper.HasPropertyAttribute(prop, typeof(JsonIgnoreAttribute), true))
                {
                    continue;
                }
                var name = prop.Name;
                writer.WritePropertyName(name);

                var propertyValue = prop.GetValue(value, null);
                // Dynamic values, including nested views, go through the helper's string round
                // trip instead of serializer.Serialize.
                if (propertyValue is DynamicObject || propertyValue is DynamicObjectCollection || propertyValue is DynamicObjectView)
                {
                    var jsonStr = KDDynamicObjectJsonConvertHelper.Serialize(propertyValue);
                    var json = JSONObject.Parse(jsonStr);
                    serializer.Serialize(writer, json);
                    continue;
                }
                serializer.Serialize(writer, propertyValue);
            }

            writer.WriteEndObject();
        }

    }
}
