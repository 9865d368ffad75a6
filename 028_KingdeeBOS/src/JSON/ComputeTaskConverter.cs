/*
 * Converts ComputeTask and its direct subclasses in both directions. On write, it calls
 * SerializeProperties(false) on the task, then writes the "___InstClassType__" property from the
 * inherited hook, then every public instance property not marked JsonIgnore. On read, it uses the
 * base class's instance-class path to pick the concrete type from that marker and fill properties,
 * then calls DeserializeProperties on the result. Unlike JsonWithInstClassNameConverter, it
 * enables reading, so the same converter handles both directions.
 */
using Kingdee.BOS.Computing;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Reflection;

namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// ComputeTask的JSON转换器
    /// 应用于BOS云平台中
    /// BOS云平台的ComputeTask要序列化除InputParam和OutputParam外的所有属性，故增加了此转换器
    /// </summary>
    public class ComputeTaskConverter : JsonWithInstClassNameConverter
    {
        /// <summary>
        /// 序列化
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // SerializeProperties runs before the properties are enumerated, so the values
            // gathered below already reflect it.
            if (value is ComputeTask)
            {
                ((ComputeTask)value).SerializeProperties(false);
            }
            
            writer.WriteStartObject();

            // The type-name marker is written first, ahead of every regular property.
            this.WriteJsonExtProps(writer, value, serializer);

            //这里不查找私有的属性，因为私有属性自动有序列化。
            PropertyInfo[] properties = value.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);

            // Properties that carry JsonIgnore are left out here, and those values are not written
            // by this converter.
            foreach (var propertyInfo in properties)
            {
                //_InputParams和_OutputParams要继续使用自己的转换器 
                if (propertyInfo != null && propertyInfo.GetCustomAttributes(typeof(JsonIgnoreAttribute), true).FirstOrDefault() == null)
                {
                    writer.WritePropertyName(propertyInfo.Name);
                    serializer.Serialize(writer, propertyInfo.GetValue(value, null));
                }
            }
            writer.WriteEndObject();
        }

        protected override void WriteJsonExtProps(JsonWriter writer, object value, JsonSerializer serializer)
        {
            base.WriteJsonExtProps(writer, value, serializer);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The concrete type comes from the "___InstClassType__" marker when it names a type
            // assignable to objectType; otherwise objectType itself is built.
            object obj = ReadJsonWithInstClsObjectPrivateProp(reader, objectType, existingValue, serializer);

            if (obj is ComputeTask)
            {
                ((ComputeTask)obj).DeserializeProperties();
            }
            return obj;
        }

        /// <summary>
        /// BOS云平台用的ComputeTask转换器，故ComputeTask必须出现在第一个之中
        /// </summary>
        public override bool CanConvert(Type valueType)
        {
            // Only ComputeTask itself, or a class whose immediate base is ComputeTask, matches; a
            // class two levels below it does not.
            return valueType == typeof(ComputeTask) || (valueType.BaseType == typeof(ComputeTask));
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
                return true;
            }
        }
    }
}
