/*
 * Packs a DynamicObject or a DynamicObjectCollection into plain serializable carriers that hold
 * the type name, the JSON text of the data and a map of property names to type full names, and
 * unpacks them again. Unpacking cannot use the original type, so BuildDynamicObjectType rebuilds
 * one from the name and the map, resolving each type name through reflection, and hands it to
 * DataEntityDcJsonSerializerUtil. A null input serializes to an empty carrier, and a carrier
 * missing its JSON, items or property map deserializes to null.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core
{

    /// <summary>
    /// Carrier for a collection: Items holds one JSON string per item in collection order,
    /// alongside the item type's name and property map.
    /// </summary>
    [Serializable]
    public class DynamicObjectCollectionJson
    {
        public string Name { get; set; }
        public List<string> Items { get; set; }

        public Dictionary<string, string> Properties { get; set; }
    }

    /// <summary>
    /// Carrier for a single object; Properties maps each property name to its type's FullName so
    /// the type can be rebuilt.
    /// </summary>
    [Serializable]
    public class DynamicObjectJson
    {
        public string Name { get; set; }

        public string Json { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public Dictionary<string, string> Properties { get; set; }
    }


    internal class DynamicObjectJsonUtils
    {
        /// <summary>
        /// DynamicObject 序列化为Json
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public static DynamicObjectJson SerializeToJson(DynamicObject dataObject)
        {
            // The empty carrier has a null Json and a null Properties, which DeserializeFromJson
            // turns back into null.
            if (dataObject == null)
                return new DynamicObjectJson();


            var dt = dataObject.DynamicObjectType;

            // 动态类型转换为Json
            string json = DataEntityDcJsonSerializerUtil.SerializeToString(dt, dataObject);

            var properties = dt.Properties;
            Dictionary<string, string> dictProperties = new Dictionary<string, string>();
            foreach (var dyPro in properties)
            {
                // Dictionary.Add throws ArgumentException if two properties report the same name.
                dictProperties.Add(dyPro.Name, dyPro.PropertyType.FullName);
            }

            return new DynamicObjectJson() 
            {
                Name = dt.Name, 
                Json = json,
                Properties = dictProperties
            };
        }

        /// <summary>
        /// Json 反序列化为DynamicObject
        /// </summary>
        /// <param name="dyObjJson"></param>
        /// <returns></returns>
        public static DynamicObject DeserializeFromJson(DynamicObjectJson dyObjJson)
        {
            if (dyObjJson == null || string.IsNullOrEmpty(dyObjJson.Json) || dyObjJson.Properties == null)
                return null;

            // The rebuilt type is a new DynamicObjectType, not the one the data was written from;
            // only the names and types in the map carry over.
            DynamicObjectType dt = BuildDynamicObjectType(dyObjJson.Name, dyObjJson.Properties);

            // 动态类型反序列化
            DynamicObject dyObj = DataEntityDcJsonSerializerUtil.DeserializeFromString(dt, dyObjJson.Json);

            return dyObj;
        }

        /// <summary>
        /// DynamicObjectCollection 序列化为Json
        /// </summary>
        /// <param name="dyObjCollection"></param>
        /// <returns></returns>
        public static DynamicObjectCollectionJson SerializeToJson(DynamicObjectCollection dyObjCollection)
        {
            if (dyObjCollection == null)
                return new DynamicObjectCollectionJson();

            // Every item is written against the collection's item type, not against its own
            // DynamicObjectType.
            var dt = dyObjCollection.DynamicCollectionItemPropertyType;

            // 序列化
            List<string> items = new List<string>();

            foreach (var dyObj in dyObjCollection)
            {
                string json = DataEntityDcJsonSerializerUtil.SerializeToString(dt, dyObj);
                items.Add(json);
            }


            // 集合类型属性
            var properties = dt.Properties;
            Dictionary<string, string> dictProperties = new Dictionary<string, string>();

            foreach (var dyPro in properties)
            {
                dictProperties.Add(dyPro.Name, dyPro.PropertyType.FullName);
            }

            return new DynamicObjectCollectionJson()
            {
                Name = dt.Name,
                Properties = dictProperties,
                Items = items,
            };
        }


        /// <summary>
        /// Json 反序列化为DynamicObjectCollection
        /// </summary>
        /// <param name="dyObjCollectionJson"></param>
        /// <returns></returns>
        public static DynamicObjectCollection DeserializeFromJson(DynamicObjectCollectionJson dyObjCollectionJson)
        {
            // An empty Items list passes this check and yields an empty collection.
            if (dyObjCollectionJson == null || dyObjCollectionJson.Items == null || dyObjCollectionJson.Properties == null)
                return null;

            DynamicObjectType dt = BuildDynamicObjectType(dyObjCollectionJson.Name, dyObjCollectionJson.Properties);

            DynamicObjectCollection dyCollections = new DynamicObjectCollection(dt, null);
            // Items are deserialized in list order, so the rebuilt collection keeps the original
            // item order.
            foreach (var json in dyObjCollectionJson.Items)
            {
                // 动态类型反序列化
                var dyObj = DataEntityDcJsonSerializerUtil.DeserializeFromString(dt, json);
                dyCollections.Add(dyObj);
            }

            return dyCollections;
        }


        /// <summary>
        /// 构造动态DynamicObject类型
        /// </summary>
        /// <param name="name"></param>
        /// <param name="propertites"></param>
        /// <returns></returns>
        private static DynamicObjectType BuildDynamicObjectType(string name, Dictionary<string, string> propertites)
        {
            var dt = new DynamicObjectType(name);

            foreach (var pro in propertites)
            {
                string proName = pro.Key;
                string proType = pro.Value;
                // A name Type.GetType cannot resolve is looked up in the loaded assemblies; a name
                // found in none is registered with a null type.
                var type = Type.GetType(proType) ?? FindLoadedType(proType);
                // Each entry becomes a simple property, whatever kind of property it was in the
                // source type.
                dt.RegisterSimpleProperty(proName, type);
            }

            return dt;
        }

        private static Type FindLoadedType(string typeName)
        {
            // Type.GetType with a name that is not assembly-qualified only searches the calling
            // assembly and the core library, so types from other loaded assemblies are found here;
            // the first assembly in GetAssemblies order that knows the name wins.
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(typeName);
                if (type != null)
                    return type;
            }
            return null;
        }

    }
}
