/*
 * Declares a ServiceContract with one operation, Add, which takes a HealthAssessmentResult under
 * the management context and reports the outcome as a ResultInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [RpcServiceError]
    [ServiceContract]
    public interface IITAssessmentItemResultServie
    {


         [OperationContract]
         [FaultContract(typeof(ServiceFault))]
         ResultInfo Add(Context mgCtx, HealthAssessmentResult healthAssessmentResult);
    }
}
