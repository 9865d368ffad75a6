using System.ServiceModel;

using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core.Deploy;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 移动部署服务类
    /// </summary>
    [RpcServiceError]
    [ServiceContract]
    public interface IDeployMetaService
    {
        /// <summary>
        /// 保存部署元数据信息
        /// </summary>
        /// <param name="ctx"> 上下文 </param>
        /// <param name="deployMetaInfo"> 部署元数据信息 </param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Save(Context ctx, AbstractDeployMetaInfo deployMetaInfo);

        /// <summary>
        /// 获取部署元数据信息
        /// </summary>
        /// <param name="ctx"> 上下文 </param>
        /// <param name="modelTypeId"> 模式类别 </param>
        /// <param name="formId"> 表单标识 </param>
        /// <returns></returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        AbstractDeployMetaInfo Load(Context ctx, int modelTypeId, string formId);
    }
}
