/*
 * Declares an empty class carrying service-contract and RPC-error attributes; it defines no
 * operations.
 */
using System.ServiceModel;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Core;

namespace Kingdee.BOS.Workflow.Contracts
{
    [ServiceContract]
    [RpcServiceError]
    public class INotifyService
    {
    }
}
