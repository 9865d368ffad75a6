using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 调用工作流服务: the contract ServiceFactory registers for
    /// Kingdee.BOS.Workflow.App.Core.WFService.InvokeWorkflowService; no caller in the tree names an operation of it.
    /// </summary>
    [ServiceContract, RpcServiceError]
    public interface IInvokeWorkflowService
    {
    }
}
