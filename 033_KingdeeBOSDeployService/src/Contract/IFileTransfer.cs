// Deploy contract: file transfer service of the deploy agent (outside this program, address from appSettings
// "FileTransferServiceURL"). The deploy service only hands the proxy out; no operation is called here.
using System.ServiceModel;

namespace Kingdee.BOS.DeployService.Contract
{
    [ServiceContract]
    public interface IFileTransfer
    {
    }
}
