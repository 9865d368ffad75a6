/*
 * Login, logout, token and account checks are forwarded to the login service. Each method opens an
 * ILoginService by server URL, makes one call and closes the service in a finally block. The URL
 * comes from ctx.ServerUrl in most methods. IsModifyPwd, CheckCPUserExists,
 * RecordUserLoginSituation and Login take it as an explicit serverUrl argument instead.
 * LoginForMobileDevice builds a LoginInfo from plain arguments and hands it to Login. On success
 * it marks the returned context as a mobile client. The class holds no state, so every call opens
 * its own service.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Performance.Common;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
    public class LoginServiceHelper
    {
        /// <summary>
        /// 获取認證方式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DynamicObject GetAuthenticationMethods(Context ctx)
        {
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.GetAuthenticationMethods(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The service is located by the serverUrl argument, not by ctx.ServerUrl. ctx is still
        /// passed through to the service along with the account ID and user name.
        /// </summary>
        public static bool IsModifyPwd(Context ctx, string serverUrl, int acctID, string username)
        {
            ILoginService service = ServiceFactory.GetLoginService(serverUrl);
            try
            {
                return service.IsModifyPwd(ctx, acctID, username);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// As with IsModifyPwd, serverUrl only selects the service; ctx and the user name go to
        /// CheckCPUserExists.
        /// </summary>
        public static bool CheckCPUserExists(Context ctx, string serverUrl, string username)
        {
            ILoginService service = ServiceFactory.GetLoginService(serverUrl);
            try
            {
                return service.CheckCPUserExists(ctx, username);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 访问登录页时记录此次接入地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serverUrl"></param>
        public static void RecordUserLoginSituation(Context ctx, string serverUrl)
        {
            // serverUrl is used only to locate the service; the service call itself receives just
            // ctx.
            ILoginService service = ServiceFactory.GetLoginService(serverUrl);
            try
            {
                service.RecordUserLoginSituation(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 移动端调登录接口
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serverUrl"></param>
        /// <param name="acctID"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        /// <param name="appInfo"></param>
        /// <returns></returns>
        public static LoginResult LoginForMobileDevice(PerformanceContext ctx, string serverUrl, string acctID, string username, string password, MobileAppInfo appInfo, int lcid = 2052)
        {
            // The password is run through CipherText before it is placed in LoginInfo, so Login
            // never receives the string as passed in. Only the local parameter is reassigned; the
            // caller's variable is unchanged.
            password = ConfidentialDataSecurityUtil.CipherText(password);

            // This login uses the default authentication type and a ClientInfo of type Mobile.
            // lcid defaults to 2052 when omitted, and acctID is taken as a string here.
            LoginInfo loginInfo = new LoginInfo
            {
                AcctID = acctID,
                AuthenticateType = AuthenticationType.Default,
                Lcid = lcid,
                Password = password,
                Username = username,
                ClientInfo = new ClientInfo
                {
                    ClientType = ClientType.Mobile
                }
            };
            // The call goes through the public Login below, so it uses the same service lookup and
            // close path as any other login.
            LoginResult loginResult = Login(ctx, serverUrl, loginInfo);
            // For any result type other than Success, the result, including its context, is
            // returned untouched.
            if (loginResult.LoginResultType == LoginResultType.Success)
            {
                // 登录成功设置客户端类型【移动端】
                loginResult.Context.ClientType = ClientType.Mobile;
            }
            return loginResult;
        }

        /// <summary>
        /// 登录验证方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="serverUrl"></param>
        /// <param name="loginInfo"></param>
        /// <returns></returns>
        public static LoginResult Login(PerformanceContext ctx, string serverUrl, LoginInfo loginInfo)
        {
            ILoginService service = ServiceFactory.GetLoginService(serverUrl);
            try
            {
                // The result is read inside the try; the finally closes the service before the
                // result reaches the caller.
                return service.Login(ctx, loginInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 注销方法
        /// </summary>
        /// <param name="ctx"></param>
        public static void Logout(Context ctx)
        {
            // The service is located by ctx.ServerUrl, so the context being logged out must carry
            // the server URL.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                service.Logout(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 验证登录信息是否完整
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="loginInfo"></param>
        /// <returns></returns>
        public static LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo)
        {
            // The LoginInfo is handed to the service as is; the returned LoginResult is not
            // inspected here.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.CheckLoginInfo(ctx, loginInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断是否要求修改密码（用于单点登录）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="loginInfo"></param>
        /// <param name="verifyPasswordInfo"></param>
        /// <returns></returns>
        public static LoginResult CheckLoginInfo(Context ctx, LoginInfo loginInfo, VerifyPasswordInfo verifyPasswordInfo)
        {
            // This overload adds VerifyPasswordInfo and otherwise follows the same lookup, call
            // and close path as the two-argument version.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.CheckLoginInfo(ctx, loginInfo, verifyPasswordInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取管理员参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static AdminParamConfig GetAdminParaConfig(Context ctx)
        {
            // The config object comes straight from the service without further processing.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.GetAdminParaConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取统一体系下组织间交互接入地址
        /// </summary>
        /// <returns></returns>
        public static string GetIsLoginAddrChange(Context ctx)
        {
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.GetIsLoginAddrChange(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 同步时区到Context
        /// </summary>
        public static void SetContextTimeZone(Context ctx)
        {
            // Nothing is returned; any change made by the service is carried on the ctx instance
            // passed in.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                service.SetContextTimeZone(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 判断令牌是否有效
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static bool IsValidToken(Context ctx, string token)
        {
            // The token string is forwarded unchanged, and the service's boolean answer is
            // returned directly.
            ILoginService service = ServiceFactory.GetLoginService(ctx.ServerUrl);
            try
            {
                return service.IsValidToken(ctx, token);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
