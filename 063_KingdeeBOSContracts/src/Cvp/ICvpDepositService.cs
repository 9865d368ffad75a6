using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.Cvp
{
    /// <summary>
    /// Cvp保证金服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface ICvpDepositService
    {
        /// <summary>
        /// 根据输入参数生成保证金信息
        /// </summary>
        /// <returns></returns>
        /// <param name="ctx"></param>
        /// <param name="arg"></param>
        CvpSaveDepositResult CreateDepositInfo(Context ctx, CvpDepositArgs arg);

        /// <summary>
        /// 根据保证金主键获取保证金金额
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="depositId"></param>
        string GetDepositValue(Context ctx,string depositId);
    }
}
