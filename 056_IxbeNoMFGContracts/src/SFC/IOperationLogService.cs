using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 执行操作日志接口
    /// </summary>
    [ServiceContract]
    public interface IOperationLogService
    {
        /// <summary>
        /// 执行操作
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void WriteLog(Context ctx, string formId, object billId, string type, string content);
    }
}
