/*
 * Declares third-party integration operations: signature checks, interface logging, mapping social
 * or app accounts to system users, storing channel parameters, and reading mobile settings.
 * Mappings are read through GetThirdUserMapInfo or GetKingdeeCloudAppUserMapInfo and written
 * through SaveThirdUserMap, all using ThirdSysUserInfo. The mobile standards config is read and
 * saved as one object.
 */
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Cvp;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 第三方系统维护相关操作
	/// </summary>
	public interface IThirdPartySystegaldeRo
	{
        /// <summary>
        /// 校验请求签名
        /// </summary>
        /// <param name="data">要校验的数据</param>
        ResultInfo VerifySignature(Context ctx, ThirdPartySystemInfo data);
		
        /// <summary>
        /// 写第三方系统接口日志信息
        /// </summary>
        ResultInfo WriteLog(Context ctx, ThridSysLogInfo data);

        /// <summary>
        /// 获取第三方用户信息列表
        /// </summary>
        XTResultData<ThirdSysUserInfo> GetThirdUserInfo(Context ctx, ThirdSysUserRequest param);

        /// <summary>
        /// 根据AF的用户信息([社交账号]、微信公众号openid)，获取系统的用户信息
        /// </summary>
        ResultInfo<List<ThirdSysUserInfo>> GetThirdUserMapInfo(Context ctx, ThirdSysUserInfo userInfo);

        /// <summary>
        /// 根据AF的用户信息([企业账号]、应用ID)，获取系统的用户信息
        /// </summary>
        ResultInfo<List<ThirdSysUserInfo>> GetKingdeeCloudAppUserMapInfo(Context ctx, ThirdSysUserInfo userInfo);

        /// <summary>
        /// 存储与第三方系统通道升级相关的系统参数至指定单据类型
        /// </summary>
        void SaveSysParamter(Context ctx, CvpCreateSetting cvp, string formId, List<string> keys);

        /// <summary>
        /// 保存社交账户与系统用户映射关系
        /// </summary>
        ResultInfo SaveThirdUserMap(Context ctx, ThirdSysUserInfo userInfo);

        /// <summary>
        /// 获取管理移动管理系统的ip端口
        /// </summary>
        MobileManagerUrl GetManagerUrl(Context ctx);

        /// <summary>
        /// 根据系统类型获取用户列表，OpenID列表
        /// </summary>
        /// <param name="platformType">系统类型</param> 
        List<string> GetUserOpenIdList(Context ctx, BOSEnums.ThirdPlatformType platformType);

        /// <summary>
        /// Returns the whole config object, the same type that the save call below takes.
        /// </summary>
        MobileStandardsIntegrationConfig GetMobileStandardsIntegrationConfig(Context ctx);

        /// <summary>
        /// Saves the config as a whole and reports the outcome through ResultInfo.
        /// </summary>
        ResultInfo SaveMobileStandardsIntegrationConfig(Context ctx, MobileStandardsIntegrationConfig config);
	}
}
