using System;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Lic;


namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// 授权服务
    /// </summary>
    public interface ILicenseService
    {
        #region 授权服务
        /// <summary>
        /// 获取授权的类型
        /// </summary>
        /// <param name="tenantId">账套ID</param>
        /// <returns></returns>
        ResultInfo<LicenseTypeInfo> GetLicenseType(String tenantId);

        /// <summary>
        /// 通过上下文获取授权的类型
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        ResultInfo<LicenseTypeInfo> GetLicenseType(Context ctx);

        /// <summary>
        /// 获取水印的文字
        /// 对于旗舰版、简约版，只加载“授权类型-账套部署数量”的水印；
        /// 授权模式是排他、并发；
        /// 授权类型是经销、私训、演示、培训；
        /// 1、如果部署类型是私有云或者是混合云，则为空 
        /// 2、如果仅授权了云端账套，本地账套为空，则加载“授权类型-授权账套数量”的水印
        /// 3、如果本地账套和云端账套均授权，则加载“授权类型-本地账套授权数量-云端账套授权数量”的水印
        /// 1、经销-20-0 1、经销-20-3
        /// 2、私训-40-0 2、私训-40-3
        /// 3、演示-5-0 3、演示-5-3
        /// 4、培训-10-0 4、培训-10-3
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        String GetWatermarkLicText(Context ctx);
        #endregion
    }
}
