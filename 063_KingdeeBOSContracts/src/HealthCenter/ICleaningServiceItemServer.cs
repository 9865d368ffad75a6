using Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// 清理服务项
    /// </summary>
    public interface ICleaningServiceItemServer
    {
        /// <summary>
        /// 获取所有清理服务项
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<CleaningServiceItem> GetCleaningServiceName(Context ctx);

        /// <summary>
        /// 根据内码获取清理服务项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        CleaningServiceItem GetCleaningServiceById(Context ctx, int id);

        /// <summary>
        /// 更新清理服务项
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdataClearingService(Context ctx, CleaningServiceItem model);
    }
}
