// Deploy contract: the host proxy service beside the deploy agent (outside this program, net.tcp, address from the
// setting WebHost.ProxyManagementServiceURL / appSettings "ProxyManagementServiceURL").
using System.ServiceModel;

namespace Kingdee.BOS.DeployService.Contract
{
    [ServiceContract]
    public interface IHostProxy
    {
        /// <summary>重启托管的管理服务</summary>
        [OperationContract]
        void RestartHostProxy();
    }
}
