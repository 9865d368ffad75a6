using Kingdee.BOS;
using IxbeNo.MFG.SFS.Common.Core;
using IxbeNo.MFG.SFS.Common.Core.ReturnValue;

namespace IxbeNo.MFG.Contracts.SFS
{
    /// <summary>
    /// Calls to external SFS applications. These methods carry no OperationContract attribute, so
    /// they are not WCF operations. Use InnerCallExecute for internal calls that pass their own
    /// value as requestId. Both methods default the description to an empty string.
    /// </summary>
    public interface ISFSApiExecuteService
    {
        /// <summary>
        /// 执行调用SFS外部应用程序 方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="jsonParam"></param>
        /// <param name="apiName"></param>
        /// <param name="requestId"></param>
        /// <param name="apiDescritpion"></param>
        /// <returns></returns>
        SFSReturnInfo<SFSDefaultResult> Execute(Context ctx, string jsonParam, string apiName, string requestId, string apiDescritpion = "");

        /// <summary>
        /// 执行调用SFS外部应用程序 方法(内部调用 可以传自定义值作为requestId)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="jsonParam"></param>
        /// <param name="apiName"></param>
        /// <param name="requestId"></param>
        /// <returns></returns>
        SFSInnerReturnInfo<SFSDefaultResult> InnerCallExecute(Context ctx, string jsonParam, string apiName, string requestId, string apiDescription = "");
    }
}
