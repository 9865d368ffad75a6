using Kingdee.BOS;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.PLN
{
    /// <summary>
    /// 预测销售出库冲销方案服务
    /// </summary>
    public interface IWriteOffSchemeService
    {
        /// <summary>
        /// 保存默认的业务复合方案Id
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void SaveDefaultSchemeId(Context ctx,long schemaId);

        /// <summary>
        /// 获取默认的业务复合方案Id
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        long GetDefaultSchemeId(Context ctx);
    }
}
