/*
 * Handles WebApi login and logout. The public login entry points (user/password, app secret,
 * caller-supplied sign, encrypted passport) each build a LoginInfo and all converge on
 * ValidateLoginInfo. ValidateLoginInfo checks any pending verification code, runs the BOS login,
 * and enriches the resulting Context with service type, client address, current organization and
 * client type. It then registers that Context in CommonSession and in the current session's
 * AppContext, and tears down the caller's previous token session. Other services such as
 * DynamicForgaldeRo read KDContext.Session.AppContext, so a login or ValidateUserToken must come
 * before them; Logout undoes the registration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Kingdee.BOS.Authentication;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.ServiceHelper;

namespace Kingdee.BOS.WebApi.ServicesStub
{
    public class AuthService : KDBaseService
    {
        /// <summary>
        /// Session key under which a pending verification code is stored; ValidateLoginInfo reads
        /// it and removes it once it has been matched.
        /// </summary>
        private string VerificationCode = "VerificationCode";
        public AuthService(KDServiceContext context) : base(context) { }

        /// <summary>
        /// Integrated login with a plain password; ValidateLoginInfo encrypts it before the login
        /// call.
        /// </summary>
        public LoginResult ValidateUser(string acctID, string username, string password, int lcid = 2052)
        {
            var info = new LoginInfo()
            {
                PasswordIsEncrypted = false,
                Username = username,
                AcctID = acctID,
                Password = password,
                AuthenticateType = Authentication.AuthenticationType.Integrated,
                Lcid = lcid,
            };
            return ValidateLoginInfo("", info);
        }

        /// <summary>
        /// BOS登录接口
        /// </summary>
        /// <param name="acctID">数据中心ID</param>
        /// <param name="username">账号</param>
        /// <param name="appId">应用ID</param>
        /// <param name="appSecret">第三方登录密钥</param>
        /// <param name="lcid">地区语言ID</param>
        /// <returns></returns>
        public LoginResult LoginByAppSecret(string acctID, string username, string appId, string appSecret, int lcid = 2052)
        {
            // Milliseconds divided by 1000 gives whole seconds, e.g. 1700000000123 becomes
            // 1700000000. The same value is both signed and sent as Timestamp, so the two always
            // agree.
            var timestamp = DateTimeFormatUtils.CurrentTimeMillis() / 1000;
            string[] sa = new string[] { acctID, username, appId, appSecret, timestamp.ToString() };
            // The signature covers data center, user, app id, secret and timestamp, in that array
            // order; only the signature and app id travel in LoginInfo, not the secret itself.
            string signTemp = SHA1Util.GetSignature(sa);
            //LoginInfo是登录验证对象，第三方传入用户名、数据中心ID、应用ID、时间戳和签名字符串信息
            var info = new Authentication.LoginInfo()
            {
                PasswordIsEncrypted=false,
                Username = username,
                AcctID = acctID,
                Password = "888888",
                AuthenticateType = Authentication.AuthenticationType.AppSecret,
                AppId = appId,
                SignedData = signTemp,
                Timestamp = timestamp,
                Lcid = lcid,
            };

            return ValidateLoginInfo("", info);
        }

        //
        // 概要说明：BOS登录接口。
        // 参数：
        //      acctID：数据中心ID
        //      username：账号
        //      appId：应用ID
        //      timestamp：时间戳
        //      sign：签名字符串
        //      lcid：地区语言ID
        //
        public LoginResult LoginBySign(string acctID, string username, string appId, long timestamp, string sign, int lcid = 2052)
        {
            // Same shape as LoginByAppSecret, but the caller supplies the timestamp and signature
            // already computed instead of the secret.
            LoginInfo info = new LoginInfo()
            {
                PasswordIsEncrypted = false,
                Username = username,
                AcctID = acctID,
                Password = "888888",
                AuthenticateType = AuthenticationType.AppSecret,
                AppId = appId,
                SignedData = sign,
                Timestamp = timestamp,
                Lcid = lcid,
            };

            return ValidateLoginInfo("", info);
        }

        //
        // 概要说明：WebAPI已登录用户换取用户统一令牌，从而可以多系统之间进行跳转。
        //
        public LoginResult LoginBySimplePassport(string passportForBase64, int lcid = 2052)
        {
            // Decoding chain: Base64 text to bytes, decrypt, UTF-8 JSON, SimplePassport. Malformed
            // Base64 or JSON throws out of this method rather than returning a failed LoginResult.
            var bsFrom = Convert.FromBase64String(passportForBase64);
            byte[] aa = Security.SimplePassportEncryptor.Decrypt(bsFrom);
            var passParam = KDObjectConverter.DeserializeObject<SimplePassport>(Encoding.UTF8.GetString(aa));
            // The passport carries the app secret, so login continues through LoginByAppSecret,
            // which signs with a fresh server-side timestamp.
            return LoginByAppSecret(passParam.DbId, passParam.UserName, passParam.AppId, passParam.AppSecret, lcid);
        }

        public Context ValidateUserToken(string userToken)
        {
            // Looks up a Context already registered by ValidateLoginInfo. When found, it also
            // becomes the session's AppContext so later service calls in this session use it; an
            // unknown token returns null and leaves the session untouched.
            var ut = CommonSession.GetContext(userToken);
            if (ut != null)
            {
                KDContext.Session.AppContext = ut;
                return ut;
            }
            return null;
        }

        //
        // 概要说明：多系统间跳转使用。
        //
        public LoginResult ValidateLoginInfo(string ServerUrl, LoginInfo loginInfo)
        {
            // Captured before login so the caller's old token can be cleaned up by SwitchUserToken
            // once the new token exists; it is empty when there is no session.
            var httpctx = KDContext != null && KDContext.Session != null ? KDContext.Session.Token : "";

            string validateCode = this.KDContext.Session[VerificationCode];
            // Verification codes apply only to Integrated logins and only when one is pending in
            // the session. The comparison ignores case, e.g. "ab3x" matches "AB3X".
            if (!string.IsNullOrWhiteSpace(validateCode) && loginInfo.AuthenticateType == Authentication.AuthenticationType.Integrated)
            {
                if (string.IsNullOrWhiteSpace(loginInfo.ValidationCode))
                {
                    return new LoginResult()
                    {
                        LoginResultType = LoginResultType.Failed,
                        Message = ResManager.LoadKDString("请输入验证码。", "002099030015580", SubSystemType.WEB)
                    };
                }
                else if (loginInfo.ValidationCode.ToUpper() != validateCode.ToUpper())
                {
                    return new LoginResult()
                    {
                        LoginResultType = LoginResultType.Failed,
                        Message = ResManager.LoadKDString("验证码输入错误。", "002099030015583", SubSystemType.WEB)
                    };
                }
                else
                {
                    // Removing the code after a match makes it single-use: the next login in this
                    // session skips the check unless a new code is stored.
                    this.KDContext.Session.Remove(VerificationCode);
                }
            }


            // The flag keeps the password from being encrypted twice if the same LoginInfo object
            // is passed through here again.
            if (!loginInfo.PasswordIsEncrypted)
            {
                loginInfo.Password = ConfidentialDataSecurityUtil.CipherText(loginInfo.Password);
                loginInfo.PasswordIsEncrypted = true;
            }
            var performance = Performance.Common.PerformanceContext.Create();
            performance.UserTransactionId = Guid.NewGuid().ToString();

            // The data center check comes after the verification code has been consumed and the
            // password encrypted, so a missing AcctID throws only after those side effects.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(loginInfo.AcctID))
            {
                throw new KDException("####", ResManager.LoadKDString("没有指定数据中心。", "002099030015586", SubSystemType.WEB));
            }

            var ctx = KDContext.WebContext.Context;

            var clientInfo = this.GetClientInfo(ctx);
            loginInfo.IpAddress = clientInfo.Item1;
            loginInfo.ComputerName = clientInfo.Item2;

            // Everything below depends on result.Context; when login yields no Context, only the
            // result-type mapping at the end applies.
            var result = ServiceHelper.LoginServiceHelper.Login(performance, ServerUrl, loginInfo);
            var ctxnew = result.Context;

            if (ctxnew != null)
            {
                ctxnew.ServiceType = WebType.WebApi;

                // May change result through MCloudExpireVerifier; it runs only when the login type
                // is still Success.
                MCloudValidate(ctxnew, result);

                //产品特性验证
                BusinessEntity.ResultInfo resultInfoForFeature = Kingdee.BOS.VerificationHelper.OrganizationFeatureVerifier.CheckOrganizationFeature(ctxnew);
                // A failed organization feature check returns at once, before the Context is
                // stored in the session, so nothing about this login is registered.
                if (!resultInfoForFeature.Successful)
                {
                    result.LoginResultType = LoginResultType.Failed;
                    result.Message = resultInfoForFeature.Message;
                    return result;
                }
                //IP地址
                ctxnew.IpAddress = clientInfo.Item1;
                //计算机名称
                ctxnew.ComputerName = clientInfo.Item2;

                //在最近登录组织的用户参数里取组织ID，没有则取第一个组织。
                //LoginOrgValue
                if (ServiceHelper.PermissionServiceHelper.AbtainUserType(ctxnew)[0] == Core.Permission.UserType.AdminUser)
                {
                    var org = ServiceHelper.OrganizationServiceHelper.ReadOrgInfoByOrgId(ctxnew, 1);
                    ctxnew.CurrentOrganizationInfo = new OrganizationInfo()
                    {
                        ID = org.Id,
                        Name = (string)org.Name,
                        FunctionIds = GetFunctions(org.OrgFunctions),
                        AcctOrgType = org.AcctOrgType
                    };
                }
                else
                {
                    List<Core.Permission.Organization> userOrg = ServiceHelper.PermissionServiceHelper.GetUserOrg(ctxnew);
                    // A non-admin with no organizations fails here, again before any session
                    // registration.
                    if (userOrg.Count == 0)
                    {
                        result.LoginResultType = LoginResultType.Failed;
                        result.Message = string.Format(ResManager.LoadKDString("找不到您所属的组织信息！{0}请联系系统管理员，检查您是否关联了组织或者关联的组织被禁用、反审核等。", "002005030023667", SubSystemType.WEB), Environment.NewLine);
                        return result;
                    }
                    string strOrg = ServiceHelper.UserParamterServiceHelper.Load(ctxnew, "LoginOrgValue", ctxnew.UserId);
                    // The saved "LoginOrgValue" is used only if it is still one of the user's
                    // organizations; otherwise the first organization in the list is used.
                    if (bExistLastOrg(strOrg, userOrg))
                    {
                        var org = ServiceHelper.OrganizationServiceHelper.ReadOrgInfoByOrgId(ctxnew, Convert.ToInt64(strOrg));
                        ctxnew.CurrentOrganizationInfo = new OrganizationInfo()
                        {
                            ID = org.Id,
                            Name = (string)org.Name,     // 去掉默认格式化
                            FunctionIds = GetFunctions(org.OrgFunctions),
                            AcctOrgType = org.AcctOrgType
                        };
                    }
                    else
                    {
                        ctxnew.CurrentOrganizationInfo = new OrganizationInfo()
                        {
                            ID = userOrg[0].Id,
                            Name = userOrg[0].Name as string,     // 去掉默认格式化
                            FunctionIds = userOrg[0].FunctionIds,
                            AcctOrgType = userOrg[0].AcctOrgType
                        };
                    }
                }

                // Only this exact user agent string marks a Silverlight client; every other agent,
                // and a null one, is treated as HTML.
                if (this.UserAgent != null && this.UserAgent.Equals("Silverlight AppDomain"))
                {
                    ctxnew.ClientType = ClientType.SL;
                }
                else
                {
                    ctxnew.ClientType = ClientType.HTML;
                }

                ctxnew.SessionId = ctx.Session.SessionID;

                // Registering the Context under its UserToken is what later ValidateUserToken and
                // Logout look up; the UECounter is attached to the entry just created.
                CommonSession.AddOrUpdateContext(ctxnew.UserToken, ctxnew);
                var cs = CommonSession.GetCurrent(ctxnew.UserToken);
                cs.SessionManager.UECounter = new Web.Counter.UECounter(ctxnew);

                this.KDContext.Session.AppContext = ctxnew;

                // Demo-timeout and admin-failure results still have a usable Context, so the old
                // token is swapped for them just as for Success.
                if (result.LoginResultType == LoginResultType.Success || result.LoginResultType == LoginResultType.DemoTimeOut || result.LoginResultType == LoginResultType.AdminFailure)
                {
                    var newUT = ctxnew.UserToken;
                    SwitchUserToken(httpctx, newUT);
                }
            }
            // These two types are reported to the caller as Success. The mapping runs after the
            // token switch and even when no Context was produced.
            if (result.LoginResultType == LoginResultType.DemoTimeOut || result.LoginResultType == LoginResultType.AdminFailure)
            {
                result.LoginResultType = LoginResultType.Success;
            }

            return result;
        }

        private Tuple<string, string> GetClientInfo(System.Web.HttpContext ctx)
        {
            string clientIP = "";
            string computerName = "";
            if (ctx.Request.ServerVariables["HTTP_VIA"] != null && ctx.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null)
            {

                clientIP = ctx.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();
            }
            else
            {
                clientIP = ctx.Request.ServerVariables["REMOTE_ADDR"].ToString();
                computerName = ctx.Request.ServerVariables["REMOTE_HOST"].ToString();
            }

            if (clientIP == "::1")
            {
                clientIP = "127.0.0.1";
                computerName = System.Environment.MachineName;
            }

            if (computerName == "::1")
            {
                computerName = "127.0.0.1";
            }

            return Tuple.Create<string, string>(clientIP, computerName);
        }

        //判断浏览器登录后是否匹配到上次登录组织
        private bool bExistLastOrg(string strOrg, List<Core.Permission.Organization> userOrg)
        {
            // An empty saved value means no previous organization. Otherwise it is parsed as a
            // long and matched on Id, e.g. "100" against Ids 1 and 100 gives true.
            if (StringUtils.IsEmpty(strOrg))
            {
                return false;
            }
            return !ListUtils.IsEmpty(userOrg.Where(p => p.Id == long.Parse(strOrg)));
        }

        /// <summary>
        /// 将字符串类型转化为函数
        /// </summary>
        /// <param name="functionStr"></param>
        /// <returns></returns>
        private List<long> GetFunctions(string functionStr)
        {
            // Comma-separated ids become longs, e.g. "1,2,5" gives [1, 2, 5]. A null or blank
            // string gives an empty list, and a non-numeric part throws.
            List<long> list = new List<long>();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(functionStr))
            {
                string[] functionIds = functionStr.Split(new Char[] { ',' });
                list = Array.ConvertAll(functionIds, a => (Convert.ToInt64(a))).ToList();
            }
            return list;
        }


        /// <summary>
        /// 切换用户的用户令牌
        /// </summary>
        /// <param name="oldUT">原用户令牌</param>
        /// <param name="newUT">新用户令牌</param>
        private static void SwitchUserToken(string oldUT, string newUT)
        {
            // Does nothing unless both tokens are present.
            if (string.IsNullOrWhiteSpace(oldUT) || string.IsNullOrWhiteSpace(newUT))
            {
                return;
            }
            try
            {
                //获取原用户令牌的易变对象
                var oldCS = CommonSession.GetCurrent(oldUT);
                var oldsm = oldCS?.SessionManager;
                var list = oldCS?.SessionManager.GetAllObjct() as List<KeyValuePair<string, object>>;
                if (list != null)
                {
                    // Open form views held in the old session are closed before the session
                    // manager is cleared.
                    foreach (var kv in list)
                    {
                        //关闭并释放所有的表单视图
                        if (kv.Value is Core.DynamicForm.IDynamicFormView)
                        {
                            (kv.Value as Core.DynamicForm.IDynamicFormView).Close();
                        }
                    }
                    oldsm.ClearPageSession("MainPageId");
                    oldsm.Clear();
                }
                // Any exception during cleanup is swallowed, so a failed cleanup never turns a
                // successful login into a failure.
                CommonSession.ClearUserSession(oldUT);
            }
            catch (Exception)
            {
                //这里的异常可忽略，失败不影响登录
            }
        }

        // 是否是管理员或者子管理员
        private bool IsAminOrSubAdmin(Context ctxnew)
        {

            // Returns true only when the first user type is AdminUser.
            if (ServiceHelper.PermissionServiceHelper.AbtainUserType(ctxnew)[0] == Core.Permission.UserType.AdminUser)
            {
                return true;
            }
            return false;
        }
        // 云版本时效验证
        public void MCloudValidate(Context ctxnew, LoginResult loginResult)
        {
            if (loginResult.LoginResultType == LoginResultType.Success)
            {

                // Passes today's date and the admin flag; the verifier receives the same
                // LoginResult object that ValidateLoginInfo returns.
                VerificationHelper.MCloudExpireVerifier.Verify(ctxnew, System.DateTime.Today, IsAminOrSubAdmin(ctxnew), loginResult);
            }
        }

        //退出登录，释放Session资源
        public bool Logout()
        {
            // Returns false without side effects when there is no logged-in Context.
            if (this.KDContext == null || this.KDContext.Session == null || this.KDContext.Session.AppContext == null)
                return false;

            //踢出在线用户
            VerificationHelper.BusinessObjectUsers.KickOffUser(this.KDContext.Session.AppContext, this.KDContext.Session.AppContext.UserToken, false);

            ServiceHelper.LoginServiceHelper.Logout(this.KDContext.Session.AppContext);

            //清空UeCounter
            var cs = CommonSession.GetCurrent(this.KDContext.Session.AppContext.UserToken);
            var sm = cs.SessionManager;
            if (sm.UECounter != null)
            {
                sm.UECounter.Commit();
            }

            return true;
        }

    }
}
