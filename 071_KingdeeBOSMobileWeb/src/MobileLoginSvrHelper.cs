/*
 * Logs mobile users in through LoginServiceHelper and returns each outcome as a serialized JSON
 * string. GetLoginInfo decrypts the password, logs in, stores the context in the HTTP session
 * under "mobilecontext", builds a login token from staff data fetched by reflection, and replies
 * with success or error JSON. GetValidatePwdInfo only checks that the password decrypts.
 * GetLoginInfoForK3 logs in with the password as received and uses a different JSON shape. Every
 * method catches all exceptions and reports them in the JSON, so callers always get a string back.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Performance.Common;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileLoginSvrHelper
    {
        /// <summary>
        /// These three names locate the static method that GetLoginInfo invokes by reflection; it
        /// must take the login Context as its only argument and return a string.
        /// </summary>
        private const string HRASSEMBLY = "IxbeNo.HR.ORG.App.Core";

        private const string HRCLASSNAME = "IxbeNo.HR.ORG.App.Core.MobileService";

        private const string HRMETHOD = "GetUserStaffInfo";

        /// <summary>
        /// 移动设备登录
        /// </summary>
        public static string GetLoginInfo(PerformanceContext ctx, string acctID, string userName, string passWord, string appClintId, MobileAppInfo appInfo, out string logToken, int lcid = 2052)
        {
            JSONObject jsonObject = new JSONObject();
            JSONObject jsonObject2 = new JSONObject();
            // Set first so the out parameter holds an empty string on every failure path.
            logToken = "";
            try
            {
                //网络传输已加密，读取后解密
                DES dES = new DES();
                // The password arrives DES-encrypted with the user name as key; if decryption
                // throws, the catch replies with errorCode 2.
                dES.Key = userName;
                passWord = dES.Decrypt(passWord);

                LoginResult loginResult;
                loginResult = LoginServiceHelper.LoginForMobileDevice(ctx, "", acctID, userName, passWord, appInfo, lcid);

                if (loginResult.LoginResultType == LoginResultType.Success)
                {
                    // The context is stored before the token step, so it stays in the session even
                    // if the reflection below throws and the reply reports failure.
                    HttpContext.Current.Session["mobilecontext"] = loginResult.Context;

                    //定义LOGIN TOKEN

                    //获取组织的信息  HR26.0修改
                    #region
                    Assembly assembly = Assembly.Load(MobileLoginSvrHelper.HRASSEMBLY);
                    if (assembly != null)
                    {
                        // A missing type or method yields null and the next call throws into the
                        // outer catch; a null return from the invoked method does the same at
                        // ToString.
                        Type type = assembly.GetType(MobileLoginSvrHelper.HRCLASSNAME);
                        MethodInfo method = type.GetMethod(MobileLoginSvrHelper.HRMETHOD);
                        var result = method.Invoke(null, new object[] { loginResult.Context }).ToString();
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            // Exactly three semicolon-separated parts are accepted, e.g. "a;b;c";
                            // any other count leaves logToken empty without an error.
                            var results = result.Split(';');
                            if (results.Count() == 3)
                            {
                                // The order is fixed: the constant, the three staff parts, then
                                // the client id; the list is serialized and DES-encrypted with a
                                // fixed key, so any reader must use the same order and key.
                                List<string> tokenKeys = new List<string>();
                                tokenKeys.Add("10314");
                                tokenKeys.Add(results[0]);
                                tokenKeys.Add(results[1]);
                                tokenKeys.Add(results[2]);
                                tokenKeys.Add(appClintId);

                                var ss = KDObjectConverter.SerializeObject(tokenKeys);

                                DES des = new DES();
                                des.Key = "101";
                                logToken = des.Encrypt(ss);
                            }
                        }
                    }
                    #endregion

                    JSONObject extraData = new JSONObject();
                    extraData.Put("tab", 0);
                    extraData.Put("searchSummary", "");
                    extraData.Put("hasOrgPermission", true);

                    //返回值定义
                    jsonObject.Put("success", true);
                    jsonObject.Put("error", "");
                    jsonObject.Put("errorCode", 0);

                    jsonObject2 = new JSONObject();
                    // accessToken carries the session user token, while loginToken carries the
                    // encrypted staff token, or an empty string if that step produced nothing.
                    jsonObject2.Put("accessToken", loginResult.Context.UserToken);
                    jsonObject2.Put("loginToken", logToken);
                    jsonObject2.Put("extraData", extraData);
                    jsonObject2.Put("homePage", "");
                    jsonObject.Put("data", jsonObject2);

                    // Overwritten after the JSON is built, so callers receive the user token, not
                    // the encrypted loginToken placed in the reply.
                    logToken = loginResult.Context.UserToken;
                }
                else
                {
                    jsonObject.Put("success", false);
                    jsonObject.Put("error", loginResult.Message);
                    // Login rejections and exceptions share errorCode 2; only the error text tells
                    // them apart.
                    jsonObject.Put("errorCode", 2);
                    jsonObject.Put("data", "");
                }
            }
            catch (Exception ex)
            {
                jsonObject.Put("success", false);
                jsonObject.Put("error", ex.Message);
                jsonObject.Put("errorCode", 2);
                jsonObject.Put("data", "");
            }
            string text = KDObjectConverter.SerializeObject(jsonObject);
            return text;
        }

        /// <summary>
        /// 校验密码
        /// </summary>
        public static string GetValidatePwdInfo(PerformanceContext ctx, string acctID, string userName, string passWord)
        {
            JSONObject jsonObject = new JSONObject();
            JSONObject jsonObject2 = new JSONObject();
            try
            {
                //网络传输已加密，读取后解密
                DES dES = new DES();
                dES.Key = userName;
                passWord = dES.Decrypt(passWord);
                //返回值定义
                jsonObject.Put("success", true);
                jsonObject.Put("error", "");
                jsonObject.Put("errorCode", 0);
                jsonObject.Put("data", null);
            }
            catch (Exception ex)
            {
                jsonObject.Put("success", false);
                jsonObject.Put("error", ex.Message);
                jsonObject.Put("errorCode", 2);
                jsonObject2.Add("result", false);
                jsonObject.Put("data", jsonObject2);
            }
            string text = KDObjectConverter.SerializeObject(jsonObject);
            return text;
        }

        /// <summary>
        /// Logs in with the password as received, with no DES step, and with locale 2052. The reply
        /// uses Result 1 or 0 and a localized Message instead of success and errorCode, and the
        /// user token is returned as data.loginToken.
        /// </summary>
        public static string GetLoginInfoForK3(PerformanceContext ctx, string acctID, string userName, string passWord, MobileAppInfo appInfo)
        {
            JSONObject jsonObject = new JSONObject();
            JSONObject jsonObject2;
            LoginResult loginResult;
            try
            {
                loginResult = LoginServiceHelper.LoginForMobileDevice(ctx, "", acctID, userName, passWord, appInfo, 2052);
                if (loginResult.LoginResultType == LoginResultType.Success)
                {
                    // Same session key as GetLoginInfo, so both login paths overwrite the same
                    // session entry.
                    HttpContext.Current.Session["mobilecontext"] = loginResult.Context;
                    jsonObject.Put("Result", 1);
                    jsonObject.Put("Message", ResManager.LoadKDString("登陆成功！", "002130030007441", SubSystemType.BOS, new object[0]));
                    jsonObject2 = new JSONObject();
                    jsonObject2.Add("loginToken", loginResult.Context.UserToken);
                    jsonObject.Put("data", jsonObject2);
                }
                else
                {
                    jsonObject.Put("Result", 0);
                    // The localized prefix is joined directly to the login message, with no
                    // separator.
                    jsonObject.Put("Message", ResManager.LoadKDString("登陆失败！", "002130030007444", SubSystemType.BOS, new object[0]) + loginResult.Message);
                    jsonObject.Put("data", "");
                }
            }
            catch (Exception ex)
            {
                jsonObject.Put("Result", 0);
                jsonObject.Put("Message", ResManager.LoadKDString("登陆失败!", "002130030007444", SubSystemType.BOS, new object[0]) + ex.Message);
                jsonObject.Put("data", "");
            }
            string result = KDObjectConverter.SerializeObject(jsonObject);
            return result;
        }
    }
}
