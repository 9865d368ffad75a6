using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 自动生成领域行业数据服务
    /// </summary>
    [RpcServiceError()]
    [ServiceContract()]
    public interface IDomainIndustryDateService
    {
        /// <summary>
        /// 获取场景行业数据 
        /// </summary>
        /// <param name="ctx">上下文</param>
        void GetIndustryInfo(Context ctx);

        /// <summary>
        /// 获取领域数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        void GetDomainInfo(Context ctx);
    }
}
