using System.ServiceModel;
using Kingdee.BOS;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 排产模型服务接口
    /// </summary>
    public interface ISchedulingModelService
    {
        /// <summary>
        /// 获取排产模型默认模型
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        DynamicObject GetDefaultSchedulingModel(Context ctx, long useOrgId);
    }
}
