/*
 * Declares a one-operation WCF contract that returns report data for an API parameter string,
 * reporting errors as ServiceFault.
 */
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
    [RpcServiceError]
    [ServiceContract]
    public interface ISoldeRelAPIService
    {
        /// <summary>
        /// 取得API提供的报表信息（内容或子集取数公式）
        /// </summary>
        /// <returns>取得报表数据，成功则返回类似:1+2x3ytest.DocumentElement.btest，如果为
        /// 符合就返回*****否则为空或提示为其他的错误信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetReportData(Context ctx, string strApiParam);
    }
}
