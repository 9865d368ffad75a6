/*
 * Json.NET converter that only writes. It turns a DynamicObjectCollection into an object carrying
 * the collection's item type and its items, and delegates both parts back to the serializer.
 * Deserialization is switched off.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Newtonsoft.Json;

namespace Kingdee.BOS
{
    /// <summary>
    /// DynamicObject json序列化
    /// </summary>
    public class DynamicObjectCollectionV9Converter : JsonConverter
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DynamicObjectCollectionV9Converter()
        {
        }

        /// <summary>
        /// 是否可以转换
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            // Matches the exact type only, so subclasses of DynamicObjectCollection are not
            // handled by this converter.
            return objectType == typeof(DynamicObjectCollection);
        }

        /// <summary>
        /// 是否可以读取
        /// </summary>
        public override bool CanRead
        {
            // Because CanRead is false, Json.NET does not call ReadJson, and reading falls to its
            // default handling.
            get { return false; }
        }

        /// <summary>
        /// 是否可写
        /// </summary>
        public override bool CanWrite
        {
            get { return true; }
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dyCollection = value as DynamicObjectCollection;
            if (dyCollection == null)
            {
                return;
            }

            // For a top-level collection (no Parent) with items, each non-null item gets IgnoreDt
            // = true before serializing. The flag stays set on the items after writing.
            if (dyCollection.Parent == null && !ListUtils.IsEmpty(dyCollection))
            {
                foreach (var o in dyCollection)
                {
                    if (o != null)
                    {
                        o.IgnoreDt = true;
                    }
                }
            }

            // Output shape is {"$$DynamicObjectType": <item type>, "$$Items": [...]}. The items
            // are written from an array copy of the collection.
            var propertyType = dyCollection.DynamicCollectionItemPropertyType;
            writer.WriteStartObject();
            writer.WritePropertyName("$$DynamicObjectType");
            serializer.Serialize(writer, propertyType);
            writer.WritePropertyName("$$Items");
            serializer.Serialize(writer, dyCollection.ToArray());
            writer.WriteEndObject();
        }
    }
}
