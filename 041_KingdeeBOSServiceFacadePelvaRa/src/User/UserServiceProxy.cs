/*
 * Client-side proxy for the server's user service, covering login by password or user token,
 * verification and SMS codes, user passports, logout and encryption key lookup. Each method
 * forwards to a server operation named by a string, through the ExecuteService helpers inherited
 * from BaseServiceProxy, and packs the arguments in the order that operation takes. Most login
 * paths first set an optional session id and then prepare the password. Before calling the login
 * operation they fetch a public or cloud platform key with a separate service call and cipher the
 * password with it, falling back to keyless ciphering when no key comes back.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceFacade.PelvaRa.User
{
    public class UserServiceProxy : BaseServiceProxy
    {
        protected override string ServiceName
        {
            get
            {
                return "Kingdee.BOS.ServiceFacade.ServicesStub.User.UserService";
            }
        }

        /// <summary>
        /// 通过用户Token登录，获取的上下文
        /// </summary>
        /// <param name="userToken"></param>
        /// <returns></returns>
        [Obsolete("已废除，请使用GetContextByUserToken(sessionId,userToken)")]
        public Kingdee.BOS.Context ValidateUser1(String sessionId, String userToken)
        {
            // The session id is set before the call in every case here, whereas
            // GetContextByUserToken skips it when the id is empty. ValidateUser1 answers with a
            // Context.
            this.SetSessionId(sessionId, HostURL);
            return ExecuteService<Kingdee.BOS.Context>("ValidateUser1", new object[] { userToken });
        }

        [Obsolete("已废除，请使用ValidateUser(serverurl,loginInfo,callback)")]
        public void ValidateUser(String userToken, Action<Kingdee.BOS.Context> callback)
        {
            // Uses the same ValidateUser1 operation through the callback overload, which passes
            // the Context to callback. No session id is set.
            this.ExecuteService<Kingdee.BOS.Context>("ValidateUser1", callback, new object[] { userToken });
        }

        [Obsolete("已废除，请使用ValidateUser(serverurl,loginInfo)")]
        public LoginResult ValidateUserByToken(String userToken, Boolean isCreateNewSession = true, String sessionId = null)
        {
            // An existing session is reused only when the caller turns off new-session creation
            // and gives a non-blank id. With the defaults (true, null), the ValidateUserByToken
            // operation is always called and sessionId is ignored.
            if (!isCreateNewSession && (!String.IsNullOrWhiteSpace(sessionId)))
            {
                this.SetSessionId(sessionId, HostURL);
                Kingdee.BOS.Context ctx = ExecuteService<Kingdee.BOS.Context>("ValidateUser1", new object[] { userToken });
                // ValidateUser1 yields only a Context, so it is wrapped in a LoginResult: a null
                // Context becomes Failure and anything else becomes Successful.
                return new LoginResult { Context = ctx, LoginResultType = ctx == null ? LoginResultType.Failure : LoginResultType.Successful };
            }
            return ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateUserByToken", new object[] { userToken, isCreateNewSession });
        }

        [Obsolete("已废除，请使用ValidateUser(serverurl,loginInfo,callback)")]
        public void ValidateUser(string acctID, string username, string password, Action<LoginResult> callback)
        {
            // The empty string fills the server URL slot that the other ValidateUser overloads
            // pass. GetPublicKeyInfo makes its own service call for acctID's key, and that call
            // finishes before this request is sent.
            ExecuteService<LoginResult>("ValidateUser", callback, new object[] { "", acctID, username, GetPublicKeyInfo(acctID, password) });
        }

        [Obsolete("已废除，请使用ValidateUser(serverurl,loginInfo)")]
        public Kingdee.BOS.Authentication.LoginResult ValidateUser(string ServerUrl, string acctID, string username, string password, string sessionId, int lcid = 2052)
        {
            if (!string.IsNullOrEmpty(sessionId))
            {
                SetSessionId(sessionId, HostURL);
            }
            // lcid defaults to 2052 and goes as the last argument, after the ciphered password.
            var lgr = ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateUser", new object[] { ServerUrl, acctID, username, GetPublicKeyInfo(acctID, password), lcid });
            return lgr;
        }
        public LoginResult ValidateUser(String ServerUrl, LoginInfo loginInfo, bool isEncryptByPublicKey)
        {
            // Like the other LoginInfo overloads, this one changes loginInfo in place. It applies
            // the session id and overwrites Password, so passing the same object again would
            // cipher an already ciphered value.
            if (!string.IsNullOrEmpty(loginInfo.SessionId))
            {
                this.SetSessionId(loginInfo.SessionId, HostURL);
            }
            // Passwords with LoginMethod AccountPasswordEncrypt are sent untouched. Otherwise,
            // isEncryptByPublicKey true leaves the password as the caller gave it, and false
            // applies keyless CipherText here. No key is fetched in either case.
            if (loginInfo.LoginMethod != LoginMethod.AccountPasswordEncrypt)
            {
                if (!isEncryptByPublicKey)
                {
                    loginInfo.Password = ConfidentialDataSecurityUtil.CipherText(loginInfo.Password);
                }
            }
            var loginResult = ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateLoginInfo", new object[] { ServerUrl, loginInfo });
            return loginResult;
        }
        public LoginResult ValidateUser(String ServerUrl, LoginInfo loginInfo)
        {
            if (!string.IsNullOrEmpty(loginInfo.SessionId))
            {
                SetSessionId(loginInfo.SessionId, HostURL);
            }
            if (loginInfo.LoginMethod != LoginMethod.AccountPasswordEncrypt)
            {
                // CloudPlat and PDD logins cipher with the cloud platform key from
                // GetCloudPlatKeyInfo, and every other type uses the account's public key looked
                // up by AcctID. Either way there is one extra service call before
                // ValidateLoginInfo.
                if (loginInfo.AuthenticateType == AuthenticationType.CloudPlat || loginInfo.AuthenticateType == AuthenticationType.PDD)
                {
                    loginInfo.Password = GetCloudPlatKeyPDD(loginInfo.Password);

                }
                else
                {
                    loginInfo.Password = GetPublicKeyInfo(loginInfo.AcctID, loginInfo.Password);
                }
            }
            var loginResult = ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateLoginInfo", new object[] { ServerUrl, loginInfo });
            return loginResult;
        }

        /// <summary>
        /// 验证验证码是否正确
        /// </summary>
        /// <param name="ServerUrl">Url地址</param>
        /// <param name="verificationCode">验证码</param>
        /// <returns>是否正确的判断</returns>
        public ResultInfo CheckValidateCode(String ServerUrl, String verificationCode)
        {
            // Only the code is sent to CheckValidateCode, and the ResultInfo reply is returned as
            // is.
            var result = ExecuteService<ResultInfo>("CheckValidateCode", new object[] { verificationCode });
            return result;
        }
        public void ValidateUser(String ServerUrl, LoginInfo loginInfo, Action<Kingdee.BOS.Authentication.LoginResult> callback)
        {
            // Callback form of ValidateUser(ServerUrl, loginInfo), with the same session and
            // password preparation. The key lookups still run before the login request, and the
            // LoginResult then goes to callback.
            if (!string.IsNullOrEmpty(loginInfo.SessionId))
            {
                this.SetSessionId(loginInfo.SessionId, HostURL);
            }
            if (loginInfo.LoginMethod != LoginMethod.AccountPasswordEncrypt)
            {
                if (loginInfo.AuthenticateType == AuthenticationType.CloudPlat || loginInfo.AuthenticateType == AuthenticationType.PDD)
                {
                    loginInfo.Password = GetCloudPlatKeyPDD(loginInfo.Password);
                }
                else
                {
                    loginInfo.Password = GetPublicKeyInfo(loginInfo.AcctID, loginInfo.Password);
                }
            }
            ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateLoginInfo", callback, new object[] { ServerUrl, loginInfo });
        }

        /// <summary>
        /// 通过用户Token登录，获取的上下文
        /// </summary>
        /// <param name="sessionid">SessionId [可空],更新会话中的SessionId></param>
        /// <param name="usertoken">UserToken</param>
        /// <returns></returns>
        public Kingdee.BOS.Context GetContextByUserToken(string sessionid, String usertoken)
        {
            // Unlike ValidateUser1(sessionId, userToken), an empty sessionid leaves the current
            // session id as it is.
            if (!string.IsNullOrEmpty(sessionid))
            {
                this.SetSessionId(sessionid, HostURL);
            }
            return ExecuteService<Kingdee.BOS.Context>("ValidateUser1", new object[] { usertoken });
        }
        [Obsolete("已废除，请使用ValidateUser(serverurl,loginInfo)")]
        public Kingdee.BOS.Authentication.LoginResult ValidateUser(string ServerUrl, string acctID, string username, string password, int lcid = 2052)
        {
            // The timeout is raised to five minutes here and is not restored afterwards, so later
            // calls on the same proxy instance keep it.
            this.TimeOut = new TimeSpan(0, 5, 0);
            var lgr = ExecuteService<Kingdee.BOS.Authentication.LoginResult>("ValidateUser", new object[] { ServerUrl, acctID, username, GetPublicKeyInfo(acctID, password), lcid });
            return lgr;
        }
        public string GetWatermarkImageData(string jsonArgs)
        {
            return ExecuteService<string>("GetWatermarkImageData", new object[] { jsonArgs });
        }

        /// <summary>退出. </summary>
        public void Logout()
        {
            // The bool reply from Logout is discarded.
            ExecuteService<bool>("Logout", new object[] { });
        }

        /// <summary>获取用户类型集合. </summary>
        ///<returns></returns>
        public List<UserType> AbtainUserType()
        {
            return ExecuteService<List<UserType>>("AbtainUserType", new object[] { });
        }

        /// <summary>
        /// 将生成的票据保存到用户会话
        /// </summary>
        /// <param name="ctx">用户登录票据 </param>
        /// <param name="passportInfo">要保存的票据信息 </param>
        public void SaveUserPassport(Kingdee.BOS.Context ctx, UserPassportInfo passportInfo)
        {
            // ctx and passportInfo are sent together, and the reply is not used.
            ExecuteService<object>("SaveUserPassport", new object[] { ctx, passportInfo });
        }

        /// <summary>
        /// 将生成的票据保存到IDE用户会话
        /// </summary>
        /// <param name="ctx">用户登录票据 </param>
        /// <param name="passportInfo">要保存的票据信息 </param>
        public void SaveUserPassportIDE(Kingdee.BOS.Context ctx, UserPassportInfo passportInfo)
        {
            ExecuteService<object>("SaveUserPassportIDE", new object[] { ctx, passportInfo });
        }

        /// <summary>
        /// 检查用户票据在服务器是否有变化
        /// </summary>
        /// <param name="ctx">用户登录票据 </param>
        /// <param name="AccessToken">访问令牌 </param>
        public bool CheckUserPassportChange(Kingdee.BOS.Context ctx, string AccessToken)
        {
           return ExecuteService<bool>("CheckUserPassportChange", new object[] { ctx, AccessToken });
        }

        /// <summary>
        /// 将IDE用户票据从会话中注销
        /// </summary>
        /// <param name="ctx">用户登录票据 </param>
        /// <param name="passId">票据ID </param>
        /// <param name="accessToken">访问令牌 </param>
        public void DeleteUserPassportIDE(Kingdee.BOS.Context ctx, string passId, string accessToken)
        {
            ExecuteService<object>("DeleteUserPassportIDE", new object[] { ctx, passId, accessToken });
        }
        public void CheckAutherUser(string userName, string dbid, int localID, ClientType clientType, Action<Kingdee.BOS.JSON.JSONObject> callback)
        {
            // Converts the ResultInfo reply into a JSONObject with ErrorCode, Message and
            // Successful, starting from -1, an empty string and false. When the reply has no
            // ReturnValue, callback is not called at all.
            Action<AsyncResult<ResultInfo>> ActionUserTokenValidate = result =>
            {
                if (result.ReturnValue != null)
                {
                    var retObject = new Kingdee.BOS.JSON.JSONObject();
                    retObject["ErrorCode"] = -1;
                    retObject["Message"] = "";
                    retObject["Successful"] = false;
                     
                    if (result != null)
                    {
                        retObject["ErrorCode"] = result.ReturnValue.ErrorCode;
                        retObject["Message"] = result.ReturnValue.Message;
                        retObject["Successful"] = result.ReturnValue.Successful;
                        
                    }
                    if (callback != null)
                    {
                        callback(retObject);
                    }
                }
            };
            // clientType is packed before localID, the reverse of the parameter order.
            this.ExecuteServiceAsync<ResultInfo>("CheckAutherUser", ActionUserTokenValidate,
            new object[] { userName, dbid, clientType, localID });
        }

        /// <summary>
        /// 异步获取Otp密码
        /// </summary>
        /// <param name="callback"></param>
        /// <param name="loginInfo"></param>
        public void GetUserSmsCode(Action<Kingdee.BOS.JSON.JSONObject> callback, LoginInfo loginInfo)
        {
            // The password is ciphered with the account's public key before the request. This
            // overwrites loginInfo.Password and costs a separate key lookup.
            loginInfo.Password = GetPublicKeyInfo(loginInfo.AcctID, loginInfo.Password);
            Action<AsyncResult<ResultInfo>> ActionUserTokenValidate = result =>
            {
                // Same conversion as in CheckAutherUser, plus ExtraInformation, which defaults to
                // an empty string. A reply without a ReturnValue never reaches callback.
                if (result.ReturnValue != null)
                {
                    var retObject = new Kingdee.BOS.JSON.JSONObject();
                    retObject["ErrorCode"] = -1;
                    retObject["Message"] = "";
                    retObject["Successful"] = false;
                    retObject["ExtraInformation"] = string.Empty;
                    
                    if (result != null)
                    {
                        retObject["ErrorCode"] = result.ReturnValue.ErrorCode;
                        retObject["Message"] = result.ReturnValue.Message;
                        retObject["Successful"] = result.ReturnValue.Successful;
                        retObject["ExtraInformation"] = result.ReturnValue.ExtraInformation;
                        
                    }
                    if (callback != null)
                    {
                        callback(retObject);
                    }
                }
            };
            this.ExecuteServiceAsync<ResultInfo>("GetUserSmsCode", ActionUserTokenValidate, new object[] { loginInfo });
        }

        public KDGSRequest GetGlogsUrl(string fromType)
        {
            return ExecuteService<KDGSRequest>("GetGlogsUrl", new object[] { fromType });
        }

        public bool IsLoggedInByWpf()
        {
            return ExecuteService<bool>("IsLoggedInByWpf", new object[] { });
        }

        public bool SetGuardUserAgreementAndPrivacyPolicy(bool isAgree)
        {
            return ExecuteService<bool>("SetGuardUserAgreementAndPrivacyPolicy", new object[] { isAgree });
        }
         
        public bool ExpiresKDSidCK()
        {
            return ExecuteService<bool>("ExpiresKDSidCK", new object[] { });
        }

        private string GetPublicKeyInfo(string dbid, string password)
        {
            var key = ExecuteService<string>("GetPublicKeyInfo", new object[] { dbid });
            // A missing or blank key falls back to ciphering without a key. For example, a null
            // reply for dbid gives CipherText(password), and a returned key k gives
            // CipherText(password, k).
            if (key == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return ConfidentialDataSecurityUtil.CipherText(password);
            }
            return ConfidentialDataSecurityUtil.CipherText(password, key);
        }

        private string GetCloudPlatKeyPDD(string pdd)
        {
            // Same fallback as GetPublicKeyInfo(dbid, password), but the key comes from
            // GetCloudPlatKeyInfo, which yields null when the server sends no ResultInfo.
            var key = GetCloudPlatKeyInfo();
            if (key == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
            {
                return ConfidentialDataSecurityUtil.CipherText(pdd);
            }
            return ConfidentialDataSecurityUtil.CipherText(pdd, key);
        }

        /// <summary>
        /// 获取公钥
        /// </summary>
        /// <param name="dbid">账套Id</param>
        public string GetPublicKeyInfo(string dbid)
        {
            // Returns the raw key string, which may be null or blank. The private two-argument
            // overload handles those cases before ciphering.
            var key = ExecuteService<string>("GetPublicKeyInfo", new object[] { dbid });
            return key;
        }

        /// <summary>
        /// 获取公钥
        /// </summary>
        /// <param name="dbid">账套Id</param>
        public void GetPublicKeyInfoAsync(string dbid, Action<string> callBack)
        {
            this.ExecuteServiceAsync<string>("GetPublicKeyInfo", result =>
            {
                // Only ReturnValue is passed on. callBack must not be null, because it is invoked
                // without a check.
                callBack(result.ReturnValue);
            }, new object[] { dbid });
        }

        /// <summary>
        /// 异步获取云平台公钥
        /// </summary>
        /// <param name="callBack">回调方法，成功时返回云平台公钥</param>
        public void GetCloudPlatKeyInfoAsync(Action<ResultInfo<string>> callBack)
        {
            this.ExecuteServiceAsync<ResultInfo<string>>("GetCloudPlatKeyInfo", result =>
            {
                // Unlike GetCloudPlatKeyInfo, this passes on the ResultInfo wrapper itself, not
                // just its Result.
                callBack(result.ReturnValue);
            }, new object[] { });
        }


        public string GetCloudPlatKeyInfo()
        {
            // Stays null when the server returns no ResultInfo; otherwise it takes Result, which
            // can itself be null.
            string result = null;
            var keyInfo = ExecuteService<ResultInfo<string>>("GetCloudPlatKeyInfo", new object[] { });
            if (keyInfo != null)
            {
                result = keyInfo.Result;
            }
            return result;
        }


        public string GetAuthPublicKey(string dbID)
        {
            // Calls GetAuthPublicKey, a different server operation from GetPublicKeyInfo, and
            // returns its string unchanged.
            var key = ExecuteService<string>("GetAuthPublicKey", new object[] { dbID });
            return key;
        }
    }
}
