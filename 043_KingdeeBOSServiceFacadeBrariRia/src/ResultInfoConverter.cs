/*
 * Newtonsoft.Json converter for ResultInfo and its direct subclasses, which reads objects through
 * the inherited ReadJsonWithObjectPrivateProp helper.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using System;

namespace Kingdee.BOS.ServiceFacade.BrariRia
{
    /// <summary>
    /// Json序列化 ResultInfo对象绕过构造函数 使用setter属性（Json绕过构造函数构造会导致数据无法正常返回）
    /// </summary>
    [Obsolete("by common jsonConverter.")]
    public class ResultInfoConverter : KDEntityBaseJsonConverter
    {
        public override bool CanConvert(Type valueType)
        {
            // Only the immediate base type is checked, so ResultInfo<T> and QueryResultInfo match
            // but a class derived two levels down does not.
            return valueType == typeof(ResultInfo) || valueType.BaseType == typeof(ResultInfo);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var result = ReadJsonWithObjectPrivateProp(reader, objectType, existingValue, serializer);
            return result;
        }
    }
}
