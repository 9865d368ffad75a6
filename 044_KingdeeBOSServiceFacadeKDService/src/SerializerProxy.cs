/*
 * Converts service parameters and return values to and from JSON text through KDObjectConverter;
 * Deserialize needs the target type to rebuild the object.
 */
using System;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.BusinessOperation
{
    /// <summary>
    /// 服务参数与返回值的序列化（JSON，KDObjectConverter）
    /// </summary>
    public class SerializerProxy
    {
        public string Serialize(object value)
        {
            return KDObjectConverter.SerializeObject(value);
        }

        public object Deserialize(string value, Type type)
        {
            return KDObjectConverter.DeserializeObject(value, type);
        }
    }
}
