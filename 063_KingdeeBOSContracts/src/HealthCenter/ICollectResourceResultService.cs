/*
 * Declares a ServiceContract for a key-value store of collected resource results, where each value
 * sits under a category key and a key. Writers add single pairs, whole dictionaries or
 * CollectResourceKeyValue lists. Readers fetch one value, a list matched by keys, or a
 * key-to-value map. Clear takes only a context and an end DateTime.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [RpcServiceError]
    [ServiceContract]
    public interface ICollectResourceResultService
    {


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Clear(Context mgContext, DateTime endDateTime);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddKeyValues(Context mgContext, List<CollectResourceKeyValue> resourceKeyValues);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddKeyValue(Context mgContext, string cateorykey, string key, string value);

        /// <summary>
        /// Values are typed object on this write, but the read methods return them as string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void AddKeyValues(Context mgContext, string cateorykey, Dictionary<string, object> keyValues);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetKeyValue(Context mgContext, string cateorykey, string key);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<CollectResourceKeyValue> GetKeyValues(Context mgContext, List<CollectResourceKeyValue> keys);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetValuesByKeys(Context mgContext, string cateorykey, string[] keys);
    }
}
