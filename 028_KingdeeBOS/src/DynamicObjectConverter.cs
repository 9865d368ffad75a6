/*
 * Serializes ORM dynamic entities to JSON for Json.NET and never reads them back. Entities flagged
 * as supporting deserialization are handed to one shared DynamicObjectV9Converter. All others are
 * written as a flat JSON object of property names and values taken from their DynamicObjectType.
 */
using System;
using Newtonsoft.Json;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS
{
    /// <summary>
    /// 动态对象的序列化
    /// </summary>
    public class DynamicObjectConverter : JsonConverter
    {
        /// <summary>
        /// Static, so one instance serves every DynamicObjectConverter and every serialization
        /// call.
        /// </summary>
        private static readonly DynamicObjectV9Converter converter = new DynamicObjectV9Converter();

        /// <summary>
        /// 构造函数
        /// </summary>
        public DynamicObjectConverter()
        {
            
        }

        /// <summary>
        /// 当前转换器能否转换指定类型
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // The comparison is on the exact type, so subclasses of DynamicObject are not claimed
            // by this converter.
            return objectType == typeof(DynamicObject);
        }

        /// <summary>
        /// 不支持反序列化
        /// </summary>
        public override bool CanRead
        {
            // With CanRead false, Json.NET does not route deserialization here, so ReadJson is not
            // reached through it.
            get { return false; }
        }

        /// <summary>
        /// 支持序列化
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }

        /// <summary>
        /// 反序列化时调用（不支持，返回空）
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="objectType"></param>
        /// <param name="existingValue"></param>
        /// <param name="serializer"></param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return null;
        }

        /// <summary>
        /// 序列化时调用
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="value"></param>
        /// <param name="serializer"></param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            DynamicObject obj = value as DynamicObject;
            if (obj == null)
            {
                // A value that is not a DynamicObject produces no output at all, not even a JSON
                // null.
                return;
            }

            // 如果存在SupportJsonDeserialize策略，则还是直接序列化
            if (obj.SupportDeserialize)
            {
                converter.WriteJson(writer, value, serializer);
                return;
            }

            // 否则说明没有反序列化特性，则直接序列化（遇到DynamicObject时会被递归调用）
            DynamicObjectType objType = obj.DynamicObjectType;
            writer.WriteStartObject();
            // Properties are written in the order the type lists them, and each value goes back
            // through the serializer so its own converters and settings apply.
            foreach (DynamicProperty prop in objType.Properties)
            {
                writer.WritePropertyName(prop.Name);
                serializer.Serialize(writer, prop.GetValue(obj));
            }
            writer.WriteEndObject();
        }
    }
}
