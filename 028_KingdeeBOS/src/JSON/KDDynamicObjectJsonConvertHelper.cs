/*
 * The static constructor builds two Json.NET converter sets once. Both share built-in converters
 * plus converters created by reflection from "FullTypeName,AssemblyName" entries: a fixed list
 * followed by any entries in the JsonExtConverters app setting. The simple set adds
 * DynamicObjectConverter and DynamicObjectCollectionConverter. The complex set adds the V9 and
 * view converters and is registered with KDJsonConverterHelper. Serialize chooses a set by whether
 * the text must be readable back. Deserialize always uses the complex set's read-capable
 * converters through the helper's context-aware path.
 */
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;


namespace Kingdee.BOS.JSON
{
    /// <summary>
    /// 动态对象的Json序列化与反序列化助手类
    /// </summary>
    public static class KDDynamicObjectJsonConvertHelper
    {

        //简单的输出表格数据转换器集合
        private readonly static ConcurrentBag<JsonConverter> SimpleDynamicObjectConverters = new ConcurrentBag<JsonConverter>();

        //复杂的数据实体转换器集合
        private readonly static ConcurrentBag<JsonConverter> ComplexDynamicObjectConverters = new ConcurrentBag<JsonConverter>();


        static KDDynamicObjectJsonConvertHelper()
        {
            // These converters go into both sets, ahead of the dynamic-object converters added at
            // the end.
            List<JsonConverter> innerConverters = new List<JsonConverter>();
            innerConverters.Add(new ContextConverter());
            innerConverters.Add(new JSONArrayConverter());
            innerConverters.Add(new JSONObjectConverter());
            innerConverters.Add(new IsoDateTimeConverter());
          

            // Entries are separated by ';', and each names a converter type and then the assembly
            // to load it from.
            StringBuilder strJsonExtCvts = new StringBuilder();
            
            //云平台模式的转换器
            strJsonExtCvts.Append("Kingdee.BOS.ProductModel.Converters.VerificationBaseRuleConverter,Kingdee.BOS.ProductModel;");

            strJsonExtCvts.Append("Kingdee.BOS.JSON.ComputeTaskConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.KDTypeJsonConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.DecimalJsonConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.EncodingJsonConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.CultureInfoConverter,Kingdee.BOS.DataEntity;");

            strJsonExtCvts.Append("Kingdee.BOS.JSON.ConcurrentStackConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.ConcurrentBagConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.ConcurrentQueueConverter,Kingdee.BOS.DataEntity;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.SelfDeserializeConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.InstWithClassNameConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.AbstractInterfaceJsonConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.JsonWithInstClassNameConverter,Kingdee.BOS;");

            //反序列化：针对IDictionary 这个接口的转换器，匹配如下类型：Dictionary[int，bool]，Dictionary[string , Dictionary[string,int]]
            strJsonExtCvts.Append("Kingdee.BOS.JSON.KDJsonDictStrKeyJsonConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.DataEntityStateConverter,Kingdee.BOS;");
            // 支持数据集、表格直接序列化
            strJsonExtCvts.Append("Kingdee.BOS.JSON.Converters.DataSetConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.Converters.DataTableConverter,Kingdee.BOS;");
            strJsonExtCvts.Append("Kingdee.BOS.JSON.Converters.DataRelationConverter,Kingdee.BOS;");


            string cfgJsonExtCvts = string.Empty;
            if (KDConfiguration.Current != null)
            {
                // Configured entries are appended after the fixed list. An entry that repeats a
                // fixed converter's type is dropped by the duplicate check below.
                cfgJsonExtCvts = KDConfiguration.Current.GetAppSettingItemValue("JsonExtConverters");
            }
            if (!string.IsNullOrEmpty(cfgJsonExtCvts))
            {
                strJsonExtCvts.Append(cfgJsonExtCvts);
            }
            // RemoveEmptyEntries discards empty pieces, for example from doubled or trailing
            // semicolons.
            string[] jsonExtCvts = strJsonExtCvts.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string innerConvertItem in jsonExtCvts)
            {
                if (string.IsNullOrWhiteSpace(innerConvertItem))
                {
                    continue;
                }
                JsonConverter cvr = null;
                try
                {
                    // Only the first two comma-separated parts are used. An entry without a comma,
                    // or an assembly that fails to load, throws. The exception is logged and the
                    // entry skipped. A type that is missing or not a JsonConverter leaves cvr
                    // null.
                    string[] innerConvert = innerConvertItem.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    cvr = System.Reflection.Assembly.Load(innerConvert[1]).CreateInstance(innerConvert[0]) as JsonConverter;
                }
                catch (Exception exp)
                {
                    Logger.Error("BOS", "KDDynamicObjectJsonConvertHelper", exp);
                }
                // Duplicates are judged by exact runtime type, so the first converter of a given
                // type is kept.
                if (cvr != null 
                    && innerConverters.All(o => o.GetType() != cvr.GetType())// 去重
                    )
                {
                    innerConverters.Add(cvr);
                }
            }

            // Every shared converter goes into both bags; the set-specific converters follow.
            foreach (JsonConverter innerCvt in innerConverters)
            {
                SimpleDynamicObjectConverters.Add(innerCvt);
                ComplexDynamicObjectConverters.Add(innerCvt);
            }

            SimpleDynamicObjectConverters.Add(new DynamicObjectConverter());
            SimpleDynamicObjectConverters.Add(new DynamicObjectCollectionConverter());
            
            //必须 ComplexDynamicObjectConverters 在前面，要不在读取DynamicObject时会抛错。
            //此两个转换器，主要用于处理无from_database序列化。有这个之前需要报错。
            ComplexDynamicObjectConverters.Add(new DynamicObjectV9Converter());
            // These V9 converters are in the complex set only, which is the set used for every
            // Deserialize call here.
            ComplexDynamicObjectConverters.Add(new DynamicObjectCollectionV9Converter());

            //负责WCF Api的集合、类型、枚举值的序列化与反序列化 DynamicObjectCollection 序列化文本格式
            ComplexDynamicObjectConverters.Add(new DynamicObjectViewConverter());

            // The complex set is the platform's converter set used where no converters are given.
            KDJsonConverterHelper.InitJsonConverters(ComplexDynamicObjectConverters);
        }

        /// <summary>
        /// Defaults to the complex set, so the output is written for later reading.
        /// </summary>
        public static string Serialize(object obj)
        {
            return Serialize(obj, true);
        }
        public static string Serialize(object obj, bool supportDeserialize)
        {
            // Null input gives an empty string, not the JSON literal null.
            if (obj == null)
            {
                return "";
            }
            // Read-only converters are filtered out. For example, AbstractInterfaceJsonConverter
            // is dropped while JsonWithInstClassNameConverter stays.
            JsonConverter[] converters = supportDeserialize
                ? ComplexDynamicObjectConverters.Where(o => o.CanWrite).ToArray()
                : SimpleDynamicObjectConverters.Where(o => o.CanWrite).ToArray();
            return JsonConvert.SerializeObject(obj, converters);
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <returns></returns>
        public static object Deserialize(string content, Type type)
        {
            // Null or empty text returns null without parsing.
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            JsonConverter[] readConverters = ComplexDynamicObjectConverters.Where(o => o.CanRead).ToArray();

            // The helper receives a callback that does a plain Json.NET deserialization with the
            // same read converters.
            object obj = KDJsonConverterHelper.ConvertHasContextPropObjct(content, type, readConverters, () =>
            {
                return JsonConvert.DeserializeObject(content, type, readConverters);
            });
            return obj;
        }

        public static T Deserialize<T>(string content) where T : class
        {
            if (string.IsNullOrEmpty(content))
            {
                // Empty content returns null, since T is constrained to a class.
                return default(T);
            }
            JsonConverter[] readConverters = ComplexDynamicObjectConverters.Where(o => o.CanRead).ToArray();
            object obj = KDJsonConverterHelper.ConvertHasContextPropObjct(content, typeof(T), readConverters, () =>
            {
                object oresult = JsonConvert.DeserializeObject(content, typeof(T), readConverters);
                return oresult;
            });
            // The helper's result is cast, so an object not of type T raises InvalidCastException.
            return (T)obj;
        }
    }
}
