/*
 * Read-only converter for concrete, non-array, non-COM classes marked with
 * JsonWithInstClassNameAttribute. CanConvert filters the type, and ReadJson hands the whole read
 * to the base helper ReadJsonWithInstClsObjectPrivateProp. Because CanWrite is false, writing goes
 * to the serializer's other converters or its default path.
 */
using System;
using Newtonsoft.Json;

namespace Kingdee.BOS.JSON
{
    public class InstWithClassNameConverter : KDEntityBaseJsonConverter
    {
        /// <summary>
        /// Passed as the exclusion list to HasReadConverter, so a read converter of these types is
        /// not counted as another claim on the type.
        /// </summary>
        private static Type[] excludeTypes = new Type[]
        {
            typeof(AbstractInterfaceJsonConverter),
            typeof(JsonWithInstClassNameConverter)
        };

        public override bool CanConvert(Type valueType)
        {
            bool canCvr =
                !valueType.IsAbstract
                && !valueType.IsInterface
                && !valueType.IsAutoClass
                && !valueType.IsCOMObject
                && !valueType.IsArray;

            // Types marked JsonSelfDeserializeAttribute are declined here;
            // SelfDeserializeConverter accepts exactly those. A true result from HasReadConverter
            // also makes this converter decline.
            bool cvrContinue = canCvr
                && KDJsonConverterHelper.HasClassAttribute(valueType, typeof(JsonWithInstClassNameAttribute))
                && !KDJsonConverterHelper.HasClassAttribute(valueType, typeof(JsonSelfDeserializeAttribute))
                && !KDJsonConverterHelper.HasReadConverter(valueType, this, excludeTypes);
            return cvrContinue;
        }

        public override object ReadJson(JsonReader reader, Type objectType,
            object existingValue, JsonSerializer serializer)
        {
            object targetObject = ReadJsonWithInstClsObjectPrivateProp(reader, objectType, existingValue, serializer);
            return targetObject;
        }

        public override bool CanRead
        {
            get { return true; }
        }
        public override bool CanWrite
        {
            get { return false; }
        }
    }
}
