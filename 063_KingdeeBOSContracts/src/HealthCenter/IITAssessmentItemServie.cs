/*
 * Declares a ServiceContract that reads the health assessment catalogue through the management
 * context. It returns the indicator items plus two sets of HealthIndicatorScoreItem, one for
 * groups and one for all score items. None of the three reads takes a filter.
 */
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Contracts.InitImplementation;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [ServiceContract]
    [RpcServiceError]
    public interface IITAssessmentItemServie
    {
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorItem> GetAllAssessmentItems(Context mgCtx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorScoreItem> GetAllAssessmentGroupScoreItems(Context mgCtx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorScoreItem> GetAllAssessmentScoreItems(Context mgCtx);
    }
}
