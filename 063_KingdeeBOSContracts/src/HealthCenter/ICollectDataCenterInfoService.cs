/*
 * Declares a ServiceContract for recording collected DataCenterCollectInfo entries, one at a time
 * or as a list, and querying them back. Results come either as a collection over a time window or
 * as a keyed result dictionary, selected by data center ids or by one host id.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// 搜集数据中心服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface ICollectDataCenterInfoService
    {


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo AddCollectedDataCenterInfo(Context mgCtx, DataCenterCollectInfo dcCollectInfo);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo AddCollectedDataCenterInfoList(Context mgCtx,List<DataCenterCollectInfo> dcCollectInfoList);


        /// <summary>
        /// startTime and endTime bound the window being queried. timeSpanType defaults to 1 when
        /// omitted.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataCenterCollectResultCollection<DataCenterCollectInfo> GeTimeSpanDataCenterInfoCollection(Context mgCtx, List<string> dataCenterIds, DateTime startTime, DateTime endTime, int timeSpanType = 1);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataCenterCollectResultDict<DataCenterCollectInfo> GeDataCenterInfoResult(Context mgCtx, List<string> dataCenterIds);


        /// <summary>
        /// Returns the same dictionary result as the id-based query, but the data centers are
        /// chosen by host id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataCenterCollectResultDict<DataCenterCollectInfo> GeDataCenterInfoResultByHostId(Context mgCtx, string hostId);


    }
}
