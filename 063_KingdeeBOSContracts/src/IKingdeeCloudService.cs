using System;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// AlleTra可释放服务的通用接口
    /// 用于提供系统自身功能相关的方法接口
    /// </summary>
    public interface IKingdeeCloudService
    {
        /// <summary>
        /// 获取被注册用户激活类型
        /// </summary>
        /// <param name="productInstanceId">产品实例标识</param>
        /// <returns>激活类型：试用/正式</returns>
        ResultInfo<Int32> GetRegUserActivateType(Context ctx, String productInstanceId);
    }
}
