/*
 * Bridges the system to third-party platforms through IThirdPartySystegaldeRo: signature checks,
 * call logging, user lookup and mapping, cell settings, and mobile platform configuration. Each
 * static method obtains the service from ServiceFactory for the given context, forwards its
 * arguments unchanged and releases the service in finally. The first seven methods also catch any
 * exception and throw it again, so the caller still sees the failure after the finally block has
 * closed the service; the last three have no catch block. The ThirdSysUserInfo type carried in the
 * results of GetThirdUserInfo and GetThirdUserMapInfo is also what GetThirdUserMapInfo and
 * SaveThirdUserMap accept.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Cvp;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 第三方系统集成服务
    /// </summary>
    public class ThirdPartySystegaldeRoHelper
    {
        /// <summary>
        /// 验证签名
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="data">签名数据.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo VerifySignature(Context ctx, ThirdPartySystemInfo data)
        {
            // The service is acquired outside the try, so a failure here skips both the catch and
            // the finally.
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // The ResultInfo is passed back as is; the helper draws no conclusion from it
                // about whether the signature matched.
                return r.VerifySignature(ctx, data);
            }
            catch (Exception ex)
            {
                // The caught exception object is thrown again; the finally block then closes the
                // service while the exception travels to the caller.
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 第三方接口调用日志
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="data">日志数据.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo WriteLog(Context ctx, ThridSysLogInfo data)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // The log record is forwarded unchanged and the outcome returned as is; the helper
                // writes nothing itself.
                return r.WriteLog(ctx, data);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取第三方系统用户信息
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="param">查询请求参数.</param>
        /// <returns>ResultInfo.</returns>
        public static XTResultData<ThirdSysUserInfo> GetThirdUserInfo(Context ctx, ThirdSysUserRequest param)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // Unlike the other lookups, this one returns XTResultData rather than ResultInfo,
                // so callers read its result through that type.
                return r.GetThirdUserInfo(ctx, param);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 保存单据单元格配置
        /// </summary>
        /// <param name="ctx">上下文.</param>
        /// <param name="cvp">CellSetting.</param>
        /// <param name="formId">FormId.</param>
        /// <param name="keys">已存在的fieldKey.</param>
        public static void SaveSysParamter(Context ctx, CvpCreateSetting cvp, string formId, List<string> keys)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // cvp, formId and keys go to the service in this order. Nothing is returned, so a
                // failure can reach the caller only as an exception.
                r.SaveSysParamter(ctx, cvp, formId,keys);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 查询系统用户与第三方系统用户映射关系.
        /// </summary>
        /// <param name="ctx">上下文.</param>
        /// <param name="userInfo">用户信息.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo<List<ThirdSysUserInfo>> GetThirdUserMapInfo(Context ctx, ThirdSysUserInfo userInfo)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // A ThirdSysUserInfo serves both as the query here and as the record to store in
                // SaveThirdUserMap, so an object read here has the type needed for saving.
                return r.GetThirdUserMapInfo(ctx, userInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 保存系统用户与第三方系统用户映射关系.
        /// </summary>
        /// <param name="ctx">上下文.</param>
        /// <param name="userInfo">用户信息.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo SaveThirdUserMap(Context ctx, ThirdSysUserInfo userInfo)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                return r.SaveThirdUserMap(ctx, userInfo);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取移动端管理链接信息.
        /// </summary>
        /// <param name="ctx">上下文.</param>
        /// <returns>MobileUrl.</returns>
        public static MobileManagerUrl GetManagerUrl(Context ctx)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // The service's MobileManagerUrl object is returned directly, and nothing is
                // cached between calls.
                return r.GetManagerUrl(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取第三方系统用户OpenID（用于消息推送）.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="platformType">第三方系统类型.</param>
        /// <returns></returns>
        public static List<string> GetUserOpenIdList(Context ctx, BOSEnums.ThirdPlatformType platformType)
        {
            // From here on the methods have no catch block, so exceptions propagate uncaught while
            // finally still closes the service.
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // The enum value is forwarded unchanged, and the list is returned without any
                // filtering or deduplication by the helper.
                return r.GetUserOpenIdList(ctx, platformType);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 获取云端移动化平台配置.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <returns>MobileStdIntConfig.</returns>
        public static MobileStandardsIntegrationConfig GetMobileStandardsIntegrationConfig(Context ctx)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                // This returns the same config type that SaveMobileStandardsIntegrationConfig
                // accepts, so a caller can read the config, change it and pass it back to be
                // saved.
                return r.GetMobileStandardsIntegrationConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }

        /// <summary>
        /// 保存云端移动化平台配置.
        /// </summary>
        /// <param name="ctx">当前登录上下文.</param>
        /// <param name="config">MobileStdIntConfig.</param>
        /// <returns>ResultInfo.</returns>
        public static ResultInfo SaveMobileStandardsIntegrationConfig(Context ctx, MobileStandardsIntegrationConfig config)
        {
            IThirdPartySystegaldeRo r = ServiceFactory.GetService<IThirdPartySystegaldeRo>(ctx);
            try
            {
                return r.SaveMobileStandardsIntegrationConfig(ctx, config);
            }
            finally
            {
                ServiceFactory.CloseService(r);
            }
        }
    }
}
