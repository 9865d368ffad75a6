using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.MC.Contracts
{
    /// <summary>
    /// 管理中心的软件包服务（部署服务 Kingdee.BOS.DeployService.DeployerService 实现它）。
    /// 只列出调用方用到的操作。
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IPackageService
    {
        /// <summary>写软件包日志（bToLogFile 时也写入日志文件）</summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WritePackageLog(Context ctx, string prdPkgId, string operationId, string logDescription, string extPkgId = null, bool bToLogFile = false);
    }
}
