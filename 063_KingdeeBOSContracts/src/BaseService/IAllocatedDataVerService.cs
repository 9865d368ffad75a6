using Kingdee.BOS.Core.BaseData;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts.BaseService
{
    /// <summary>
    /// 已分配数据版本版本服务
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IAllocatedDataVerService
    {
        /// <summary>
        /// 是否启用版本
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataFormId">基础资料ID</param>
        /// <param name="verType">版本类型 True：编辑;False:生效版 </param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        bool IsEnabledVer(Context ctx, string strBaseDataFormId,int verType);

        /// <summary>
        /// 生成版本本数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataFormId">基础资料ID</param>
        /// <param name="verType">版本类型 True：编辑;False:生效版 </param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo TransferToVer(Context ctx, string strBaseDataFormId, int verType);

        /// <summary>
        /// 判断是是否已经存在同步任务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataFormId">基础资料ID</param>
        /// <returns></returns>
        [OperationContract,FaultContract(typeof(ServiceFault))]
        bool IsExistsTransferToVerTask(Context ctx, string strBaseDataFormId);

        /// <summary>
        /// 根据主表单ID获取相关表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strBaseDataFormId">基础资料ID</param>
        /// <returns></returns>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        AllocatedDataTableInfo GetTableInfo(Context ctx, string strBaseDataFormId);
    }
}
