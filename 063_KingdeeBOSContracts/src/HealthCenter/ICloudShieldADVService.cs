using System;
using System.Collections.Generic;

using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// Controls whether the cloud shield detection advertisement is shown and supplies the items it
    /// lists. This interface carries no WCF contract attributes.
    /// </summary>
    public interface ICloudShieldADVService
    {
        /// <summary>
        /// 获取是否显示云盾检测广告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Boolean IsShowCloudShieldADV(Context ctx);

        /// <summary>
        /// 获取检测项数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        List<CloudShieldADVServiceItem> GetDetectionItemInfo(Context ctx);

        /// <summary>
        /// 更新是否显示云盾检测广告
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        Boolean UpdateShowCloudShieldStatus(Context ctx);
    }
}
