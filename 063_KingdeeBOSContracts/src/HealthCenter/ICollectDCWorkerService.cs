/*
 * Declares a ServiceContract for storing and reading data center table-size snapshots, held as
 * DataCenteTableSizeInfoCollection objects. Every call takes a management context, mgCtx. Writes
 * return ResultInfo and reads return the collections.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [RpcServiceError]
    [ServiceContract]
    public interface ICollectDCWorkerService
    {


        /// <summary>
        /// Batch form: a list of collections goes in and one ResultInfo covers the whole call.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo AddTopTableSizeInfo(Context mgCtx, List<DataCenteTableSizeInfoCollection> dcTableSizeList);
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo AddTopTableSizeInfo(Context mgCtx, DataCenteTableSizeInfoCollection dcTableSizeInfoCollection);

        /// <summary>
        /// Looks up one data center by its string id. The overload below takes a list of ids and
        /// returns a list.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DataCenteTableSizeInfoCollection GetDataCenterTableSizeCollection(Context mgCtx, string dataCenterId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DataCenteTableSizeInfoCollection> GetDataCenterTableSizeCollection(Context mgCtx, List<string> dataCenterIds);

        /// <summary>
        /// Selects collections by host id instead of data center id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<DataCenteTableSizeInfoCollection> GetDataCenterTableSizeCollectionByHostId(Context mgCtx, string hostId);

       
    }
}
