/*
 * Declares a WCF service contract with two summary-report queries that share one method name.
 * Every operation lists ServiceFault as its fault contract.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface IKDSAmbService
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObjectCollection GetSummaryReportData(Context ctx, DynamicObjectType dynType, Dictionary<string, Tuple<Int64, Int64>> columnAndItemMap, AmbSummaryReportParam param);

        /// <summary>
        /// WCF operation names must be unique, so this overload is published as
        /// GetSummaryReportDataTable and returns a DataTable.
        /// </summary>
        [OperationContract(Name = "GetSummaryReportDataTable")]
        [FaultContract(typeof(ServiceFault))]
        System.Data.DataTable GetSummaryReportData(Context ctx, AmbSummaryReportParam param);
    }

}
