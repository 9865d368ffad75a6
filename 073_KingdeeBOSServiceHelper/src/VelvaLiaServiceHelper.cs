/*
 * Gives static, context-bound entry points for the VelvaLia integration. They cover access info
 * and its initialisation, authentication and auth codes, user mapping, configuration saves,
 * licence and QR code queries, report uploads and to-do setup. Each service helper asks
 * ServiceFactory for an IVelvaLiaService, or an IQRCodeService for the QR calls. It forwards its
 * arguments unchanged, returns the result, and closes the service in a finally block, so the
 * service is released on return or on exception. GetKingdeeHubUrl is the one method that opens no
 * service; it builds a login URL from KDConfiguration values. The class has no fields, so calls
 * share no state beyond what the services and configuration hold.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.VelvaliaAccess;
using Kingdee.BOS.Core.VelvaLia;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Web;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 云之家中控系统服务帮助类
    /// </summary>
    public static class VelvaLiaServiceHelper
    {
        /// <summary>
        /// 获取云之家接入信息
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <returns>
        /// 云之家接入信息
        /// </returns>
        public static VelvaLiaInfo GetVelvaLiaInfo(Context ctx)
        {
            // The try starts only after GetService returns, so a failure to obtain the service
            // throws straight to the caller with nothing to close. The service helpers below
            // repeat this shape.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // The return expression is evaluated before the finally block runs. The service is
                // therefore closed after the result is in hand and before that result reaches the
                // caller.
                return service.GetVelvaLiaInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 初始化云之家接入信息
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <returns>
        /// 成功，返回 <see cref="Kingdee.BOS.Core.VelvaLia.VelvaLiaInfo"/> 失败，返回<see cref="Kingdee.BOS.BusinessEntity.ResultInfo{Kingdee.BOS.Core.VelvaLia.VelvaLiaInfo}"/>
        /// </returns>
        public static ResultInfo<VelvaLiaInfo> Initialize(Context ctx)
        {
            // Whatever ResultInfo the service builds is handed back unchanged. This wrapper
            // neither inspects it nor retries.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.Initialize(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 云之家认证
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="userName">登录名</param>
        /// <param name="password">密码</param>
        /// <returns>
        /// 认证成功，返回<see cref="Kingdee.BOS.Core.VelvaLia.VelvaLiaAuthResult"/> 认证失败，返回<see cref="Kingdee.BOS.BusinessEntity.ResultInfo{Kingdee.BOS.Core.VelvaLia.VelvaLiaAuthResult}"/>
        /// </returns>
        public static ResultInfo<VelvaLiaAuthResult> Authentication(Context ctx, string userName, string password)
        {
            // userName and password go to the service exactly as given. They are not trimmed,
            // checked or stored here.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.Authentication(ctx, userName, password);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 检验手机好是否已经注册
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="phone">手机号</param>
        /// <param name="type">0</param>
        /// <returns>
        /// 成功返回<see cref="Kingdee.BOS.Core.VelvaLia.VelvaLiaUserExist"/>失败返回<see cref="Kingdee.BOS.BusinessEntity.ResultInfo{Kingdee.BOS.Core.VelvaLia.VelvaLiaUserExist}"/>
        /// </returns>
        public static ResultInfo<VelvaLiaUserExist> CheckUserExist(Context ctx, string phone, int type)
        {
            // type is passed through unchanged. This wrapper gives it no meaning and applies no
            // range check.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.CheckUserExist(ctx, phone, type);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 申请一个企业的应用实例密钥对。
        /// </summary>
        /// <param name="prod_inst_code">产品应用实例编码</param>
        public static ResultInfo<VelvaLiaKeyResult> GetKey(Context ctx, string prod_inst_code)
        {
            // prod_inst_code is the only input besides the context. The same code is also taken by
            // GetProductInstanceInfo and GetOpenIds.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetKey(ctx, prod_inst_code);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取云之家应用实例
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        /// <param name="prod_inst_code">产品应用实例编码</param>
        public static ResultInfo<ProductInstanceInfo> GetProductInstanceInfo(Context ctx, string prod_inst_code)
        {
            // This overload sends an explicit prod_inst_code; the overload below sends only the
            // context.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetProductInstanceInfo(ctx, prod_inst_code);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取云之家应用实例
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        public static ResultInfo<ProductInstanceInfo> GetProductInstanceInfo(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetProductInstanceInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存人员映射关系
        /// </summary>
        public static void SaveUserMap(Context ctx, UserMapInfo userInfo)
        {
            // Returns nothing, so a failed save can surface only as an exception from the service.
            // That exception passes to the caller after the finally block has closed the service.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                service.SaveUserMap(ctx, userInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过userid获取云之家和金蝶云映射userid
        /// </summary>
        public static List<UserMapInfo> GetAlleTraUserByUserId(Context ctx, UserMapInfo userMapInfo)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Both mapping lookups take a whole UserMapInfo as the query. Which of its fields
                // count is decided by the service, and the list is returned as the service gives
                // it.
                return service.GetAlleTraUserByUserId(ctx, userMapInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据user_id和openid获取映射关系
        /// </summary>
        public static List<UserMapInfo> GetAlleTraUserByUserIdAndOpenId(Context ctx, UserMapInfo userMapInfo)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetAlleTraUserByUserIdAndOpenId(ctx, userMapInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取openid
        /// </summary>
        public static ResultInfo<OpenIdResult> GetOpenIds(Context ctx, string prod_inst_code, string[] uids)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // uids is forwarded as the same array reference. This wrapper neither copies it
                // nor checks it for null or empty.
                return service.GetOpenIds(ctx, prod_inst_code, uids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取是否自动申请配置
        /// </summary>
        public static bool IsAutoConfigure(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // The flag is fetched from the service on every call. Nothing is cached, so
                // repeated checks each open and close a service.
                return service.IsAutoConfigure(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 是否自建云之家
        /// </summary>
        public static bool IsDefaultVelvaLia(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.IsDefaultVelvaLia(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新金蝶云和云之家用户映射关系
        /// </summary>
        public static ResultInfo UpdateVelvaLiaUserMap(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // This overload supplies no persons. The overload below passes a caller-built list
                // of UserMapInfo for the service to apply.
                return service.UpdateVelvaLiaUserMap(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 更新金蝶云和云之家用户映射关系
        /// </summary>
        public static ResultInfo UpdateVelvaLiaUserMap(Context ctx, List<UserMapInfo> persons)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.UpdateVelvaLiaUserMap(ctx, persons);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 通过企业登录账号和密码获取AuthCode
        /// </summary>
        public static ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, string userName, string password, string target_id = "")
        {
            // Leaving out target_id makes a call with two strings after ctx bind to the obsolete
            // access_token overload instead. C# prefers the candidate that needs no default
            // argument. To land here, pass target_id explicitly.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetAuthCode(ctx, userName, password, target_id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取AuthCode
        /// </summary>
        [Obsolete("GetAuthCode is Obsolete,Use GetAuthCode(Context ctx, AuthCodeRequest msg)")]
        public static ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, string access_token, string target_id = "")
        {
            // Marked Obsolete, so callers get a compiler warning. The attribute names the
            // AuthCodeRequest overload below as the replacement; that overload forwards one
            // request object instead of loose strings.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetAuthCode(ctx, access_token, target_id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取AuthCode
        /// </summary>
        public static ResultInfo<AuthCodeResult> GetAuthCode(Context ctx, AuthCodeRequest msg)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.GetAuthCode(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 通过云之家uid获取authcode
        /// </summary>
        public static ResultInfo<AuthCodeResult> GetAuthCodeByUid(Context ctx, AuthCodeMsg msg)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Takes an AuthCodeMsg, a different type from the AuthCodeRequest used by
                // GetAuthCode, and calls a separately named service method.
                return service.GetAuthCodeByUid(ctx, msg);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取金蝶云盒子url
        /// </summary>
        /// <param name="redirect_uri">回调url</param>
        public static string GetKingdeeHubUrl(string auth_code, string redirect_uri = "", string redirect_page = "")
        {
            // A null, empty or whitespace-only redirect_uri is replaced by the configured
            // KingdeeHubRedirectUri. Any other value is kept as passed, so the caller's value wins
            // over configuration.
            redirect_uri = ObjectUtils.IsNullOrEmptyOrWhiteSpace(redirect_uri) ? KDConfiguration.Current.KingdeeHubRedirectUri : redirect_uri;
            // TrimEnd removes every trailing slash from MCloudOpenAPI before the path is added.
            // The redirect_uri pair is always appended URL-encoded, redirect_page only when it is
            // not blank, and auth_code goes in as given. Example: base "B/", auth_code "x1",
            // redirect_uri "a b" and an empty redirect_page give
            // "B/auth/user/onelogin?auth_code=x1&redirect_uri=a+b".
            string url = string.Format("{0}/auth/user/onelogin?auth_code={1}{2}{3}", KDConfiguration.Current.MCloudOpenAPI.TrimEnd('/'), auth_code, string.Format("&redirect_uri={0}", HttpUtility.UrlEncode(redirect_uri)), ObjectUtils.IsNullOrEmptyOrWhiteSpace(redirect_page) ? string.Empty : string.Format("&redirect_page={0}", HttpUtility.UrlEncode(redirect_page)));
            // No Context is used and no service is opened here. auth_code is not checked, and
            // string.Format turns a null auth_code into an empty value in the URL.
            return url;
        }

        /// <summary>
        /// 校验auth_code有效性
        /// </summary>
        /// <param name="client_id">商业伙伴id</param>
        /// <param name="client_secret">商业伙伴秘钥</param>
        /// <param name="auth_code">用户授权码</param>
        public static ResultInfo<AuthCodeValidationResult> ValidationAuthCode(Context ctx, string client_id, string client_secret, string auth_code)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // client_id, client_secret and auth_code go to the service together in one call.
                // Nothing here keeps them after the call.
                return service.ValidationAuthCode(ctx, client_id, client_secret, auth_code);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 查询租户（企业）有权限的元数据
        /// </summary>
        public static ResultInfo<CloudPassGetOrgsResult> GetKDCloudOrgs(Context ctx, string access_token)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Uses the access_token the caller passes in. Nothing here derives one from the
                // context.
                return service.GetKDCloudOrgs(ctx, access_token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存云之家相关配置信息
        /// </summary>
        [Obsolete("SaveConfig is Obsolete,Use SaveQUAVOVANConfig")]
        public static void SaveConfig(Context ctx,VelvaLiaInfo info)
        {
            // This overload is marked Obsolete and returns nothing. SaveQUAVOVANConfig returns a
            // ResultInfo, so callers can see a failed save.
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                service.SaveConfig(ctx,info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存云之家相关配置信息
        /// </summary>
        public static ResultInfo SaveQUAVOVANConfig(Context ctx, VelvaLiaInfo info)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Takes the same VelvaLiaInfo type that GetVelvaLiaInfo returns, so a value read
                // there can be edited and passed back here.
                return service.SaveQUAVOVANConfig(ctx, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存云之家账号、EID等配置信息到轻应用服务平台
        /// </summary>
        public static XTResultData<string> SaveConfigToLightMC(Context ctx, VelvaLiaConfig info)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Uses VelvaLiaConfig rather than VelvaLiaInfo and returns an XTResultData<string>
                // rather than a ResultInfo. Success must be read from that type.
                return service.SaveConfigToLightMC(ctx, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 设置数据中心
        /// </summary>
        public static bool SetMobileDataCenter(Context ctx, string dbid, string tenantId = "")
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // tenantId defaults to an empty string when omitted and is forwarded as is. The
                // bool is the service's answer, unchecked here.
                return service.SetMobileDataCenter(ctx, dbid, tenantId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 数据交换平台获取token
        /// </summary>
        public static ReportResult<Token> GetToken(Context ctx, VelvaLiaReportConnInfo conninfo)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // The ReportResult<Token> is returned as is. SaveERPEnvironmentInfo and
                // SaveAcctInfo below take token and key as plain strings, and nothing in this
                // class pulls them from this result, so the caller must supply both.
                return service.GetToken(ctx, conninfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 保存环境信息
        /// </summary>
        public static ReportResult<string> SaveERPEnvironmentInfo(Context ctx, ERPEnvironmentInfo erpinfo, string token, string key)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Environment info, token and key are forwarded unchanged. This wrapper adds no
                // check that the token is present.
                return service.SaveERPEnvironmentInfo(ctx, erpinfo, token, key);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 上传账套信息
        /// </summary>
        public static ReportResult<string> SaveAcctInfo(Context ctx, ERPAcctInfoEntity acctinfo, string token, string key)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                return service.SaveAcctInfo(ctx, acctinfo, token, key);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 上传业务信息
        /// </summary>
        public static ReportResult<string> UpLoadBusinessData(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Unlike the two uploads above, this takes no token or key, only the context.
                return service.UpLoadBusinessData(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取二维码
        /// </summary>
        public static QRResult<QRCoderResult> GetQRCode(Context ctx, QRCodeInfo codeinfo)
        {
            // The QR code helpers use IQRCodeService, not IVelvaLiaService, but they follow the
            // same open and close pattern.
            IQRCodeService service = ServiceFactory.GetService<IQRCodeService>(ctx);
            try
            {
                return service.GetQRCode(ctx,codeinfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
       /// <summary>
        /// 二维码回调
       /// </summary>
        public static bool QRCodeCallback(Context ctx, string ticket, string token)
        {
            IQRCodeService service = ServiceFactory.GetService<IQRCodeService>(ctx);
            try
            {
                // Returns the service's bool directly. ticket and token are forwarded unchanged.
                return service.QRCodeCallback(ctx, ticket, token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 按token查询二维码ticket
        /// </summary>
        public static QRResult<QRCoderResult> GetQRCodeTicket(Context ctx, string token)
        {
            IQRCodeService service = ServiceFactory.GetService<IQRCodeService>(ctx);
            try
            {
                // Looks up by token alone and returns the same QRResult<QRCoderResult> type as
                // GetQRCode.
                return service.GetQRCodeTicket(ctx, token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取云之家帐户下应用有效状态，以及在线或授权时间天数
        /// </summary>
        public static XTResultData<LightAppLicInfo<string>> GetLightAppLicInfo(Context ctx, List<string> appIds, string eid = "", string token = "")
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // The appIds list reference is forwarded as is. eid and token default to empty
                // strings when omitted and are passed through like any other value.
                return service.GetLightAppLicInfo(ctx, appIds, eid, token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 轻应用许可占用情况查询
        /// </summary>
        public static XTResultData<LightAppLicInfo<string>> GetLightAppLicOccupyInfo(Context ctx, LicOccupyParm param)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Shares its result type with GetLightAppLicInfo but takes all its criteria in one
                // LicOccupyParm object.
                return service.GetLightAppLicOccupyInfo(ctx, param);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 用户证书下载
        /// </summary>
        public static List<UserMapInfo> GetUsers(Context ctx, long[] userIds)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // userIds is forwarded as the same array. The result uses UserMapInfo, the same
                // type as the user-mapping lookups above.
                return service.GetUsers(ctx, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取SSOToken
        /// </summary>
        public static NormalResult<SSOToken> GetSSOToken(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Takes only the context. The SSOToken is wrapped in a NormalResult and returned
                // unchanged.
                return service.GetSSOToken(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);    
            }
        }

        /// <summary>
        /// 获取公众号二维码
        /// </summary>
        public static NormalResult<QUAVOVANCodeInfo> GetACQCode(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Takes only the context, and its NormalResult is returned without inspection.
                return service.GetACQCode(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 判断是否是统一待办
        /// </summary>
        public static bool IsStartUnifiedProcess(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Fetched from the service each time and not cached, like the other flag checks.
                return service.IsStartUnifiedProcess(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 初始化业务消息列表
        /// </summary>
        /// <param name="ctx">请求上下文</param>
        public static void InitBillConfigMsgList(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Returns nothing, so a failure here shows only as an exception. By contrast,
                // InitBillConfigMsg below sends one VelvaLiaUnitProBillInfo and returns a
                // ResultInfo.
                service.InitBillConfigMsgList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 初始化单据统一待办 消息列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="unitProBillInfo">统一待办实体</param>
        public static ResultInfo InitBillConfigMsg(Context ctx, VelvaLiaUnitProBillInfo unitProBillInfo)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // The ResultInfo for the single bill entity is returned unchanged for the caller
                // to check.
                return service.InitBillConfigMsg(ctx, unitProBillInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 初始化云之家协同云配置项
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void InitCollaborativeCloudConfig(Context ctx)
        {
            IVelvaLiaService service = ServiceFactory.GetService<IVelvaLiaService>(ctx);
            try
            {
                // Returns nothing. The service is still closed in the finally block if
                // initialisation throws.
                service.InitCollaborativeCloudConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
